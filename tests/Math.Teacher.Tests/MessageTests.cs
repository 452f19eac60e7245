/*
 * Checks how server notifications become message sessions in the app. Store.Notify queues a
 * notice; the app's messaging service picks it up on its next poll, so each check waits with
 * WaitFor. Sessions are keyed by subtype and data, as in "ClassStudentUpdate4". They survive
 * signing out and back in, while another user sees none of them. An account-stop notice signs the
 * user out.
 */
using System;
using System.Linq;
using Math.Server;
using Math.Shared.Model;
using Math.Shared.Service;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Math.Teacher.Tests
{
    [Collection("app")]
    public class MessageTests
    {
        readonly AppFixture _app;

        public MessageTests(AppFixture app)
        {
            _app = app;
        }

        Store Store => _app.Server.Services.GetRequiredService<Store>();

        [Fact]
        public void ARequestReachesTheDeansListBadgeAndRequestsPage()
        {
            // Other tests' requests may have reached the dean already: this one is counted on top.
            _app.SignIn("13800000001");
            // One second polls; waiting 1.5 s lets earlier notices arrive before the baseline
            // counts are read.
            System.Threading.Thread.Sleep(1500);
            // Both counts are read in one UI call, so they come from the same moment.
            var (unread, badge) = _app.OnUi(() => (GlobalData.Current.NewMessageCount, GlobalData.Current.CommonMessageBadge));
            Store.Notify("1", (int)ImMessageSubType.ClassAdmin, "77", "班级管理审批", "褚老师提交了班级“三年级九班”的申请");
            var screen = _app.WaitFor(() => GlobalData.Current.NewMessageCount == unread + 1 && GlobalData.Current.CommonMessageBadge == badge + 1);
            Assert.Contains("(xinxi.png) (badge " + (unread + 1) + ")", screen);
            // The dean's button and its badge may sit on different lines, so whitespace between
            // them is allowed.
            Assert.Matches(@"教务管理\s+\(badge " + (badge + 1) + @"\)", screen);
            screen = _app.Tap("xinxi.png");
            Assert.Contains("班级管理审批 褚老师提交了班级“三年级九班”的申请", screen);
            screen = _app.Tap("三年级九班");
            Assert.Contains("去看看", screen);
            // Opening the session marks it read, which brings the unread count back to the
            // baseline.
            Assert.Equal(unread, GlobalData.Current.NewMessageCount);
            Assert.Contains("教务信息", _app.Tap("去看看"));
        }

        [Fact]
        public void SessionsAreOnePerSubtypeAndDataAndStayStored()
        {
            _app.SignIn("13800000005");
            Store.Notify("5", (int)ImMessageSubType.ClassStudentUpdate, "4", "班级学生变动", "第一条");
            Store.Notify("5", (int)ImMessageSubType.ClassStudentUpdate, "4", "班级学生变动", "第二条");
            Store.Notify("5", (int)ImMessageSubType.ClassAdminResult, "9", "班级管理审批结果", "您的申请已通过");
            // The two ClassStudentUpdate notices for class 4 share one session, so three notices
            // give only two sessions.
            _app.WaitFor(() => GlobalData.Current.MessageList.Count == 2);
            Assert.Equal(2, GlobalData.Current.NewMessageCount);
            // The merged session shows its latest notice.
            Assert.Equal("第二条", GlobalData.Current.MessageList.Single(x => x.SessionId == "ClassStudentUpdate4").Outline);

            _app.Tap("xinxi.png");
            _app.Tap("您的申请已通过");
            Assert.Equal(1, GlobalData.Current.NewMessageCount);
            _app.Tap("确定");
            // Taps the element after the session's line; this removes the session and with it the
            // last unread message.
            var screen = _app.Do("tap " + (_app.Find("第二条") + 1));
            Assert.DoesNotContain("第二条", screen);
            Assert.Equal(0, GlobalData.Current.NewMessageCount);

            _app.SignIn("13800000002");
            // Another teacher sees none of these sessions.
            Assert.Empty(GlobalData.Current.MessageList);
            _app.SignIn("13800000005");
            _app.WaitFor(() => GlobalData.Current.MessageList.Count == 1);
            var session = GlobalData.Current.MessageList.Single();
            Assert.Equal("ClassAdminResult9", session.SessionId);
            // After signing back in, only the session that was not removed returns, and it is
            // still marked read.
            Assert.False(session.IsUnread);
        }

        [Fact]
        public void AFrozenAccountIsSignedOutWithTheMessage()
        {
            _app.SignIn("13800000003");
            Store.Notify("3", (int)ImMessageSubType.AccountStop, "3", "账户冻结", "您的账号已被冻结");
            // The account-stop notice clears the login once it is polled.
            var screen = _app.WaitFor(() => MathApp.LoginInfo == null);
            Assert.Contains("您的账号已被冻结", screen);
            // Closing the alert leaves the sign-in page with its phone entry.
            Assert.Contains("<登录用的手机号>", _app.Do("tap 1"));
        }
    }
}
