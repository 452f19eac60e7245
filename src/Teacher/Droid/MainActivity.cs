/*
 * Launch activity of the teacher app. It records the screen size in dp and a top margin on MathApp
 * and turns on a translucent status bar. It then starts the image, popup, Forms and barcode
 * libraries before loading the App. Permission results go to Xamarin.Essentials, and the back
 * button goes to open popups first.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Xamarin.Forms.Platform.Android;
using Math.Shared.Service;
using FFImageLoading.Forms.Platform;
using Xamarin.Forms;

namespace Math.Teacher.Droid
{
    /// <summary>
    /// Listing ScreenSize and Orientation means rotation reaches the running activity instead of
    /// recreating it, so the sizes recorded in OnCreate are not taken again.
    /// </summary>
    [Activity(Label = "图解数学教师", Icon = "@drawable/icon", Theme = "@style/MainTheme", MainLauncher = true, ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            //Get the resolution of the phone and convert it to dp
            MathApp.ScreenWidth = ConvertPixelsToDp(Resources.DisplayMetrics.WidthPixels);
            // Example: 1080 by 2340 pixels at density 3.0 gives 360 by 780 dp; the cast drops any
            // fraction.
            MathApp.ScreenHeight = ConvertPixelsToDp(Resources.DisplayMetrics.HeightPixels);

            //To display with a bang screen phone
            this.Window.AddFlags(WindowManagerFlags.TranslucentStatus);

            // The top margin is set to a fixed 30 here rather than read from the display.
            MathApp.SafeTopMargin = 30d;

            base.OnCreate(bundle);

            CachedImageRenderer.Init(true);

            var config = new FFImageLoading.Config.Configuration()
            {
                VerboseLogging = false,
                VerbosePerformanceLogging = false,
                VerboseMemoryCacheLogging = false,
                VerboseLoadingCancelledLogging = false
            };
            FFImageLoading.ImageService.Instance.Initialize(config);
            // Popup and Forms are started before LoadApplication, which builds the App and its
            // pages.
            Rg.Plugins.Popup.Popup.Init(this, bundle);
            Xamarin.Forms.Forms.Init(this, bundle);
            ZXing.Net.Mobile.Forms.Android.Platform.Init();
            LoadApplication(new App());
        }

        /// <summary>
        /// Authorization Call
        /// </summary>
        /// <param name="requestCode"></param>
        /// <param name="permissions"></param>
        /// <param name="grantResults"></param>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Essentials must see the result for its own permission requests to complete.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Convert pixels to dp
        /// </summary>
        /// <param name="pixelValue"></param>
        /// <returns></returns>
        private Int32 ConvertPixelsToDp(float pixelValue)
        {
            //Get the density of the phone and convert it to dp
            return (int)(pixelValue / Resources.DisplayMetrics.Density);
        }

        /// <summary>
        /// Handles the hardware "back" button, letting open popups handle it first.
        /// </summary>
        public override void OnBackPressed()
        {
            // SendBackPressed lets an open popup take the press; the lambda, and with it the
            // default back handling, runs only when no popup does.
            Rg.Plugins.Popup.Popup.SendBackPressed(() =>
            {
                base.OnBackPressed();
            });
        }

        /// <summary>
        /// To display with a bang screen phone
        /// </summary>
        private void SetSafeMargin()
        {
            // Display cutout insets exist from API 28 on. They are read only when the decor view
            // has insets, and then they overwrite all four MathApp margins with pixel values.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.P)
            {
                var root = Window.DecorView;
                if (root != null)
                {
                    var insets = root.RootWindowInsets;
                    if (insets != null)
                    {
                        var cutout = insets.DisplayCutout;
                        if (cutout != null)
                        {
                            MathApp.SafeTopMargin = cutout.SafeInsetTop;
                            MathApp.SafeBottomMargin = cutout.SafeInsetBottom;
                            MathApp.SafeLeftMargin = cutout.SafeInsetLeft;
                            MathApp.SafeRightMargin = cutout.SafeInsetRight;
                        }
                    }
                }
            }
            // Whenever the top margin ends up as 0, it falls back to 30.
            if (MathApp.SafeTopMargin == 0)
            {
                MathApp.SafeTopMargin = 30;
            }
        }
    }
}
