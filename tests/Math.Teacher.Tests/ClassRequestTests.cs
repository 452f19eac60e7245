/*
 * Tests the class menu of teacher 13800000006. Deleting, changing the course or transferring a
 * class only files a request, and the class on the server stays as it was. Moving a student to
 * another class takes effect at once. Each test works on its own class, so RequestOf finds exactly
 * one request.
 */
using System.Linq;
using Math.Server;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Math.Teacher.Tests
{
    [Collection("app")]
    public class ClassRequestTests
    {
        readonly AppFixture _app;

        public ClassRequestTests(AppFixture app)
        {
            _app = app;
        }

        Store Store => _app.Server.Services.GetRequiredService<Store>();

        /// <summary>
        /// Signs in, opens the class, and taps [E713], which shows the menu whose entries the tests
        /// tap next.
        /// </summary>
        void OpenMenu(string className)
        {
            _app.SignIn("13800000006");
            _app.Tap(className);
            _app.Tap("[E713]");
        }

        /// <summary>
        /// Single throws if the class has no request or more than one.
        /// </summary>
        ClassRequest RequestOf(int classId) => Store.Requests.Single(r => r.ClassId == classId);

        [Fact]
        public void AskToDeleteAClassAndTheClassWaitsForTheDean()
        {
            OpenMenu("二年级一班");
            Assert.Contains("确定申请删除班级“二年级一班”吗？", _app.Tap("删"));
            Assert.Contains("申请已提交，请等待教务审批", _app.Tap("申 请"));
            var screen = _app.Do("tap 1");
            // Once the deletion is requested, the class no longer offers its menu but stays in the
            // list.
            Assert.DoesNotContain("[E713]", screen);
            Assert.Contains("二年级一班", screen);
            Assert.Equal(3, RequestOf(6).OpCode);
            Assert.Contains(Store.Classes, c => c.Id == 6);
            Assert.Contains(Store.Notifications["1"].Select(n => n.ToString()), n => n.Contains("subType = 106"));
        }

        [Fact]
        public void AskToChangeTheCourseButNotToTheCurrentOne()
        {
            OpenMenu("二年级二班");
            var screen = _app.Tap("课");
            Assert.Contains("当前课程: 人教版 三年级下册", screen);
            _app.Tap("wheel: *三年级上册*");
            // Choosing the current course again is refused before any request is filed.
            Assert.Contains("请选择与当前课程不同的课程", _app.Tap("确 定"));
            _app.Do("tap 1");
            _app.Tap("wheel: *人教版*");
            Assert.Contains("变更为“北师大版 三年级上册”吗？", _app.Tap("确 定"));
            Assert.Contains("申请已提交", _app.Tap("申 请"));
            Assert.Contains("== DetailedClassPage ==", _app.Do("tap 1"));
            Assert.Equal("2,4", RequestOf(7).AttaData);
            // The class keeps course 2 until the dean approves the request.
            Assert.Equal(2, Store.Classes.Single(c => c.Id == 7).CourseId);
        }

        [Fact]
        public void AskToTransferAClassToAnotherTeacher()
        {
            OpenMenu("二年级三班");
            var screen = _app.Tap("转");
            // The requesting teacher is left out of the list of teachers to transfer to.
            Assert.DoesNotContain("钱老师", screen);
            Assert.Contains("请选择要转让的老师", _app.Tap("确认转让"));
            _app.Do("tap 1");
            _app.Tap("李老师");
            Assert.Contains("申请已提交", _app.Tap("确认转让"));
            _app.Do("tap 1");
            Assert.Equal("2", RequestOf(8).ToTeacherId);
            Assert.Equal("6", Store.Classes.Single(c => c.Id == 8).TeacherId);
        }

        [Fact]
        public void TransferAStudentToAClassFoundByTeacherName()
        {
            _app.SignIn("13800000006");
            _app.Tap("二年级四班");
            _app.Do("tap " + (_app.Find("郑小华") + 1));
            var screen = _app.Tap("[E748]");
            Assert.Contains("钱老师", screen);
            // The list of target classes leaves out the student's current class.
            Assert.DoesNotContain("二年级四班", screen);
            Assert.Contains("请选择要转入的班级", _app.Tap("确认转入"));
            _app.Do("tap 1");
            _app.Type("输入教师名，班级名 进行搜索...", "李老师");
            // Searching by a teacher's name keeps only that teacher's classes.
            screen = _app.Tap("search.png");
            Assert.DoesNotContain("钱老师", screen);
            Assert.Contains("三年级二班", screen);
            _app.Do("tap " + (_app.Find("三年级二班") + 1));
            screen = _app.Tap("确认转入");
            Assert.Contains("== DetailedClassPage ==", screen);
            Assert.DoesNotContain("郑小华", screen);
            Assert.Contains("冯小雨", screen);
            // The move is immediate: the server's class 2 now holds the student.
            Assert.Contains(Store.Classes.Single(c => c.Id == 2).Students, s => s.Name == "郑小华");
        }
    }
}
