/*
 * Drives the teacher app through account registration and password recovery, then signs in to
 * prove the server accepted the result. OpenWithCode moves the UI back to the sign-in page,
 * follows a link, enters a phone number and requests a code. It then reads that code from the
 * server's Store rather than from the screen. All classes marked with the "app" collection share
 * one AppFixture, so users created here stay in the Store for later tests.
 */
using System.Linq;
using Math.Server;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Math.Teacher.Tests
{
    [Collection("app")]
    public class RegisterAndPasswordTests
    {
        readonly AppFixture _app;

        public RegisterAndPasswordTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// Resolved from the test server's service container on every access.
        /// </summary>
        Store Store => _app.Server.Services.GetRequiredService<Store>();

        string OpenWithCode(string link, string phone, string phonePlaceholder)
        {
            // Runs on the UI dispatcher so each test starts from the sign-in page, wherever the
            // previous test left the shared phone.
            _app.Phone.Ui.Invoke(App.ShowLogin);
            _app.Tap(link);
            _app.Type(phonePlaceholder, phone);
            _app.Tap("获取验证码");
            // Throws if the server issued no code for this phone, which makes a failed code
            // request show up here.
            return Store.Codes[phone];
        }

        [Fact]
        public void RegisterANewPhoneThenSignInWithIt()
        {
            var code = OpenWithCode("注册新账号", "13700000001", "登录用的手机号");
            _app.Type("输入验证码", code);
            _app.Tap("《用户服务协议》");
            // The agreement link opens a page served by the local test server.
            Assert.Contains("(web page: http://127.0.0.1:", _app.Phone.Show());
            _app.Tap("同意");
            Assert.Contains("☑", _app.Phone.Show());
            _app.Tap("确认");
            _app.Type("输入您的姓名", "陈老师");
            _app.Type("输入您的密码", "abc123");
            _app.Type("确认您的密码", "abc123");
            var screen = _app.Tap("注册");
            Assert.Contains("注册成功", screen);
            // Taps the alert's button; the app then returns to sign-in with the new phone already
            // filled in.
            screen = _app.Do("tap 1");
            Assert.Contains("<登录用的手机号> 13700000001", screen);

            screen = _app.SignIn("13700000001", "abc123");
            Assert.Contains("陈老师", screen);
            Assert.Contains("您还没有班级", screen);
        }

        [Fact]
        public void RegisterChecksTheAgreementTheCodeTheNameAndThePasswords()
        {
            var code = OpenWithCode("注册新账号", "13700000002", "登录用的手机号");
            // Right after a code is sent, the resend button shows a 60-second countdown and stays
            // disabled.
            Assert.Contains("60秒后重发 (disabled)", _app.Phone.Show());
            _app.Tap("秒后重发");
            // Tapping the disabled resend button must not replace the stored code.
            Assert.Equal(code, Store.Codes["13700000002"]);

            // Picks a code that cannot match: if the real code is 999999 it types 999998,
            // otherwise 999999.
            _app.Type("输入验证码", code == "999999" ? "999998" : "999999");
            // Confirm stays disabled until the agreement box is ticked.
            Assert.Contains("确认 (disabled)", _app.Phone.Show());
            _app.Tap("☐");
            _app.Tap("《用户服务协议》");
            _app.Tap("关闭");
            Assert.Contains("不同意用户协议内容将无法正常使用本应用", _app.Phone.Show());
            // Leaving the agreement without accepting keeps the box unticked and Confirm disabled.
            _app.Tap("退出");
            Assert.Contains("☐", _app.Phone.Show());
            Assert.Contains("确认 (disabled)", _app.Phone.Show());
            _app.Tap("☐");
            Assert.Contains("验证码错误", _app.Tap("确认"));
            _app.Do("tap 1");
            // A wrong code keeps the flow on the code step, so the name field never appears.
            Assert.DoesNotContain("<输入您的姓名>", _app.Phone.Show());

            _app.Type("输入验证码", code);
            _app.Tap("确认");
            _app.Type("输入您的密码", "abc123");
            _app.Type("确认您的密码", "abc124");
            // The name is checked before the passwords: with no name and mismatched passwords,
            // only the name error shows.
            Assert.Contains("请输入您的姓名", _app.Tap("注册"));
            _app.Do("tap 1");
            _app.Type("输入您的姓名", "周老师");
            Assert.Contains("两次输入的密码不一致", _app.Tap("注册"));
            _app.Do("tap 1");
            // Every attempt failed, so no user with this phone may exist.
            Assert.DoesNotContain(Store.Users, u => u.Username == "13700000002");
        }

        [Fact]
        public void GetBackThePasswordOfASeededTeacher()
        {
            var code = OpenWithCode("找回密码", "13800000004", "输入您的手机号");
            _app.Type("输入验证码", code);
            _app.Tap("确 认");
            _app.Type("输入您的密码", "newpass");
            _app.Type("确认您的密码", "newpass");
            Assert.Contains("密码已修改", _app.Tap("确 认"));
            Assert.Contains("<登录用的手机号> 13800000004", _app.Do("tap 1"));

            // After recovery the seeded password no longer works.
            Assert.Contains("密码错误", _app.SignIn("13800000004", "123456"));
            _app.Do("tap 1");
            Assert.Contains("赵老师", _app.SignIn("13800000004", "newpass"));
        }
    }
}
