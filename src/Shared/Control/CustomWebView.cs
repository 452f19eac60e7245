using System;
using Xamarin.Forms;

namespace Math.Shared.Control
{
    /// <summary>
    /// A WebView that tells its renderer when it is closed, so the page stops running.
    /// </summary>
    public class CustomWebView : WebView
    {
        public event Action Unloading;

        public void RaiseUnloading() => Unloading?.Invoke();
    }
}
