/*
 * Runs a QR scan for the teacher page and hands the decoded text to the view model. A scan starts
 * when the view model raises PageLoading or the user taps scan, but only once the camera
 * permission request succeeds. The scanner opens as a modal page with an overlay that holds an
 * animated scan line, a hidden hit marker and a close button. On the first result the page stops
 * scanning, shows the marker at the detected code, waits briefly, closes the scanner and passes
 * the text to SetScanResult.
 */
using FFImageLoading.Forms;
using FreshMvvm;
using Math.Shared.Control;
using Math.Shared.Interfaces;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;
using XFShapeView;
using ZXing;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;
using Math.Shared.Service;
using Rectangle = Xamarin.Forms.Rectangle;

namespace Math.Teacher
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CodeProcessPage : BaseContentPage
    {
        private CodeProcessPageViewModel _vm;
        /// <summary>
        /// Set when the scanner asks GetCameraResolution to choose. The hit-marker mapping uses it
        /// as the frame size, and falls back to the display size while it is null.
        /// </summary>
        private CameraResolution _selectedResolution;
        /// <summary>
        /// Holds the open scanner page. It is cleared after the page closes, so a result that
        /// arrives late is ignored.
        /// </summary>
        private ZXingScannerPage scanPage;
        private Ellipse _hitPoint;
        private CachedImage _scanLine;

        public CodeProcessPage()
        {
            InitializeComponent();
            // The title sits below the safe area, but never less than 25 units from the top.
            _title.Margin = new Thickness(0, System.Math.Max(MathApp.SafeTopMargin, 25), 0, 15);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            _vm = BindingContext as CodeProcessPageViewModel;
            if (_vm != null)
            {
                // Detaching before attaching keeps the handler from being added twice when the
                // same view model is bound again.
                _vm.PageLoading -= _vm_PageLoading;
                _vm.PageLoading += _vm_PageLoading;
            }
        }

        private void _vm_PageLoading()
        {
            ToScanPage();
        }

        private void Scan_Tapped(object sender, EventArgs e)
        {
            ToScanPage();
        }

        private async void ToScanPage()
        {
            // If permission is refused, the page shows an alert and never opens the scanner.
            if (!await DependencyService.Get<INativeFunctions>().RequestZxingPermission())
            {
                await DisplayAlert("", "获取相机权限失败，无法扫码", "确定");
                return;
            }

            ShowScanPage();
        }

        private void ShowScanPage()
        {
            // The scanner decodes only QR codes. It waits 100 ms before analysing the first frame
            // and 300 ms between scans.
            var options = new MobileBarcodeScanningOptions()
            {
                PossibleFormats = new List<BarcodeFormat> { BarcodeFormat.QR_CODE },
                InitialDelayBeforeAnalyzingFrames = 100,
                DelayBetweenContinuousScans = 300,
                CameraResolutionSelector = GetCameraResolution
            };
            var overlay = new AbsoluteLayout
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill
            };

            _scanLine = new CachedImage
            {
                HorizontalOptions=LayoutOptions.CenterAndExpand,
                VerticalOptions=LayoutOptions.CenterAndExpand,
                Source="scan_line_b.png"
            };

            _hitPoint = new Ellipse { WidthRequest = 20, HeightRequest = 20, Fill = new SolidColorBrush(Color.FromRgb(28, 45, 206)), IsVisible = false };

            var closeBtn = new AnimateImageButton
            {
                Source = "close_circle.png",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = 25,
                HeightRequest = 25,
                Command = new FreshAwaitCommand(async (object obj, TaskCompletionSource<bool> tcs) =>
                {
                    // Stopping the repeating animation before the page closes ends its loop.
                    // SetResult then completes the awaited command.
                    _scanLine.AbortAnimation("scanLineMoving");
                    await Navigation.PopModalAsync(false);
                    tcs.SetResult(true);
                })
            };

            var scanLabel = new Label
            {
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Center,
                TextColor=Color.White,
                Text="请对准二维码进行扫描"
            };


            // The proportional bounds centre the scan line horizontally at 20% of the height, 90%
            // wide and 8% tall. The close button below uses absolute units.
            overlay.Children.Add(_scanLine, new Rectangle(0.5, 0.2, 0.9, 0.08), AbsoluteLayoutFlags.All);
            overlay.Children.Add(scanLabel, new Rectangle(0.5, 0.85, 0.8, 0.15), AbsoluteLayoutFlags.All);
            overlay.Children.Add(_hitPoint);
            overlay.Children.Add(closeBtn, new Point(10, MathApp.SafeTopMargin + 10));
            
            // The animation value runs from 0 to 1 over 2000 ms and repeats. The line's y becomes
            // 0.2 + x·0.6, so it sweeps from 20% to 80% of the height. For example, at x = 0.5 it
            // is at 0.5.
            _scanLine.Animate("scanLineMoving", (x) => {
                double moveRate = 0.2;
                var scanLineBounds = new Rectangle(0.5, 0.2+x*(1-2*moveRate), 0.9, 0.08);
                AbsoluteLayout.SetLayoutBounds(_scanLine, scanLineBounds);
            }, 16, 2000, Easing.Linear, null, () => true);

            scanPage = new ZXingScannerPage(options, overlay);
            // Sizes the overlay to the scanner page once the page has real, non-zero dimensions.
            scanPage.SizeChanged += (s, e) =>
            {
                if (overlay != null && scanPage.Width > 0 && scanPage.Height > 0)
                {
                    overlay.WidthRequest = scanPage.Width;
                    overlay.HeightRequest = scanPage.Height;
                }
            };
            scanPage.OnScanResult += ScanPage_OnScanResult;
            Navigation.PushModalAsync(scanPage, false);
        }

        private CameraResolution GetCameraResolution(List<CameraResolution> availableResolutions)
        {
            _selectedResolution = NearestToScreen(availableResolutions);
            return _selectedResolution;
        }

        /// <summary>
        /// The camera resolution whose shape is nearest to the screen's, as the scanner fills the
        /// screen; null when the camera offers none.
        /// </summary>
        internal static CameraResolution NearestToScreen(List<CameraResolution> availableResolutions)
        {
            // Compares shapes as ratios of the long side to the short side. For example, a 2.0
            // screen picks 1280×640 (ratio 2.0) over 1920×1080 (about 1.78). Ties go to the larger
            // pixel area.
            var screen = MathApp.ScreenHeight / MathApp.ScreenWidth;
            return availableResolutions?.OrderBy(r => System.Math.Abs((double)System.Math.Max(r.Width, r.Height) / System.Math.Min(r.Width, r.Height) - screen))
                .ThenByDescending(r => r.Width * r.Height).FirstOrDefault();
        }

        private void ScanPage_OnScanResult(Result result)
        {
            if (scanPage == null)
            {
                return;
            }

            // Unsubscribing and stopping analysis first means only the first result is handled.
            scanPage.OnScanResult -= ScanPage_OnScanResult;
            scanPage.IsScanning = false;
            scanPage.IsAnalyzing = false;
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    Vibration.Vibrate(50);
                    if (result.ResultPoints != null && result.ResultPoints.Length>2)
                    {
                        // Averages the first and third result points to estimate the code's centre
                        // in camera-frame pixels.
                        double x = (result.ResultPoints[0].X + result.ResultPoints[2].X) / 2;
                        double y = (result.ResultPoints[0].Y + result.ResultPoints[2].Y) / 2;

                        double mw=0, mh=0;
                        if (_selectedResolution != null)
                        {
                            // Camera frames are taken as landscape, so the short side is used as
                            // the portrait width and the long side as the height.
                            mw = System.Math.Min(_selectedResolution.Width, _selectedResolution.Height);
                            mh = System.Math.Max(_selectedResolution.Width, _selectedResolution.Height);
                        }
                        else
                        {
                            mw = DeviceDisplay.MainDisplayInfo.Width;
                            mh = DeviceDisplay.MainDisplayInfo.Height;
                        }

                        // Mirrors the coordinate across the frame, converts to device-independent
                        // units and scales from frame size to display size. For example, with mw =
                        // 1080, display width 1080 and density 3, x = 540 gives (1080−540)/3·1 =
                        // 180.
                        x = (mw - x) / DeviceDisplay.MainDisplayInfo.Density * (DeviceDisplay.MainDisplayInfo.Width / mw);
                        y = (mh - y) / DeviceDisplay.MainDisplayInfo.Density * (DeviceDisplay.MainDisplayInfo.Height / mh);
                        // With no flags set, the bounds are absolute, so the marker is placed
                        // 22×22 at the computed point.
                        AbsoluteLayout.SetLayoutBounds(_hitPoint, new Rectangle(x, y, 22, 22));
                        _hitPoint.IsVisible = true;
                    }
                    _scanLine.AbortAnimation("scanLineMoving");
                    _scanLine.IsVisible = false;
                }
                catch (FeatureNotSupportedException)
                {
                    // Feature not supported on device
                }
                catch (Exception)
                {
                    // Other error has occurred.
                }
                // The pause lets the hit marker stay visible briefly before the scanner closes.
                await Task.Delay(250);

                await scanPage.Navigation.PopModalAsync(false);
                scanPage = null;
                if (_vm != null)
                {
                    _vm.SetScanResult(result.Text);
                }
            });
        }
    }
}
