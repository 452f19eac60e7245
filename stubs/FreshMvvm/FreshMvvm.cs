// Stand-in for FreshMvvm (not served here): page models bound to their pages by name
// (XxxViewModel -> Xxx), real page navigation, and the await command.
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace FreshMvvm
{
    public abstract class FreshBasePageModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public IPageModelCoreMethods CoreMethods { get; set; }

        public Page CurrentPage { get; set; }

        public FreshBasePageModel PreviousPageModel { get; set; }

        public virtual void Init(object initData)
        {
        }

        /// <summary>
        /// Receives the data that a page model popped above this one hands back.
        /// </summary>
        public virtual void ReverseInit(object returnedData)
        {
        }

        protected virtual void ViewIsAppearing(object sender, EventArgs e)
        {
        }

        protected virtual void ViewIsDisappearing(object sender, EventArgs e)
        {
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        internal void WireEvents(Page page)
        {
            page.Appearing += ViewIsAppearing;
            page.Disappearing += ViewIsDisappearing;
        }
    }

    public static class FreshPageModelResolver
    {
        public static Page ResolvePageModel<T>(object initData = null) where T : FreshBasePageModel
        {
            return ResolvePageModel(typeof(T), initData);
        }

        /// <summary>
        /// Creates the page model and its page (the page model's type name without "ViewModel"),
        /// binds them and hands the page model its data.
        /// </summary>
        public static Page ResolvePageModel(Type pageModelType, object initData)
        {
            // The page model is made with Activator here, so it needs a public parameterless
            // constructor, where FreshMvvm resolves page models through its IoC container. The
            // page's type name comes from dropping "ViewModel" just before the comma of the
            // assembly-qualified name, so "A.BViewModel, Asm" becomes "A.B, Asm", whereas
            // FreshMvvm's default mapper swaps PageModel or ViewModel for Page. Type.GetType with
            // true throws when no such page type exists.
            var pageModel = (FreshBasePageModel)Activator.CreateInstance(pageModelType);
            var pageName = pageModelType.AssemblyQualifiedName.Replace("ViewModel,", ",");
            var page = (Page)Activator.CreateInstance(Type.GetType(pageName, true));
            pageModel.WireEvents(page);
            pageModel.CurrentPage = page;
            pageModel.CoreMethods = new PageModelCoreMethods(page, pageModel);
            pageModel.Init(initData);
            page.BindingContext = pageModel;
            return page;
        }
    }

    public interface IPageModelCoreMethods
    {
        Task DisplayAlert(string title, string message, string cancel);

        Task<bool> DisplayAlert(string title, string message, string accept, string cancel);

        Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons);

        Task PushPageModel<T>(object data = null, bool modal = false, bool animate = true) where T : FreshBasePageModel;

        Task PopPageModel(bool modal = false, bool animate = true);

        Task PopPageModel(object data, bool modal = false, bool animate = true);
    }

    public class PageModelCoreMethods : IPageModelCoreMethods
    {
        protected readonly Page _currentPage;
        protected readonly FreshBasePageModel _currentPageModel;

        public PageModelCoreMethods(Page currentPage, FreshBasePageModel pageModel)
        {
            _currentPage = currentPage;
            _currentPageModel = pageModel;
        }

        public Task DisplayAlert(string title, string message, string cancel)
        {
            return _currentPage.DisplayAlert(title, message, cancel);
        }

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            return _currentPage.DisplayAlert(title, message, accept, cancel);
        }

        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
        {
            return _currentPage.DisplayActionSheet(title, cancel, destruction, buttons);
        }

        /// <summary>
        /// Resolves the page model and its page; the new page model gets core methods of the same
        /// kind as this one, and this page model as its previous one.
        /// </summary>
        protected Page Resolve<T>(object data) where T : FreshBasePageModel
        {
            var page = FreshPageModelResolver.ResolvePageModel<T>(data);
            var pageModel = (FreshBasePageModel)page.BindingContext;
            pageModel.PreviousPageModel = _currentPageModel;
            pageModel.CoreMethods = (IPageModelCoreMethods)Activator.CreateInstance(GetType(), page, pageModel);
            return page;
        }

        public Task PushPageModel<T>(object data = null, bool modal = false, bool animate = true) where T : FreshBasePageModel
        {
            var page = Resolve<T>(data);
            return modal ? _currentPage.Navigation.PushModalAsync(page, animate) : _currentPage.Navigation.PushAsync(page, animate);
        }

        public Task PopPageModel(bool modal = false, bool animate = true)
        {
            return modal ? _currentPage.Navigation.PopModalAsync(animate) : _currentPage.Navigation.PopAsync(animate);
        }

        public async Task PopPageModel(object data, bool modal = false, bool animate = true)
        {
            await PopPageModel(modal, animate);
            _currentPageModel.PreviousPageModel?.ReverseInit(data);
        }
    }

    /// <summary>
    /// Runs its action once at a time: CanExecute is false until the action completes its task.
    /// </summary>
    public class FreshAwaitCommand : ICommand
    {
        readonly Action<object, TaskCompletionSource<bool>> _execute;
        bool _isExecuting;

        public FreshAwaitCommand(Action<object, TaskCompletionSource<bool>> execute)
        {
            _execute = execute;
        }

        public FreshAwaitCommand(Action<TaskCompletionSource<bool>> execute) : this((o, tcs) => execute(tcs))
        {
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => !_isExecuting;

        public async void Execute(object parameter)
        {
            _isExecuting = true;
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            var tcs = new TaskCompletionSource<bool>();
            _execute(parameter, tcs);
            await tcs.Task;
            _isExecuting = false;
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
