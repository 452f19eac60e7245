/*
 * Drives the dean's pages as 13800000001 and checks their effects on the server's Store. Covered
 * are deciding requests, deleting a decided message, searching, scanning and changing a teacher's
 * account, renaming the teaching group, and extending teachers' accounts. Requests are picked out
 * by their send time, shown through TimeOf. Every helper signs in again, so each step starts from
 * the class list.
 */
using System.Linq;
using Math.Server;
using Math.Shared.Model;
using Microsoft.Extensions.DependencyInjection;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace Math.Teacher.Tests
{
    [Collection("app")]
    public class DeanTests
    {
        readonly AppFixture _app;

        public DeanTests(AppFixture app)
        {
            _app = app;
        }

        Store Store => _app.Server.Services.GetRequiredService<Store>();

        /// <summary>
        /// The "** " prefix shows that 教务管理 is the selected tab before the page entry is tapped.
        /// </summary>
        string OpenDeanPage(string page)
        {
            _app.SignIn("13800000001");
            Assert.Contains("** 教务管理", _app.Tap("教务管理"));
            return _app.Tap(page);
        }

        /// <summary>
        /// The list shows a request by its time.
        /// </summary>
        static string TimeOf(long sendTime) => Math.Shared.Service.Extensions.ServerTimeToLocal(sendTime).ToString("yyyy-MM-dd HH:mm");

        /// <summary>
        /// Opens the request by its time, checks its text, and taps the answer. It returns the
        /// screen with the result alert, then closes that alert.
        /// </summary>
        string Decide(long sendTime, string detail, string answer)
        {
            OpenDeanPage("教务信息");
            _app.Tap(TimeOf(sendTime));
            Assert.Contains(detail, _app.Phone.Show());
            var screen = _app.Tap(answer);
            _app.Do("tap 1");
            return screen;
        }

        [Fact]
        public void ApprovedRequestsChangeTheClassAndARefusedOneLeavesIt()
        {
            var screen = OpenDeanPage("教务信息");
            Assert.Contains("班级删除申请", screen);
            Assert.Contains("班级转让申请", screen);
            Assert.Contains("课程变更申请", screen);

            // Approving the deletion removes class 10 from the server.
            Assert.Contains("已同意该申请", Decide(1765670400, "褚老师请求将班级“三年级三班”删除", "yes.png"));
            Assert.DoesNotContain(Store.Classes, c => c.Id == 10);
            OpenDeanPage("教务信息");
            // A request that has been decided still opens and shows its text.
            Assert.Contains("褚老师请求将班级“三年级三班”删除", _app.Tap(TimeOf(1765670400)));
            Decide(1765674000, "褚老师请求将班级“三年级四班”的所学课程由“人教版 三年级上册”升级为“北师大版 三年级上册”", "yes.png");
            Assert.Equal(4, Store.Classes.Single(c => c.Id == 11).CourseId);
            Decide(1765677600, "褚老师请求将班级“三年级五班”转让给赵老师", "yes.png");
            Assert.Equal("4", Store.Classes.Single(c => c.Id == 12).TeacherId);
            Assert.Contains("已拒绝该申请", Decide(1765681200, "褚老师请求将班级“三年级六班”删除", "no.png"));
            // The refused request leaves class 13 with teacher 7.
            Assert.Equal("7", Store.Classes.Single(c => c.Id == 13).TeacherId);

            // Teacher 7 no longer sees the deleted class but keeps the one whose deletion was
            // refused.
            var screen2 = _app.SignIn("13800000007");
            Assert.DoesNotContain("三年级三班", screen2);
            Assert.Contains("三年级六班", screen2);
        }

        [Fact]
        public void AMessageIsDeletedOnceDecided()
        {
            OpenDeanPage("教务信息");
            // An undecided request offers the answer buttons but no 删除消息.
            Assert.Contains("yes.png", _app.Tap(TimeOf(1765584000)));
            Assert.DoesNotContain("删除消息", _app.Phone.Show());
            Store.Notify("1", (int)ImMessageSubType.ClassAdmin, "9", "班级管理审批", "褚老师提交了班级“三年级七班”的申请");
            // The app picks up server messages by polling, so the test waits up to 10 seconds for
            // session ClassAdmin9 to arrive.
            _app.WaitFor(() => GlobalData.Current.MessageList.Any(m => m.SessionId == "ClassAdmin9"));
            Decide(1765688400, "褚老师请求将班级“三年级七班”删除", "no.png");
            OpenDeanPage("教务信息");
            var screen = _app.Tap(TimeOf(1765688400));
            // Once decided, the request drops its answer buttons.
            Assert.DoesNotContain("yes.png", screen);
            screen = _app.Tap("删除消息");
            Assert.DoesNotContain(TimeOf(1765688400), screen);
            Assert.True(Store.Requests.Single(r => r.Id == 9).Deleted);
            // Deleting the message marks request 9 deleted on the server and removes its session
            // from the app.
            Assert.False(_app.OnUi(() => GlobalData.Current.MessageList.Any(m => m.SessionId == "ClassAdmin9")));
        }

        [Fact]
        public void TeacherListSearchesScansAndChangesAnAccount()
        {
            var screen = OpenDeanPage("教师管理");
            Assert.Contains("褚老师", screen);
            Assert.Contains("卫老师", screen);
            _app.Do("tap " + (_app.Find("卫老师") + 1));
            screen = _app.Tap("[E748]");
            Assert.Contains("姓名：卫老师", screen);
            // The change button appears only once a teacher has been found.
            Assert.DoesNotContain("变 更", screen);
            _app.Type("新老师手机号", "13999999999");
            Assert.Contains("未找到该手机号的老师", _app.Tap("search.png"));
            _app.Do("tap 1");
            _app.Tap("扫一扫");
            // The popup is taken before closing, so that its scan line's animation can be checked
            // afterwards.
            var popup = _app.OnUi(() => PopupNavigation.Instance.PopupStack.Last());
            _app.Tap("close_circle.png");
            Assert.False(_app.OnUi(() => popup.FindByName<VisualElement>("_scanLine").AnimationIsRunning("scanLineMoving")));
            _app.Tap("扫一扫");
            // The text after "scan" is what the host's camera hands the scanner view; the scanned
            // number finds the teacher.
            screen = _app.Do("scan 1:13800000009");
            Assert.Contains("姓名：蒋老师", screen);
            Assert.Contains("电话：13800000009", screen);
            Assert.Contains("账号变更成功", _app.Tap("变 更"));
            _app.Do("tap 1");
            // Class 14 now belongs to teacher 9.
            Assert.Equal("9", Store.Classes.Single(c => c.Id == 14).TeacherId);
        }

        [Fact]
        public void RenamedTeachingGroupShowsOnTheTeacherList()
        {
            OpenDeanPage("教务组名称");
            _app.Type("", " ");
            // A name of only a space is refused with the prompt.
            Assert.Contains("请输入教务组名", _app.Tap("保存修改"));
            _app.Do("tap 1");
            _app.Type("", "数学一组");
            _app.Tap("保存修改");
            Assert.Contains("数学一组", OpenDeanPage("教师管理"));
        }

        [Fact]
        public void ExtendTheChosenTeachersAccounts()
        {
            OpenDeanPage("教师账号延期");
            Assert.Contains("请选择要延期的教师账号", _app.Tap("确认提交"));
            _app.Do("tap 1");
            _app.Tap("李老师");
            _app.Tap("张老师");
            _app.Tap("李老师");
            _app.Tap("孙老师");
            Assert.Contains("延期申请已提交", _app.Tap("确认提交"));
            _app.Do("tap 1");
            // The second tap on 李老师 (teacher 2) took him off the choice, so only teachers 3 and 5
            // are extended.
            Assert.Equal(new[] { "3", "5" }, Store.Resubscriptions.Last());
        }
    }
}
