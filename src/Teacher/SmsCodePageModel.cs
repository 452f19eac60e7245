/*
 * Base for pages that need an SMS code and a new password; subclasses name the purpose through
 * CodeType, which goes with every SMS request. SendCodeCommand asks the server to send a code,
 * then runs a one-second timer that counts the button text down and re-enables sending at the end.
 * VerifyCode and CheckPasswords are steps a subclass awaits; each returns false on failure, and
 * CheckPasswords also shows an alert. CodeFields builds the phone, code and type fields for the
 * requests that follow.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using FreshMvvm;
using Math.Shared;
using Math.Shared.Service;
using Xamarin.Forms;

namespace Math.Teacher
{
    /// <summary>
    /// What registering and getting back a password share: the SMS code, sent with a countdown
    /// and checked by the server, and the new password typed twice.
    /// </summary>
    public abstract class SmsCodePageModel : FreshBasePageModel
    {
        /// <summary>
        /// Seconds to wait before another code can be requested.
        /// </summary>
        const int CountdownSeconds = 60;
        const string SendCodeText = "获取验证码";

        /// <summary>
        /// What the code is for: "register" or "reset".
        /// </summary>
        protected abstract string CodeType { get; }

        string _phoneNumber = string.Empty;
        public string PhoneNumber
        {
            set
            {
                if (string.Equals(_phoneNumber, value, System.StringComparison.Ordinal)) return;
                _phoneNumber = value;
                RaisePropertyChanged();
            }
            get { return _phoneNumber; }
        }

        string _validText = string.Empty;
        public string ValidText
        {
            set
            {
                if (string.Equals(_validText, value, System.StringComparison.Ordinal)) return;
                _validText = value;
                RaisePropertyChanged();
            }
            get { return _validText; }
        }

        string _sendText = SendCodeText;
        public string SendText
        {
            set
            {
                if (string.Equals(_sendText, value, System.StringComparison.Ordinal)) return;
                _sendText = value;
                RaisePropertyChanged();
            }
            get { return _sendText; }
        }

        bool _isSendable = true;
        public bool IsSendable
        {
            set
            {
                if (_isSendable == value) return;
                _isSendable = value;
                RaisePropertyChanged();
            }
            get { return _isSendable; }
        }

        string _newPassword = string.Empty;
        public string NewPassword
        {
            set
            {
                if (string.Equals(_newPassword, value, System.StringComparison.Ordinal)) return;
                _newPassword = value;
                RaisePropertyChanged();
            }
            get { return _newPassword; }
        }

        string _confirmNewPassword = string.Empty;
        public string ConfirmNewPassword
        {
            set
            {
                if (string.Equals(_confirmNewPassword, value, System.StringComparison.Ordinal)) return;
                _confirmNewPassword = value;
                RaisePropertyChanged();
            }
            get { return _confirmNewPassword; }
        }

        /// <summary>
        /// Sends the code, then counts down; the button stays disabled until the count ends.
        /// </summary>
        public ICommand SendCodeCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            // IsSendable guards against a second tap while a send or a countdown is running. It is
            // set to false before the request starts.
            if (!IsSendable)
            {
                tcs.SetResult(true);
                return;
            }
            if (string.IsNullOrWhiteSpace(PhoneNumber))
            {
                await CoreMethods.DisplayAlert("提示", "请输入手机号", "确定");
                tcs.SetResult(true);
                return;
            }
            IsSendable = false;
            var result = await RestService.SendRequest(new Dictionary<string, string> { { "phone", PhoneNumber.Trim() }, { "type", CodeType } }, "sms", "send", false);
            if (result.Code == RequestResultCode.Success)
            {
                // Trace: left starts at 60 and the text shows 60秒后重发. Each tick decrements it, so
                // the first tick shows 59. The 60th tick reaches 0, restores 获取验证码, re-enables
                // sending and returns false, which stops the timer.
                var left = CountdownSeconds;
                SendText = left + "秒后重发";
                Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                {
                    left--;
                    SendText = left > 0 ? left + "秒后重发" : SendCodeText;
                    IsSendable = left <= 0;
                    return left > 0;
                });
            }
            else
            {
                // A failed send re-enables the button at once, with no countdown.
                IsSendable = true;
            }
            tcs.SetResult(true);
        });

        public ICommand BackCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            await CoreMethods.PopPageModel();
            tcs.SetResult(true);
        });

        /// <summary>
        /// The phone and the code, as every request after the code sends them.
        /// </summary>
        protected Dictionary<string, string> CodeFields()
        {
            // Trim throws on null, so PhoneNumber and ValidText must not be null here. VerifyCode
            // checks for blank values before calling this.
            return new Dictionary<string, string> { { "phone", PhoneNumber.Trim() }, { "code", ValidText.Trim() }, { "type", CodeType } };
        }

        protected async Task<bool> VerifyCode()
        {
            if (string.IsNullOrWhiteSpace(PhoneNumber) || string.IsNullOrWhiteSpace(ValidText))
            {
                await CoreMethods.DisplayAlert("提示", "请输入手机号和验证码", "确定");
                return false;
            }
            var result = await RestService.SendRequest(CodeFields(), "sms", "verify", false);
            // A code the server rejects returns false with no alert from this method.
            return result.Code == RequestResultCode.Success;
        }

        protected async Task<bool> CheckPasswords()
        {
            // Passwords are compared exactly, without trimming. Only an empty password is
            // rejected, so a password made only of spaces passes.
            if (string.IsNullOrEmpty(NewPassword))
            {
                await CoreMethods.DisplayAlert("提示", "请输入密码", "确定");
                return false;
            }
            if (NewPassword != ConfirmNewPassword)
            {
                await CoreMethods.DisplayAlert("提示", "两次输入的密码不一致", "确定");
                return false;
            }
            return true;
        }
    }
}
