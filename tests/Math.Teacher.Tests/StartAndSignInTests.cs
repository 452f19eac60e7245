/*
 * Checks app start-up, successful sign-in and the alerts for bad sign-in input. Sign-in results
 * are read from the screen text and from MathApp.LoginInfo.
 */
using Math.Shared.Service;
using Xunit;

namespace Math.Teacher.Tests
{
    [Collection("app")]
    public class StartAndSignInTests
    {
        readonly AppFixture _app;

        public StartAndSignInTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void StartShowsTheWelcomePageThenTheSignInPage()
        {
            // Welcome holds the screen text recorded when the fixture started the app.
            Assert.Contains("Welcome to Xamarin.Forms!", _app.Welcome);
            _app.Phone.Ui.Invoke(App.ShowLogin);
            var screen = _app.Phone.Show();
            Assert.Contains("<登录用的手机号>", screen);
            Assert.Contains("<输入您的密码>", screen);
            // Start-up has created the global data and the local database.
            Assert.NotNull(GlobalData.Current);
            Assert.NotNull(DbHelper.DB);
        }

        [Fact]
        public void SignInShowsTheTeachersClassesAndName()
        {
            var screen = _app.SignIn("13800000002");
            Assert.Contains("三年级一班 阳光实验小学", screen);
            Assert.Contains("三年级二班 阳光实验小学", screen);
            Assert.Contains("李老师", screen);
            // This teacher's screen has no academic-administration entry.
            Assert.DoesNotContain("教务管理", screen);
            // Signing in stores the server user id.
            Assert.Equal("2", MathApp.LoginInfo.Id);
        }

        [Fact]
        public void WrongPasswordAndEmptyPhoneGetAnAlertAndStayOnSignIn()
        {
            var screen = _app.SignIn("13800000002", "wrong");
            Assert.Contains("** 提示: 密码错误", screen);
            screen = _app.Do("tap 1");
            Assert.Contains("<登录用的手机号>", screen);
            // A failed sign-in leaves no login info.
            Assert.Null(MathApp.LoginInfo);

            // A phone made only of whitespace counts as empty.
            screen = _app.SignIn(" ");
            Assert.Contains("** 提示: 请输入手机号", screen);
            _app.Do("tap 1");
            // A phone with no matching user gets a different alert than a wrong password.
            screen = _app.SignIn("13899999999");
            Assert.Contains("** 提示: 账号不存在", screen);
            _app.Do("tap 1");
        }
    }
}
