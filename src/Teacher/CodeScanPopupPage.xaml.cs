/*
 * Runs a ZXing camera scanner in a popup with an animated scan line. On each decoded code it
 * vibrates, places a marker at the code's centre and passes the text to the bound
 * CodeScanPopupPageViewModel. Scanning starts in OnAppearing and stops in OnDisappearing or on
 * close. The camera resolution chosen by GetCameraResolution is kept so result points can be
 * mapped to screen units. Both the back button and the close button go through the view model's
 * BackCommand.
 */
using FreshMvvm;
using Rg.Plugins.Popup.Pages;
using System;
using System.Linq;
using ZXing;
using ZXing.Mobile;
using Math.Shared.Model;
using Math.Shared.Service;
using ZXing.Net.Mobile.Forms;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace Math.Teacher
{
    public partial class CodeScanPopupPage : PopupPage
    {
        /// <summary>
        /// Set only by GetCameraResolution when the scanner picks a resolution; while it is null,
        /// the result handler falls back to the display size.
        /// </summary>
        private CameraResolution _selectedResolution;

        public CodeScanPopupPage()
        {
            InitializeComponent();
            // Frames are ignored for the first 200 ms and continuous scans are spaced 500 ms
            // apart; the selector also records the chosen resolution.
            zxing.Options = new MobileBarcodeScanningOptions()
            {
                InitialDelayBeforeAnalyzingFrames = 200,
                DelayBetweenContinuousScans = 500,
                CameraResolutionSelector = GetCameraResolution
            };
            _hitPoint.Fill = new SolidColorBrush(Color.FromRgb(27, 116, 206));
            AbsoluteLayout.SetLayoutBounds(_closeBtn, new Rectangle(10, MathApp.SafeTopMargin + 10, -1, -1));
            // The repeat callback always returns true, so the line loops until the popup disappears.
            // Each 2000 ms pass moves the top from 0.2 to 0.8 in 16 ms steps.
            _scanLine.Animate("scanLineMoving", x =>
            {
                // Halfway through a pass, x is 0.5, which gives a top of 0.2 + 0.3 = 0.5.
                var rect = new Rectangle(0.5, 0.2 + 0.6 * x, 0.9, 0.08);
                AbsoluteLayout.SetLayoutBounds(_scanLine, rect);
            }, 16, 2000, Easing.Linear, null, () => { return true; });
        }


        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press so the view model decides how to close;
            // without that view model, the default handling runs.
            if (this.BindingContext is CodeScanPopupPageViewModel pageVM)
            {
                pageVM.BackCommand.Execute(null);
                return true;
            }

            return base.OnBackButtonPressed();
        }

        private void zxing_OnScanResult(Result result)
        {
            // Marshals to the main thread because the handler changes views and executes a
            // command.
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    //震动提醒
                    Vibration.Vibrate(TimeSpan.FromMilliseconds(50));

                    // With fewer than three result points, no marker is shown, but the text is still
                    // passed on.
                    if (result.ResultPoints != null && result.ResultPoints.Length > 2)
                    {
                        //接收标记位置，方向为摄像头找跳跃旋转90度后的方向，坐标原点为右上角。左下角为最大点坐标
                        //ResultPoints[0]标记点为左下角，ResultPoints[2]为右上角
                        var x = (result.ResultPoints[0].X + result.ResultPoints[2].X) / 2;
                        // The centre is the midpoint of points 0 and 2, so (100,400) and (300,200)
                        // give (200,300).
                        var y = (result.ResultPoints[0].Y + result.ResultPoints[2].Y) / 2;

                        //获取真正的手机摄像机大小，因为_selectedResolution.Width和_selectedResolution.Height为旋转了90后的值，
                        //所以如果_selectedResolution.Width大表示相机是横向模式，反之竖向模式
                        double realX = 0;
                        double realY = 0;
                        if (_selectedResolution != null)
                        {
                            realX = System.Math.Min(_selectedResolution.Width, _selectedResolution.Height);
                            realY = System.Math.Max(_selectedResolution.Width, _selectedResolution.Height);
                        }
                        else
                        {
                            //如果为取不到摄像机大小，使用屏幕宽高
                            realX = DeviceDisplay.MainDisplayInfo.Width;
                            realY = DeviceDisplay.MainDisplayInfo.Height;
                        }

                        //转化为手机DP大小
                        double pointX = (realX - x) / DeviceDisplay.MainDisplayInfo.Density * (DeviceDisplay.MainDisplayInfo.Width / realX);
                        // Each coordinate is flipped from the far edge, divided by density, then
                        // scaled by display size over camera size; with realX 1080, x 540, density
                        // 3 and display width 1080, this gives (1080-540)/3*1 = 180.
                        double pointY = (realY - y) / DeviceDisplay.MainDisplayInfo.Density * (DeviceDisplay.MainDisplayInfo.Height / realY);
                        // The marker's top-left corner sits at the computed point.
                        AbsoluteLayout.SetLayoutBounds(_hitPoint, new Rectangle(pointX, pointY, 22, 22));
                        _hitPoint.IsVisible = true;
                    }
                }
                catch (Xamarin.Essentials.FeatureNotSupportedException)
                {
                    // Feature not supported on device(设备不支持震动，吓得我赶紧try...catch)
                }
                catch (Exception)
                {
                    // Other error has occurred.
                }

                // Runs after the try block whatever it caught, so the view model still receives
                // result.Text.
                _scanLine.IsVisible = false;
                var vm = this.BindingContext as CodeScanPopupPageViewModel;
                vm?.ScanResultCommand.Execute(result.Text);
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Scanning restarts each time the popup appears, pairing with OnDisappearing and
            // Close_Tapped, which turn it off.
            zxing.IsScanning = true;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            zxing.IsScanning = false;
            // Stops the endlessly repeating scan-line animation by the name it was started with.
            _scanLine.AbortAnimation("scanLineMoving");
        }

        private CameraResolution GetCameraResolution(System.Collections.Generic.List<CameraResolution> availableResolutions)
        {
            // The same resolution is returned to ZXing and cached for the marker mapping.
            _selectedResolution = CodeProcessPage.NearestToScreen(availableResolutions);
            return _selectedResolution;
        }

        private void Container_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the overlay the same size as the container whenever the container resizes.
            overlay.WidthRequest = _container.Width;
            overlay.HeightRequest = _container.Height;
        }

        private void Close_Tapped(object sender, EventArgs e)
        {
            //如果不停止扫描，下次页面打开时闪光灯会打开
            zxing.IsScanning = false;

            var vm = this.BindingContext as CodeScanPopupPageViewModel;
            // If no matching view model is bound, only scanning stops and the popup stays open.
            vm?.BackCommand.Execute(null);
        }
    }
}
