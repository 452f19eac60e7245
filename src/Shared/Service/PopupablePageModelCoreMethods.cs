using System.Threading.Tasks;
using FreshMvvm;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Math.Shared.Service
{
    /// <summary>
    /// Page model navigation that also shows page models whose page is a popup.
    /// </summary>
    public class PopupablePageModelCoreMethods : PageModelCoreMethods
    {
        public PopupablePageModelCoreMethods(Page currentPage, FreshBasePageModel pageModel) : base(currentPage, pageModel)
        {
        }

        public Task PushPopupPageModel<T>(object data = null, bool animate = true) where T : FreshBasePageModel
        {
            return PopupNavigation.Instance.PushAsync((PopupPage)Resolve<T>(data), animate);
        }

        /// <summary>
        /// Closes this page model's popup and hands data back to the page model that opened it.
        /// </summary>
        public async Task PopPopupPageModel(object data = null, bool animate = true)
        {
            await PopupNavigation.Instance.RemovePageAsync((PopupPage)_currentPage, animate);
            _currentPageModel.PreviousPageModel?.ReverseInit(data);
        }
    }
}
