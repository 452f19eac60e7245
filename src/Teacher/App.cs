using Math.Shared.Service;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]

namespace Math.Teacher
{
    /// <summary>
    /// The application that the platform head loads: the welcome page while it starts, then the
    /// sign-in page.
    /// </summary>
    public class App : MathApp
    {
        public App()
        {
            MainPage = new MainPage();
        }

        protected override void OnStart()
        {
            GlobalData.Init();
            ShowLogin();
        }

        /// <summary>
        /// The sign-in page; whoever was signed in is signed out, and their sessions leave the list.
        /// </summary>
        public static void ShowLogin()
        {
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync();
            DependencyService.Get<Math.Shared.Interface.IMessagingManager>().Logout();
            GlobalData.Current.MessageList.Clear();
            GlobalData.Current.NewMessageCount = 0;
            GlobalData.Current.CommonMessageBadge = 0;
            MathApp.LoginInfo = null;
            Current.MainPage = new NavigationPage(ResolvePageModel<LoginPageViewModel>());
        }

        /// <summary>
        /// After sign-in: the main tabs, scanning and the class list, starting on the class list.
        /// </summary>
        public static void ShowMain()
        {
            var codePage = ResolvePageModel<CodeProcessPageViewModel>();
            codePage.Title = "扫码";
            var classPage = ResolvePageModel<ToClassPageViewModel>();
            classPage.Title = "班级";
            var tabs = new MainTabbedPage { Children = { codePage, classPage } };
            tabs.CurrentPage = classPage;
            Current.MainPage = new NavigationPage(tabs);
        }

        /// <summary>
        /// The page of a top-level page model, with core methods that can show popups.
        /// </summary>
        public static Page ResolvePageModel<T>(object data = null) where T : FreshMvvm.FreshBasePageModel
        {
            var page = FreshMvvm.FreshPageModelResolver.ResolvePageModel<T>(data);
            var pageModel = (FreshMvvm.FreshBasePageModel)page.BindingContext;
            pageModel.CoreMethods = new PopupablePageModelCoreMethods(page, pageModel);
            return page;
        }
    }
}
