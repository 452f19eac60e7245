/*
 * Resets a forgotten password through the SMS code flow in SmsCodePageModel, with CodeType
 * "reset". VerifyCodeCommand shows the new-password step only after the base class verifies the
 * code. ConfirmCommand checks the passwords, then sends the code fields with the new password. It
 * goes back to the sign-in page with the trimmed phone, and LoginPageViewModel.ReverseInit fills
 * that phone in.
 */
using System.Windows.Input;
using FreshMvvm;
using Math.Shared;
using Math.Shared.Service;

namespace Math.Teacher
{
    public class GetbackPasswordPageViewModel : SmsCodePageModel
    {
        protected override string CodeType => "reset";

        bool _isModifyVisible;
        public bool IsModifyVisible
        {
            set
            {
                if (_isModifyVisible == value) return;
                _isModifyVisible = value;
                RaisePropertyChanged();
            }
            get { return _isModifyVisible; }
        }

        public ICommand VerifyCodeCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            if (await VerifyCode())
                IsModifyVisible = true;
            tcs.SetResult(true);
        });

        /// <summary>
        /// Sets the new password, then goes back to sign-in with the phone filled in.
        /// </summary>
        public ICommand ConfirmCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            if (await CheckPasswords())
            {
                var para = CodeFields();
                // CodeFields comes from the base class, and only the password is added here.
                para.Add("password", NewPassword);
                var result = await RestService.SendRequest(para, "account", "reset_password", false);
                if (result.Code == RequestResultCode.Success)
                {
                    await CoreMethods.DisplayAlert("提示", "密码已修改，请登录", "确定");
                    await CoreMethods.PopPageModel(PhoneNumber.Trim());
                }
            }
            tcs.SetResult(true);
        });
    }
}
