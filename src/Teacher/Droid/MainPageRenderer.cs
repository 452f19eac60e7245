/*
 * Renders MainTabbedPage as a native bottom bar with two tabs and, above it, a content area that
 * shows one child page at a time. An element change builds the bar and opens the second tab. A tab
 * click runs OnTabSelected, which moves the highlight, and ShowPage, which sets
 * Element.CurrentPage and records the index in _lastSelectedTabIndex. The page's
 * CurrentChnangingRequested event moves the bar's selection. OnLayout pins the bar to the bottom
 * and sizes the current page to the space left above it, in dp. ClearElement undoes all this on
 * element change or dispose.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using BottomNavigationBar;
using BottomNavigationBar.Listeners;
using Java.Lang;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Math.Teacher.MainTabbedPage), typeof(Math.Teacher.Droid.MainPageRenderer))]

namespace Math.Teacher.Droid
{
    partial class MainPageRenderer : VisualElementRenderer<MainTabbedPage>, IOnTabClickListener
    {
        /// <summary>
        /// Background of the tab strip and highlight color of the selected tab's cell.
        /// </summary>
        private static Android.Graphics.Color BACKGROUND_COLOR = Android.Graphics.Color.ParseColor("#FFD23C");
        private static Android.Graphics.Color SELECTED_COLOR = Android.Graphics.Color.ParseColor("#4C6ED4");
        BottomBar _bottomBar;
        Page _currentPage;
        /// <summary>
        /// The last layout bounds and changed flag, stored on every OnLayout.
        /// </summary>
        int _l;
        int _t;
        int _r;
        int _b;
        bool _changed;
        /// <summary>
        /// -1 means no tab is selected yet; ShowPage compares against it to skip reloading the tab
        /// already shown.
        /// </summary>
        int _lastSelectedTabIndex = -1;
        public MainPageRenderer(Context context) : base(context)
        {
            // With AutoPackage off, child renderers are not added automatically, so page views are
            // added through AddView in this class.
            AutoPackage = false;
        }

        /// <summary>
        /// When bottom navigation is clicked, load:
        /// </summary>
        /// <param name="position"></param>
        public void OnTabSelected(int position)
        {
            // Clears the previous tab's highlight before the new one is colored, so only one cell
            // stays highlighted.
            if (_lastSelectedTabIndex >= 0)
            {
                _bottomBar.ItemContainer.GetChildAt(_lastSelectedTabIndex).Background = null;
            }
            LoadPageContent(position);

            //set color
            _bottomBar.ItemContainer.GetChildAt(position).SetBackgroundColor(SELECTED_COLOR);
        }

        /// <summary>
        /// Double click the submit handle
        /// </summary>
        /// <param name="position"></param>
        public void OnTabReSelected(int position)
        {
        }

        /// <summary>
        /// if element is changed
        /// </summary>
        /// <param name="e"></param>
        protected override void OnElementChanged(ElementChangedEventArgs<MainTabbedPage> e)
        {
            base.OnElementChanged(e);

            // The old element is torn down before the new one is built, so a reused renderer never
            // holds two bars.
            if (e.OldElement != null)
            {
                ClearElement(e.OldElement);
            }

            if (e.NewElement != null)
            {
                InitializeElement(e.NewElement);
            }
        }

        /// <summary>
        /// Dispose Method
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The page view and bar are released only on explicit disposal; finalizer calls go
            // straight to the base.
            if (disposing)
            {
                ClearElement(Element);
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Call when layout is change
        /// </summary>
        /// <param name="changed"></param>
        /// <param name="l"></param>
        /// <param name="t"></param>
        /// <param name="r"></param>
        /// <param name="b"></param>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            if (Element == null)
            {
                return;
            }
            _changed = changed;
            _l = l;
            _t = t;
            _r = r;
            _b = b;
            int width = r - l;
            int height = b - t;

            // The first pass with an AtMost height lets the item container report its natural
            // height; the second pass fixes the bar to exactly that height.
            _bottomBar.Measure(MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly),
                    MeasureSpec.MakeMeasureSpec(height, MeasureSpecMode.AtMost));

            _bottomBar.Measure(MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly),
                MeasureSpec.MakeMeasureSpec(_bottomBar.ItemContainer.MeasuredHeight, MeasureSpecMode.Exactly));
            int tabbarHeights = _bottomBar.ItemContainer.MeasuredHeight;
            // The bar is pinned to the bottom edge of the full width, in this view's own coordinates.
            _bottomBar.Layout(0, height - tabbarHeights, width, height);

            // Forms layout works in dp, so pixel sizes are divided by density. Example: 1080 by
            // 2000 px with a 168 px bar at density 3 gives a page of 360 by 610.67.
            float density = Android.Content.Res.Resources.System.DisplayMetrics.Density;
            double w = width / density;
            double h = (height - tabbarHeights) / density;
            if (_currentPage != null)
            {

                IVisualElementRenderer pageRenderer = Platform.GetRenderer(_currentPage);
                pageRenderer.Element.Measure(w, h, MeasureFlags.None);
                pageRenderer.Element.Layout(new Xamarin.Forms.Rectangle(0, 0, w, h));
                pageRenderer.UpdateLayout();
            }
        }

        /// <summary>
        /// Init element
        /// </summary>
        void InitializeElement(MainTabbedPage element)
        {
            PopulateChildren(element);
            // Lets the page move the bar's selection from shared code.
            element.CurrentChnangingRequested += MainTab_CurrentChnangingRequested;
        }

        void PopulateChildren(MainTabbedPage element)
        {
            // Any earlier bar is detached before a new one replaces it.
            _bottomBar?.RemoveFromParent();
            _bottomBar = CreateBottomBar(element.Children);
            AddView(_bottomBar);
            // The second child (index 1) is shown first, and the bar is told to start on the same
            // tab.
            LoadPageContent(1);

            _bottomBar.SetDefaultTabPosition(1);
        }

        /// <summary>
        /// Clear element
        /// </summary>
        /// <param name="element"></param>
        void ClearElement(MainTabbedPage element)
        {
            // The page renderer and the bar are released only while a page is showing; otherwise
            // only the event is unhooked and the index reset.
            if (_currentPage != null)
            {
                var pageRenderer = Platform.GetRenderer(_currentPage);
                if (pageRenderer != null)
                {
                    pageRenderer.View.RemoveFromParent();
                    pageRenderer.View.Dispose();
                    pageRenderer.Dispose();
                    _currentPage = null;
                }
                if (_bottomBar != null)
                {
                    _bottomBar.RemoveFromParent();
                    _bottomBar.Dispose();
                    _bottomBar = null;
                }
            }

            if (element != null)
            {
                element.CurrentChnangingRequested -= MainTab_CurrentChnangingRequested;
            }
            _lastSelectedTabIndex = -1;
        }

        /// <summary>
        /// create bottom Navigation
        /// </summary>
        /// <param name="pageIntents"></param>
        BottomBar CreateBottomBar(System.Collections.Generic.IEnumerable<Page> pageIntents)
        {
            BottomBar bottomBar = new BottomBar(Context);

            // This renderer gets the bar's tab clicks through IOnTabClickListener.
            bottomBar.SetOnTabClickListener(this);
            bottomBar.UseFixedMode();
            bottomBar.SetActiveTabColor(Android.Graphics.Color.White);
            var color = Android.Graphics.Color.ParseColor("#C46215");
            bottomBar.SetFixedInactiveIconColor(color);
            bottomBar.NoTabletGoodness();
            PopulateBottomBarItems(bottomBar, pageIntents);
            bottomBar.ItemContainer.SetBackgroundColor(BACKGROUND_COLOR);

            return bottomBar;
        }

        /// <summary>
        /// window Bottom bar items
        /// </summary>
        /// <param name="bar"></param>
        /// <param name="pages"></param>
        void PopulateBottomBarItems(BottomBar bar, System.Collections.Generic.IEnumerable<Page> pages)
        {
            var barItems = new System.Collections.Generic.List<BottomBarTab>();
            // Exactly two tabs are built, from the first two children; fewer children make
            // ElementAt throw, and children after the second get no tab.
            barItems.Add(new BottomBarTab(Resource.Drawable.tab_scan, pages.ElementAt(0).Title));
            barItems.Add(new BottomBarTab(Resource.Drawable.tab_class, pages.ElementAt(1).Title));
            bar.SetItems(barItems.ToArray());
        }

        /// <summary>
        /// Load items in tab panel
        /// </summary>
        /// <param name="position"></param>
        private void LoadPageContent(int position)
        {
            ShowPage(position);
        }

        /// <summary>
        /// Load a page under the tab panel
        /// </summary>
        /// <param name="position"></param>
        private void ShowPage(int position)
        {
            // Repeating the current index skips the page switch but still records the index.
            if (position != _lastSelectedTabIndex)
            {
                // Setting CurrentPage keeps the Forms TabbedPage in step with the native bar
                // before the Page overload of LoadPageContent shows it.
                Element.CurrentPage = Element.Children[position];
                if (Element.CurrentPage != null)
                {
                    LoadPageContent(Element.CurrentPage);
                }
            }
            _lastSelectedTabIndex = position;
        }

        /// <summary>
        /// loadCurrentpage
        /// </summary>
        private void LoadCurrentPage()
        {

            // Renderers are stored on the page through SetRenderer, so a page shown before reuses
            // its view and only gets Appearing again; a first-time page gets a new renderer whose
            // view joins this layout.
            var pageRenderer = Platform.GetRenderer(_currentPage);
            if (pageRenderer == null)
            {
                pageRenderer = Platform.CreateRendererWithContext(_currentPage, Context);
                Platform.SetRenderer(_currentPage, pageRenderer);

                AddView(pageRenderer.View);
            }
            else
            {
                (_currentPage as BaseContentPage)?.RaiseAppearing();
            }

            pageRenderer.View.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// UnloadCurrentPage
        /// </summary>
        private void UnloadCurrentPage()
        {
            if (_currentPage != null)
            {
                (_currentPage as BaseContentPage)?.RaiseDisappearing();

                var pageRenderer = Platform.GetRenderer(_currentPage);
                if (pageRenderer != null)
                {
                    // Invisible hides the view but keeps it attached, so showing it again needs no
                    // new renderer.
                    pageRenderer.View.Visibility = ViewStates.Invisible;
                }
            }
        }

        private void MainTab_CurrentChnangingRequested(int obj)
        {
            if (_bottomBar != null)
            {
                // The null check covers requests that arrive after ClearElement has dropped the
                // bar.
                _bottomBar.SelectTabAtPosition(obj, false);
            }
        }
    }
}
