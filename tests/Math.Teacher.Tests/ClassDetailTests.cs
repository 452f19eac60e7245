/*
 * Tests of the class pages, driven the way a user drives the host: sign in, tap elements found by
 * their text, type into entries found by their placeholder, then check both the screen and the
 * server's Store. Every class in the "app" collection shares one AppFixture, so the app and the
 * server data carry over between tests. Each test therefore signs in afresh and works on classes
 * that no other test changes. Any global it swaps, such as a DependencyService registration, is
 * put back in a finally block.
 */
using System.IO;
using System.Linq;
using Math.Server;
using Math.Shared.Interface;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Forms;
using Xunit;

namespace Math.Teacher.Tests
{
    /// <summary>
    /// xUnit runs the classes of one collection one at a time, which these tests need because the
    /// shared app has a single screen.
    /// </summary>
    [Collection("app")]
    public class ClassDetailTests
    {
        readonly AppFixture _app;

        public ClassDetailTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// Resolved on each use from the running server's services, so asserts read the data the
        /// app's requests have just changed.
        /// </summary>
        Store Store => _app.Server.Services.GetRequiredService<Store>();

        string OpenClass(string phone, string className)
        {
            _app.SignIn(phone);
            return _app.Tap(className);
        }

        [Fact]
        public void CreateAClassWithTheWheelsAndSeeItSelected()
        {
            _app.SignIn("13800000005");
            _app.Tap("[E109]");
            Assert.Contains("请输入班级名称", _app.Tap("创 建"));
            // "tap 1" taps the alert's first element, which closes it before the next step.
            _app.Do("tap 1");
            // An empty placeholder finds the line holding "<>", the entry that has no placeholder.
            _app.Type("", "二年级五班");
            _app.Tap("wheel: *人教版*");
            _app.Tap("wheel: *三年级上册*");
            var screen = _app.Tap("创 建");
            // The two wheel taps above changed the choice, and the confirmation names the course
            // that results; the server stores it as course 5.
            Assert.Contains("确定创建班级“二年级五班”，所学课程为“北师大版 三年级下册”吗？", screen);
            Assert.Contains("确认之后 无法修改", screen);
            screen = _app.Tap("确 认");
            // "*" marks the selected list item, so the new class is both listed and selected.
            Assert.Matches(@"- item \d+ \*\s+\[\d+\] 二年级五班 阳光实验小学", screen);
            Assert.Equal(5, Store.Classes.Single(c => c.ClassName == "二年级五班").CourseId);
        }

        [Fact]
        public void ClassDetailShowsTheSchoolNameCourseAndStudents()
        {
            var screen = OpenClass("13800000002", "三年级一班");
            Assert.Contains("阳光实验小学", screen);
            Assert.Contains("人教版 三年级上册", screen);
            // The phone numbers show masked, and scores appear with a thousands separator (1250 as
            // 1,250).
            Assert.Contains("王小明 139****0101 1,250", screen);
            Assert.Contains("李小红 139****0102 980", screen);
        }

        [Fact]
        public void StudentInformationShowsTheFiguresAndShares()
        {
            OpenClass("13800000002", "三年级一班");
            var screen = _app.Tap("李小红");
            Assert.Contains("当前状态：第 3 册，第 4 周", screen);
            Assert.Contains("已连续进行 7 天", screen);
            Assert.Contains("完成作业：在线答题 32 次，观看作业视频 3 次", screen);
            _app.Tap("分享");
            // The share writes its text to share.txt under the fixture's data folder.
            var shared = File.ReadAllText(Path.Combine(_app.DataDir, "share.txt"));
            Assert.Contains("李小红", shared);
            Assert.DoesNotContain("分享", shared);
            Assert.Contains("分享", _app.Phone.Show());

            // The DependencyService is one per process, so the registered manager is kept here and
            // restored in the finally block; otherwise later shares in other tests would fail too.
            var share = DependencyService.Get<IShareManager>();
            DependencyService.RegisterSingleton<IShareManager>(new CancelledShare());
            try
            {
                screen = _app.Tap("分享");
                // After a failed share the page still shows its share button and its close icon.
                Assert.Contains("] 分享", screen);
                Assert.Contains("(winClose.png)", screen);
            }
            finally
            {
                DependencyService.RegisterSingleton(share);
            }
        }

        [Fact]
        public void DeleteAStudentAfterTheConfirmation()
        {
            var screen = OpenClass("13800000005", "一年级一班");
            // Counts the student tiles; tapping the element after [E109] must neither add nor
            // remove any, and must show no [E74D].
            var tiles = screen.Split('\n').Count(l => l.Contains("⇠"));
            _app.Do("tap " + (_app.Find("[E109]") + 1));
            Assert.Equal(tiles, _app.Phone.Show().Split('\n').Count(l => l.Contains("⇠")));
            Assert.DoesNotContain("[E74D]", _app.Phone.Show());

            // Find gives the number of the student's line, and +1 targets the element that follows
            // it.
            _app.Do("tap " + (_app.Find("钱小军") + 1));
            Assert.Contains("确定将学生钱小军移出班级吗？", _app.Tap("[E74D]"));
            // Cancelling the confirmation leaves the student in the class.
            Assert.Contains("钱小军", _app.Tap("取 消"));
            _app.Do("tap " + (_app.Find("钱小军") + 1));
            _app.Tap("[E74D]");
            screen = _app.Tap("删 除");
            Assert.DoesNotContain("钱小军", screen);
            Assert.Contains("周小丽", screen);
            Assert.DoesNotContain(Store.Classes.Single(c => c.Id == 4).Students, s => s.Name == "钱小军");
        }

        [Fact]
        public void RenameTheClassInTheDetailAndTheList()
        {
            OpenClass("13800000005", "一年级二班");
            _app.Tap("[E713]");
            _app.Tap("名");
            // A name of only a space counts as empty and is refused with the prompt.
            _app.Type("班级名称", " ");
            Assert.Contains("请输入班级名称", _app.Tap("保存修改"));
            _app.Do("tap 1");
            _app.Type("班级名称", "一年级火箭班");
            var screen = _app.Tap("保存修改");
            Assert.Contains("一年级火箭班", screen);
            Assert.Contains("== DetailedClassPage ==", screen);
            // Going back shows the new name in the list as well.
            Assert.Contains("一年级火箭班 阳光实验小学", _app.Tap("yellowLeft.png"));
        }

        /// <summary>
        /// A share that fails or that the user cancels.
        /// </summary>
        class CancelledShare : IShareManager
        {
            public IShareManager ShareManager { get; set; }

            /// <summary>
            /// Returns false for any picture and writes nothing, so the page takes its failed-share
            /// path.
            /// </summary>
            public bool ShareMessage(string PicUrl) => false;
        }
    }
}
