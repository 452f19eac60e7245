/*
 * WebView renderer that gives the native WebView the app's server session cookies and blanks the
 * page when the Forms view unloads. Each element change moves the Unloading handler to the new
 * element, empties the native cookie store and copies in the cookies RestService holds for the
 * server domain.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Webkit;
using Math.Shared.Control;
using Math.Shared.Droid.Effect;
using Xamarin.Forms.Platform.Android;
using CookieManager = Android.Webkit.CookieManager;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Math.Shared.Control.CustomWebView), typeof(Math.Shared.Droid.Renderers.CustomWebViewRenderer))]

namespace Math.Shared.Droid.Renderers
{
    /// <summary>
    /// Cookie support
    /// </summary>
    public class CustomWebViewRenderer : WebViewRenderer
    {
        public CustomWebViewRenderer(Context context) : base(GetFixedContext(context))
        {
        }

        /// <summary>
        /// To Get Cookies
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static Context GetFixedContext(Context context)
        {
            // Only API levels 21 and 22 get a new configuration context built from an empty
            // Configuration; every other level uses the given context as is.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                if (Build.VERSION.SdkInt < BuildVersionCodes.M)
                    return context
                        .CreateConfigurationContext(new Configuration());
            }
            return context;
        }

        protected override void
            OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);
            // Unhooks the old element so that, once replaced, it can no longer blank this
            // renderer's control.
            if (e.OldElement != null)
            {
                ((e.OldElement as CustomWebView).Unloading)
                    -= NewElement_Unloading;
            }

            if (e.NewElement != null)
            {
                ((e.NewElement as CustomWebView).Unloading)
                    += NewElement_Unloading;
            }

            if (Control != null)
            {
                // Stops the WebView from offering to store form passwords.
                Control.Settings.SavePassword = false;
            }

            var cookieManager = CookieManager.Instance;
            cookieManager.SetAcceptCookie(true);
            // Clearing first means cookies from an earlier session or user don't survive into this
            // one.
            cookieManager.RemoveAllCookie();
            var cookies = RestService.GetCookie().GetCookies(new Uri(CommonConstant.URL_SERVER_DOMAIN));
            for (int i = 0; i < cookies.Count; i++)
            {
                var value = cookies[i].Value;
                var name = cookies[i].Name;
                // The cookie is set for the server's URL, and only name=value is copied; path,
                // expiry and flags are dropped.
                cookieManager.SetCookie(CommonConstant.URL_SERVER_DOMAIN, name + "=" + value);
            }
        }

        /// <summary>
        /// To Clear the cache, cookie, load blank pages after the page is destroyed
        /// </summary>
        void NewElement_Unloading()
        {
            // Loading about:blank replaces the current page; the null check covers an unload that
            // arrives after the control is gone.
            Control?.LoadUrl("about:blank");
        }
    }
}
