/*
 * Covers the settings page, the feedback form and the teacher profile, all reached through UI taps
 * after sign-in. The checks look at both the rendered screen text and server-side state: the
 * push-messaging stub, the Store's feedback list and the Store's users. Profile tests change a
 * nickname and a password, and one deletes an account. Because the Store is shared across the
 * collection, each of these tests uses its own phone number.
 */
using System.IO;
using System.Linq;
using Math.Server;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Math.Teacher.Tests
{
    [Collection("app")]
    public class SettingsAndProfileTests
    {
        readonly AppFixture _app;

        public SettingsAndProfileTests(AppFixture app)
        {
            _app = app;
        }

        Store Store => _app.Server.Services.GetRequiredService<Store>();

        string OpenSettings()
        {
            _app.SignIn("13800000002");
            return _app.Tap("settingBtn.png");
        }

        string OpenProfile(string phone)
        {
            _app.SignIn(phone);
            return _app.Tap("default_avatar.png");
        }

        [Fact]
        public void SettingsKeepTheSwitchesAndShowVersionAgreementAndRules()
        {
            var screen = OpenSettings();
            Assert.Matches(@"当前版本\s+1\.0\.0", screen);
            // Find gives the index of the switch shown as on, so tapping that index turns push
            // messages off.
            _app.Do("tap " + _app.Find("(on)"));
            // Closes and reopens settings to prove the switch state persists.
            _app.Tap("X");
            screen = _app.Tap("settingBtn.png");
            Assert.Matches(@"信息推送\s+\[\d+\] \(off\)", screen);
            Assert.False(((Math.Stubs.MessagingManager)Xamarin.Forms.DependencyService.Get<Math.Shared.Interface.IMessagingManager>()).PushEnabled);
            // Turns push back on so the shared stub is left enabled.
            _app.Do("tap " + _app.Find("(off)"));
            Assert.Contains("agreement.html", _app.Tap("用户协议和隐私政策"));
            Assert.Contains("privacy.html", _app.Tap("第2页"));
            _app.Tap("关闭");
            Assert.Contains("在线作业全对得20分", _app.Tap("积分规则"));
        }

        [Fact]
        public void FeedbackWithAPictureReachesTheServer()
        {
            OpenSettings();
            _app.Tap("联系我们");
            _app.Type("电话", "13700001111");
            // Sending with only a phone number is rejected because the feedback text is empty.
            Assert.Contains("请输入反馈意见", _app.Tap("确认并发送"));
            _app.Do("tap 1");
            var picture = Path.Combine(_app.DataDir, "feedback.png");
            // Four bytes, so the server must record a picture size of 4.
            File.WriteAllBytes(picture, new byte[] { 1, 2, 3, 4 });
            Assert.Contains("** 选择图片", _app.Tap("图片"));
            _app.Do("pick " + picture);
            // The feedback box is located by Find and typed into by index instead of by
            // placeholder.
            _app.Do("type " + _app.Find("<> 反馈意见") + " 作业题目有错别字");
            Assert.Contains("感谢您的反馈", _app.Tap("确认并发送"));
            var feedback = Store.Feedbacks.Last();
            Assert.Equal(("作业题目有错别字", "13700001111", "feedback.png", 4), (feedback.Content, feedback.Phone, feedback.PictureName, feedback.PictureSize));
        }

        [Fact]
        public void ProfileShowsTheTeacherAndChangesNicknameHeadImageAndPassword()
        {
            var screen = OpenProfile("13800000010");
            Assert.Contains("杨老师", screen);
            Assert.Contains("阳光实验小学", screen);
            // The profile QR code carries "1:" followed by the phone.
            Assert.Contains("(QR code: 1:13800000010)", screen);

            _app.Tap("[E932]");
            // The nickname dialog's field has an empty placeholder, so it is addressed by "".
            _app.Type("", "杨大老师");
            _app.Tap("确 认");
            var picture = Path.Combine(_app.DataDir, "head.png");
            File.WriteAllBytes(picture, new byte[] { 9, 9 });
            _app.Tap("default_avatar.png");
            _app.Do("pick " + picture);
            screen = _app.Tap("X");
            Assert.Contains("杨大老师", screen);
            Assert.Contains("/heads/10_", screen);

            // The avatar now shows the uploaded image, so it is tapped by its new URL.
            _app.Tap("/heads/10_");
            _app.Tap("账号安全");
            _app.Type("输入您的旧密码", "000000");
            _app.Type("输入您的新密码", "abcdef");
            _app.Type("确认您的新密码", "abcdef");
            // A wrong old password is rejected before the new passwords are used.
            Assert.Contains("原密码错误", _app.Tap("确 认"));
            _app.Do("tap 1");
            _app.Type("输入您的旧密码", "123456");
            Assert.Contains("密码已修改", _app.Tap("确 认"));
            _app.Do("tap 1");
            Assert.Contains("<登录用的手机号>", _app.Tap("退出登录"));
            // Sign-in without an explicit password now fails, because the password was changed.
            Assert.Contains("密码错误", _app.SignIn("13800000010"));
            _app.Do("tap 1");
            Assert.Contains("杨大老师", _app.SignIn("13800000010", "abcdef"));
        }

        [Fact]
        public void MedalsShowEarnedOnesAtFullOpacity()
        {
            OpenProfile("13800000002");
            _app.Tap("iconHZ95_1.png");
            // The view model is read on the UI thread through OnUi.
            var page = _app.OnUi(() => (UserInformationsPageViewModel)_app.Phone.Screen.TopPage.BindingContext);
            // Earned medals have opacity 1 and the rest 0.5, in medal order.
            Assert.Equal(new[] { 1d, 0.5, 1d, 0.5, 0.5, 0.5 }, page.MedalItems.Select(m => m.MedalOpacity));
            Assert.Contains("(medal_6.png)", _app.Phone.Show());
        }

        [Fact]
        public void DeletingAnAccountMakesItsSignInFail()
        {
            // Adds the user straight to the server Store so deletion does not touch seeded
            // accounts.
            Store.Users.Add(new User { Id = "99", Username = "13700009999", Password = "123456", Name = "新老师", Role = 4 });
            OpenProfile("13700009999");
            _app.Tap("账号安全");
            Assert.Contains("注销后账号无法恢复", _app.Tap("账号注销"));
            Assert.Contains("<登录用的手机号>", _app.Do("tap 1"));
            Assert.Contains("账号不存在", _app.SignIn("13700009999"));
            _app.Do("tap 1");
        }
    }
}
