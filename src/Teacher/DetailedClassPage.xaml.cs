/*
 * Shows a teacher's view of one class, with a radial menu of class actions over a swipeable
 * student list. The constructor hides the navigation bar and lowers the top margin to clear the
 * safe area. When the binding context becomes the view model, Android alone gets an extra
 * Subscribe menu item. A menu tap is routed by the tapped view's StyleId to a view-model command,
 * and then the menu closes.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Math.Shared.Service;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Math.Teacher
{
    public partial class DetailedClassPage : ContentPage
    {
        /// <summary>
        /// Reset on every binding-context change; it is null when the context is not a
        /// DetailedClassPageViewModel.
        /// </summary>
        DetailedClassPageViewModel _vm;

        public DetailedClassPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            Thickness margin = _mainCont.Margin;
            // Uses the larger of the safe-area top and the XAML margin, so a safe top of 44 and a
            // margin of 20 gives 44.
            margin.Top = System.Math.Max(MathApp.SafeTopMargin, margin.Top);
            // The same thickness goes to both the container and the close button so they stay
            // aligned.
            _closeBtn.Margin = _mainCont.Margin = margin;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            _vm = BindingContext as DetailedClassPageViewModel;
            if (_vm != null)
            {
                // Each qualifying binding-context change appends another item, because nothing
                // removes an earlier one.
                if (Device.RuntimePlatform == Device.Android)
                {
                    Shared.Control.ColorChangableButton btn = new Shared.Control.ColorChangableButton()
                    {
                        Style = Resources["menuItemContainerStyle"] as Style,
                        StyleId = "Subscribe",
                    };

                    btn.Content = new Label()
                    {
                        Text = "订",
                        Style = Resources["menuItemContentStyle"] as Style,
                    };

                    btn.Tapped += MenuItem_Tapped;
                    Syncfusion.SfRadialMenu.XForms.SfRadialMenuItem radialMenuButton
                        = new Syncfusion.SfRadialMenu.XForms.SfRadialMenuItem()
                        {
                            ItemWidth = 40d,
                            ItemHeight = 40d,
                            View = btn,
                            SegmentIndex = 7,
                        };
                    _menu.Items.Add(radialMenuButton);
                }
            }
        }

        private void SfListView_SwipeStarted(object sender, Syncfusion.ListView.XForms.SwipeStartedEventArgs e)
        {
            // ItemIndex indexes StudentList directly, and rows flagged IsAdd can't be swiped.
            if (_vm.StudentList[e.ItemIndex].IsAdd)
            {
                e.Cancel = true;
            }
        }

        private void Ring_Tapped(object sender, EventArgs e)
        {
            listView.ResetSwipe(false);
        }

        private void Grid_SizeChanged(object sender, EventArgs e)
        {
            Grid grid = sender as Grid;
            // Layout can report zero or negative sizes before the first real pass, so those are
            // skipped.
            if(grid.Height > 0d && grid.Width > 0d)
            {
                // On Android this is half the height minus the rim radius minus 10; a height of
                // 600 and a rim of 100 gives 190.
                double offset = Device.RuntimePlatform == Device.Android ? grid.Height / 2 - _menu.RimRadius - 10d : grid.Height / 2 - 80d;
                _menu.Point = new Point(grid.Width / 2 - _menu.CenterButtonRadius - 10, offset);
            }
        }

        void MenuItem_Tapped(object sender, EventArgs e)
        {
            View view = sender as View;
            if (view != null && _vm != null)
            {
                ICommand command = null;
                // An unknown StyleId leaves command null, so nothing runs.
                switch (view.StyleId)
                {
                    case "Delete":
                        command = _vm.DeleteClassCommand;
                        break;
                    case "Rename":
                        command = _vm.RenameClassCommand;
                        break;
                    case "Transfer":
                        command = _vm.TransferClassCommand;
                        break;
                    case "Upgrade":
                        command = _vm.UpgradeClassCommand;
                        break;
                    case "Subscribe":
                        command = _vm.BatchSubscribeCommand;
                        break;
                }
                if(command != null)
                {
                    command.Execute(null);
                }           
            }
            // Runs after every tap, including taps that matched no command.
            _menu.Close();
        }
    }
}
