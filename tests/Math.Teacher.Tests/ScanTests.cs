/*
 * Tests the teacher's QR scanner and the text-to-LaTeX helper. Each scan test signs in and opens
 * the scanner, then feeds a code through the phone's "scan" command. An answer code shows the
 * answers with analysis and video pages. A desktop code records a desktop session on the server.
 * Student-only or unknown codes produce messages.
 */
using System.Linq;
using Math.Host;
using Math.Server;
using Math.Shared;
using Math.Shared.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Forms;
using Xunit;

namespace Math.Teacher.Tests
{
    [Collection("app")]
    public class ScanTests
    {
        readonly AppFixture _app;

        public ScanTests(AppFixture app)
        {
            _app = app;
        }

        string OpenScanner()
        {
            _app.SignIn("13800000002");
            return _app.Tap("扫码");
        }

        [Fact]
        public void AnswerCodeShowsTheAnswersAndOpensTheAnalysisAndVideo()
        {
            Assert.Contains("请对准二维码进行扫描", OpenScanner());
            // Scans an answer-sheet code, which lists the unit title, worked answers and formulas.
            var screen = _app.Do("scan MATH-ANSWER-0307");
            Assert.Contains("三年级上册 第3单元 练习7", screen);
            Assert.Contains("24个苹果平均分给6个小朋友，每人分4个", screen);
            // A formula is rendered as an image 1024 pixels wide whose height may vary, with its
            // LaTeX source shown.
            Assert.Matches(@"\(formula \\frac\{3\}\{4\}\\times 8=6, picture 1024x\d+\)", screen);
            Assert.Contains("（千克）", screen);
            // The analysis image is served from the first URL of the test server.
            Assert.Contains("(web page: " + _app.Server.Urls.First() + "/answer_images/0307.png)", _app.Tap("解 析"));
            _app.Tap("关闭");
            Assert.Contains("/videos/0307)", _app.Tap("视 频"));
            _app.Tap("关闭");
            Assert.Contains("参考答案", _app.Phone.Show());
            Assert.Contains("请对准二维码进行扫描", _app.Tap("再次扫码"));
            // Unrecognised text is echoed back in the error message.
            Assert.Contains("无法识别的二维码：hello", _app.Do("scan hello"));
        }

        [Fact]
        public void DesktopCodeSignsTheDesktopIn()
        {
            OpenScanner();
            var screen = _app.Do("scan MATH-DESKTOP-8F3A");
            Assert.Contains("确认在电脑端登录您的账号吗？", screen);
            Assert.Contains("电脑端已登录", _app.Tap("确认登录"));
            // The server keys the desktop session by the scanned code and stores the id of the
            // signed-in teacher.
            Assert.Equal("2", _app.Server.Services.GetRequiredService<Store>().DesktopSessions["MATH-DESKTOP-8F3A"]);
        }

        [Fact]
        public void StudentCodesAndARefusedCameraSaySo()
        {
            OpenScanner();
            Assert.Contains("该二维码需要使用学生端扫描", _app.Do("scan MATH-HOMEWORK-1001"));
            // Casts to the stub implementation so the test can refuse camera access.
            var camera = (NativeFunctions)DependencyService.Get<INativeFunctions>();
            camera.CameraPermission = false;
            try
            {
                Assert.Contains("获取相机权限失败，无法扫码", _app.Tap("再次扫码"));
                _app.Do("tap 1");
            }
            finally
            {
                // Restored in finally because the stub is shared by every later test in the
                // collection.
                camera.CameraPermission = true;
            }
        }

        [Theory]
        [InlineData("3/4×8=6", @"\frac{3}{4}\times 8=6")]
        [InlineData("√(a+b)÷2", @"\sqrt{a+b}\div 2")]
        [InlineData("2^10≥√9", @"2^{10}\geq \sqrt{9}")]
        [InlineData("", "")]
        public void TextToLaTexWritesFractionsRootsPowersAndSigns(string text, string latex)
        {
            // Converts the fraction 3/4 to \frac{3}{4}, √(...) to \sqrt{...}, and ^10 to ^{10},
            // and maps ×, ÷ and ≥ to \times, \div and \geq. Empty text gives empty text.
            Assert.Equal(latex, CommonConstant.TextToLaTex(text));
        }
    }
}
