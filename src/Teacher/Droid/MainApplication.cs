/*
 * Application class that installs a crash reporter and sets up messaging when the process starts,
 * and releases messaging when it terminates. On an unhandled Android exception it releases
 * messaging, then sends the exception text with device and user details to the server, blocking
 * until the request ends.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using FFImageLoading;
using FFImageLoading.Forms.Platform;
using Math.Shared;
using Math.Shared.Droid;
using Math.Shared.Interface;
using Math.Shared.Service;
using Rg.Plugins.Popup;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Math.Teacher.Droid
{
    [Android.App.Application]
    public class MainApplication : Android.App.Application
    {
        public MainApplication(IntPtr handle, Android.Runtime.JniHandleOwnership transer)
          : base(handle, transer)
        {
        }

        /// <summary>
        /// To Create application
        /// </summary>
        public override void OnCreate()
        {
            base.OnCreate();
            // Removing before adding keeps a single subscription even if OnCreate runs more than
            // once on the same instance.
            AndroidEnvironment.UnhandledExceptionRaiser -= StoreLogger;
            AndroidEnvironment.UnhandledExceptionRaiser += StoreLogger;
            // For setting up push Notification

            Xamarin.Essentials.Platform.Init(this);
            DroidMessagingManager.Setup();
        }

        /// <summary>
        /// To set status when application is terminated
        /// </summary>
        public override void OnTerminate()
        {
            base.OnTerminate();
            // Messaging is released both here and in StoreLogger when a crash is reported.
            DependencyService.Get<IMessagingManager>().Release();
        }

        /// <summary> 
        /// To catch exception and send on server
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StoreLogger(object sender, RaiseThrowableEventArgs e)
        {
            DependencyService.Get<IMessagingManager>().Release();
            Dictionary<string, string> para = new Dictionary<string, string>();
            // The message and stack trace travel together in one field, separated by a newline.
            para.Add("data", e.Exception.Message + "\n" + e.Exception.StackTrace);
            para.Add("platform", "A");
            para.Add("type", "1");
            // Reports sent before login carry an empty user id.
            para.Add("user_id", MathApp.LoginInfo == null ? string.Empty : MathApp.LoginInfo.Id);

            para.Add("device_base", Build.Board);
            para.Add("device_id", Build.Id);
            para.Add("device_brand", Build.Brand);
            para.Add("device_model", Build.Model);

            para.Add("device_cpu", Build.CpuAbi);
            para.Add("device_display", Build.Display);
            para.Add("version_code", Build.VERSION.Sdk);
            para.Add("version_name", Build.VERSION.Codename);
            // Wait blocks the handler until the request task finishes, so the report goes out
            // before the handler returns.
            RestService.SendRequest(para, "account", "exception", false, null, true).Wait();
        }
    }
}
