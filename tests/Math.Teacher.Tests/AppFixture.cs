using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Math.Host;
using Math.Server;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace Math.Teacher.Tests
{
    /// <summary>
    /// One server stand-in on a free loopback port and one app on the host stand-in, for all tests:
    /// Forms and the app's statics are one per process.
    /// </summary>
    public class AppFixture : IDisposable
    {
        public WebApplication Server { get; }
        public Phone Phone { get; } = new Phone();
        public string Welcome { get; }
        public string DataDir { get; } = Path.Combine(Path.GetTempPath(), "math-tests-" + Guid.NewGuid().ToString("N"));

        public AppFixture()
        {
            Server = MathServer.Create(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" });
            Server.StartAsync().Wait();
            Environment.SetEnvironmentVariable("MATH_SERVER_URL", Server.Urls.First());
            Welcome = Phone.Start(DataDir);
        }

        /// <summary>
        /// Runs the commands, as a user types them into the host, and gives the screen after the last.
        /// </summary>
        public string Do(params string[] commands)
        {
            foreach (var command in commands)
            {
                var message = Phone.Do(command);
                Assert.True(message == null, command + ": " + message);
            }
            return Phone.Show();
        }

        /// <summary>
        /// The number of the first element on the screen whose line holds text.
        /// </summary>
        public int Find(string text)
        {
            var line = Phone.Show().Split('\n').FirstOrDefault(l => l.Contains(text) && l.Contains("["));
            Assert.True(line != null, "no element with " + text + " on\n" + Phone.Show());
            return int.Parse(Regex.Match(line, @"\[(\d+)\]").Groups[1].Value);
        }

        public string Tap(string text) => Do("tap " + Find(text));

        public string Type(string placeholder, string text) => Do("type " + Find("<" + placeholder + ">") + " " + text);

        /// <summary>
        /// Back to the sign-in page, as log-off does (it closes the popups an earlier test left open),
        /// then signs in.
        /// </summary>
        public string SignIn(string phone, string password = "123456")
        {
            if (Phone.Screen.WaitingForUser) Do("tap 1");
            Phone.Ui.Invoke(App.ShowLogin);
            Type("登录用的手机号", phone);
            Type("输入您的密码", password);
            return Tap("] 登录");
        }

        public T OnUi<T>(Func<T> func) => Phone.Ui.Invoke(func);

        /// <summary>
        /// The messaging service polls the server each second.
        /// </summary>
        public string WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!OnUi(condition) && watch.ElapsedMilliseconds < 10000)
                System.Threading.Thread.Sleep(100);
            Assert.True(OnUi(condition));
            return Phone.Show();
        }

        public void Dispose()
        {
            Server.StopAsync().Wait();
        }
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }
}
