/*
 * Registers a teacher through the SMS code flow in SmsCodePageModel, with CodeType "register".
 * AcceptCommand fetches the agreement URL and shows it in the web popup, and the popup's Result
 * comes back through ReverseInit into AcceptSwitch. VerifyCodeCommand reveals the details step
 * only after the code is verified. RegisterCommand requires a name and passing password checks,
 * then sends the code fields with the name and password. It returns the trimmed phone to the
 * sign-in page.
 */
using System.Windows.Input;
using FreshMvvm;
using Math.Shared;
using Math.Shared.Service;

namespace Math.Teacher
{
    public class RegisterAccountViewModel : SmsCodePageModel
    {
        protected override string CodeType => "register";

        bool _acceptSwitch;
        public bool AcceptSwitch
        {
            set
            {
                if (_acceptSwitch == value) return;
                _acceptSwitch = value;
                RaisePropertyChanged();
            }
            get { return _acceptSwitch; }
        }

        /// <summary>
        /// Stays false until VerifyCode succeeds.
        /// </summary>
        bool _isDetailsVisible;
        public bool IsDetailsVisible
        {
            set
            {
                if (_isDetailsVisible == value) return;
                _isDetailsVisible = value;
                RaisePropertyChanged();
            }
            get { return _isDetailsVisible; }
        }

        string _userName = string.Empty;
        public string UserName
        {
            set
            {
                if (string.Equals(_userName, value, System.StringComparison.Ordinal)) return;
                _userName = value;
                RaisePropertyChanged();
            }
            get { return _userName; }
        }

        /// <summary>
        /// Shows the agreement, which the server serves, in the web popup; agreeing ticks the box.
        /// </summary>
        public ICommand AcceptCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            // The URL comes from the server each time. If the request fails, no popup opens.
            var result = await RestService.SendRequest(null, "common", "agreement_url", false);
            if (result.Code == RequestResultCode.Success)
            {
                await (CoreMethods as PopupablePageModelCoreMethods).PushPopupPageModel<PopupWebPageViewModel>(
                    new PopupWebPageData(PopupWebPageType.Agreement, true, new[] { result.Data.ToString() }));
            }
            tcs.SetResult(true);
        });

        public override void ReverseInit(object returnedData)
        {
            base.ReverseInit(returnedData);
            if (returnedData is PopupWebPageData data)
                AcceptSwitch = data.Result;
        }

        public ICommand VerifyCodeCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            if (await VerifyCode())
                IsDetailsVisible = true;
            tcs.SetResult(true);
        });

        /// <summary>
        /// Creates the teacher, then goes back to sign-in with the new phone filled in.
        /// </summary>
        public ICommand RegisterCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            // The name is checked before the passwords, so a blank name shows only its own alert.
            if (string.IsNullOrWhiteSpace(UserName))
            {
                await CoreMethods.DisplayAlert("提示", "请输入您的姓名", "确定");
            }
            else if (await CheckPasswords())
            {
                var para = CodeFields();
                // The name is trimmed, but the password is sent exactly as typed.
                para.Add("name", UserName.Trim());
                para.Add("password", NewPassword);
                var result = await RestService.SendRequest(para, "account", "register", false);
                if (result.Code == RequestResultCode.Success)
                {
                    await CoreMethods.DisplayAlert("提示", "注册成功，请登录", "确定");
                    // The sign-in page receives the phone as a string and fills it in.
                    await CoreMethods.PopPageModel(PhoneNumber.Trim());
                }
            }
            tcs.SetResult(true);
        });
    }
}
