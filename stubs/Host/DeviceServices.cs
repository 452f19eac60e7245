// Part of the stand-in for the Android host: the device services that the Android head registers,
// done on this machine (files in a data folder, permissions granted, messaging through the server
// stand-in, billing that never completes a payment).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Math.Shared;
using Math.Shared.Interface;
using Math.Shared.Interfaces;
using Math.Shared.Model;
using Math.Shared.Service;
using Xamarin.Forms;

namespace Math.Host
{
    class FileHelper : IFileHelper
    {
        readonly string _dir;

        public FileHelper(string dir)
        {
            _dir = dir;
        }

        public Stream LoadFile(string fileName) => File.OpenRead(Path.Combine(_dir, fileName));

        public bool IsFileExist(string filename) => File.Exists(Path.Combine(_dir, filename));

        public string GetSystemVersion() => Environment.OSVersion.VersionString;

        public Task<bool> RequestStoragePermission() => Task.FromResult(true);

        public string GetDbFilePath(string filename) => Path.Combine(_dir, filename);
    }

    /// <summary>
    /// The device's own functions; the camera permission is granted unless the user refuses it.
    /// </summary>
    public class NativeFunctions : INativeFunctions
    {
        public bool CameraPermission { get; set; } = true;

        public Task<bool> RequestZxingPermission() => Task.FromResult(CameraPermission);

        public Task<bool> GetZxingPermission() => Task.FromResult(CameraPermission);

        public string AppVersionName() => typeof(MathApp).Assembly.GetName().Version.ToString(3);
    }

    /// <summary>
    /// The sign-in and messaging service: signs in to the server stand-in with the app's session
    /// and polls it for the user's notifications, which it hands to its MessageObserver.
    /// </summary>
    public class MessagingManager : IMessagingManager
    {
        CancellationTokenSource _polling;

        public IMessageObserver MessageObserver { get; set; }

        public bool PushEnabled { get; private set; } = true;

        public void Init()
        {
        }

        public void Release() => Logout();

        public async void Login(IRequestCallback callback)
        {
            Logout();
            var result = await RestService.SendRequest(null, "message", "login", true, null, true);
            if (result.Code != RequestResultCode.Success)
            {
                callback.OnFailed((int)result.Code);
                return;
            }
            var polling = _polling = new CancellationTokenSource();
            callback.OnSuccess(null);
            _ = Task.Run(() => Poll(polling.Token));
        }

        async Task Poll(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                var result = await RestService.SendRequest(null, "message", "poll", true, null, true);
                if (result.Code == RequestResultCode.Success && !token.IsCancellationRequested)
                {
                    foreach (var attach in result.Data.ToObject<List<MessageAttach>>())
                        MessageObserver?.OnSysNotificationReceived(attach);
                }
                await Task.Delay(1000).ConfigureAwait(false);
            }
        }

        public void Logout()
        {
            _polling?.Cancel();
            _polling = null;
        }

        public void SetPushNotificationEnable(bool enable) => PushEnabled = enable;

        public void UpdateAvatar(string avatarPath, IRequestCallback callback) => callback.OnSuccess(avatarPath);

        public void UpdateUserName(string name, IRequestCallback callback) => callback.OnSuccess(name);

        public void BackApplication() => Console.WriteLine("(the app goes to the background)");

        public void RequestEnableNotify()
        {
        }
    }

    /// <summary>
    /// Billing: no payment is ever made here, so every payment answers unpaid. Only a test may set
    /// AnswerPaid; then the payment provider tells the server that the order (order_id in the
    /// order's data) was paid, and the answer is paid.
    /// </summary>
    public class ZhiFuManager : IZhiFuManager
    {
        public bool AnswerPaid { get; set; }

        public async void OnPay(string data, ZhiFuPlatform platform, IZhifuCallback callback)
        {
            if (!AnswerPaid)
            {
                callback.OnResult("unpaid", platform);
                return;
            }
            var order = data.Split('&').Select(x => x.Split('=')).First(x => x[0] == "order_id")[1];
            await RestService.SendRequest(new Dictionary<string, string> { { "order_id", order } }, "pay", "notify", false, null, true);
            callback.OnResult("paid", platform);
        }
    }

    /// <summary>
    /// Sharing writes the current screen's text to share.txt in the data folder.
    /// </summary>
    class ScreenShareManager : IShareManager
    {
        readonly Screen _screen;
        readonly string _dir;

        public ScreenShareManager(Screen screen, string dir)
        {
            _screen = screen;
            _dir = dir;
            ShareManager = this;
        }

        public IShareManager ShareManager { get; set; }

        public bool ShareMessage(string PicUrl)
        {
            var path = Path.Combine(_dir, "share.txt");
            File.WriteAllText(path, _screen.Render(false));
            Console.WriteLine("(shared to " + path + ")");
            return true;
        }
    }
}
