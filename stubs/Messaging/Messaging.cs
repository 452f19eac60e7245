// Stand-ins for the sign-in and messaging SDK and for billing, which no registry serves; shared by
// stubs/Host and the Android head. Messaging signs in to the server stand-in with the app's session
// and polls it for notifications; billing never completes a payment.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Math.Shared;
using Math.Shared.Interface;
using Math.Shared.Model;
using Math.Shared.Service;

namespace Math.Stubs
{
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

        public virtual void BackApplication() => Console.WriteLine("(the app goes to the background)");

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
}
