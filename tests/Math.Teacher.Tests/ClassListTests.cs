/*
 * Checks the class list page: the no-class text, the dean's button, and how selecting a class
 * moves the view model's position and sizes the card fonts.
 */
using System.Linq;
using Xunit;

namespace Math.Teacher.Tests
{
    [Collection("app")]
    public class ClassListTests
    {
        readonly AppFixture _app;

        public ClassListTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// Read on the UI thread; the cast throws if the top page is not the class list.
        /// </summary>
        ToClassPage ClassPage => _app.OnUi(() => (ToClassPage)_app.Phone.Screen.TopPage);

        [Fact]
        public void TeacherWithoutClassSeesTheNoClassText()
        {
            var screen = _app.SignIn("13800000003");
            Assert.Contains("您还没有班级", screen);
            // With no class, no "- item" line appears.
            Assert.DoesNotContain("- item", screen);
        }

        [Fact]
        public void DeanSeesTheDeanButton()
        {
            var screen = _app.SignIn("13800000001");
            Assert.Contains("教务管理", screen);
            Assert.Contains("四年级一班 阳光实验小学", screen);
        }

        [Fact]
        public void LoadClassListSelectsTheGivenClassAndCardsSizeTheirFonts()
        {
            _app.SignIn("13800000002");
            var page = ClassPage;
            var vm = (ToClassPageViewModel)page.BindingContext;
            Assert.Equal(0, vm.Pos);
            // OnUi needs a result, so the lambda returns 0 after calling UpdateClass.
            _app.OnUi(() => { page.UpdateClass(2); return 0; });
            Assert.Contains("- item 2 *", _app.Phone.Show());
            // Selecting class 2 marks item 2 on screen and sets Pos to 1.
            Assert.Equal(1, vm.Pos);
            Assert.True(page.ClassNameFontSize > page.ClassSchoolFontSize);
            Assert.True(page.ClassSchoolFontSize > 0);
        }
    }
}
