using Xamarin.Forms;

namespace Math.Teacher.Droid
{
    partial class MainPageRenderer
    {
        /// <summary>
        /// Hides the page shown, then shows the tab's page in its place, laid out in the space
        /// above the bar.
        /// </summary>
        void LoadPageContent(Page page)
        {
            UnloadCurrentPage();
            _currentPage = page;
            LoadCurrentPage();
            OnLayout(_changed, _l, _t, _r, _b);
        }
    }
}
