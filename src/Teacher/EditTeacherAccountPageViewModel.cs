/*
 * Finds the teacher who will take over an old teacher's account and sends the change to the
 * server. Init receives the old TeacherInfo. NewAccount is filled by typing or by scanning, and
 * Search looks the phone up, setting NewTeacherInfo and CanSave. CanSave is true only when a
 * teacher was found and is not the old one. A scan comes back through ReverseInit, which takes the
 * phone from the code text and searches. ConfirmCommand sends both ids and closes the popup with
 * true when the server agrees.
 */
using System.Collections.Generic;
using System.Windows.Input;
using FreshMvvm;
using Math.Shared;
using Math.Shared.Model;
using Math.Shared.Service;

namespace Math.Teacher
{
    /// <summary>
    /// 教师账号变更: the classes of a teacher's place go to another teacher's account, found by
    /// phone or by the QR code of the account.
    /// </summary>
    public class EditTeacherAccountPageViewModel : FreshBasePageModel
    {
        TeacherInfo _oldTeacherInfo;
        public TeacherInfo OldTeacherInfo
        {
            set
            {
                if (Equals(_oldTeacherInfo, value)) return;
                _oldTeacherInfo = value;
                RaisePropertyChanged();
            }
            get { return _oldTeacherInfo; }
        }

        string _newAccount = string.Empty;
        public string NewAccount
        {
            set
            {
                if (string.Equals(_newAccount, value, System.StringComparison.Ordinal)) return;
                _newAccount = value;
                RaisePropertyChanged();
            }
            get { return _newAccount; }
        }

        TeacherInfo _newTeacherInfo;
        public TeacherInfo NewTeacherInfo
        {
            set
            {
                if (Equals(_newTeacherInfo, value)) return;
                _newTeacherInfo = value;
                RaisePropertyChanged();
            }
            get { return _newTeacherInfo; }
        }

        /// <summary>
        /// Recomputed after each search. Any failed lookup leaves it false.
        /// </summary>
        bool _canSave;
        public bool CanSave
        {
            set
            {
                if (_canSave == value) return;
                _canSave = value;
                RaisePropertyChanged();
            }
            get { return _canSave; }
        }

        bool _isLoading;
        public bool IsLoading
        {
            set
            {
                if (_isLoading == value) return;
                _isLoading = value;
                RaisePropertyChanged();
            }
            get { return _isLoading; }
        }

        PopupablePageModelCoreMethods Popups => CoreMethods as PopupablePageModelCoreMethods;

        public override void Init(object initData)
        {
            base.Init(initData);
            OldTeacherInfo = (TeacherInfo)initData;
        }

        /// <summary>
        /// async void, so callers continue before the lookup finishes. A blank phone only shows an
        /// alert.
        /// </summary>
        async void Search()
        {
            if (string.IsNullOrWhiteSpace(NewAccount))
            {
                await CoreMethods.DisplayAlert("提示", "请输入新老师的手机号", "确定");
                return;
            }
            // IsLoading covers only the request, so it is false again before the result is
            // applied.
            IsLoading = true;
            var result = await RestService.SendRequest(new Dictionary<string, string> { { "phone", NewAccount.Trim() } }, "school", "find_teacher");
            IsLoading = false;
            // A failed lookup clears the earlier match, so a stale teacher is not kept.
            NewTeacherInfo = result.Code == RequestResultCode.Success ? result.Data.ToObject<TeacherInfo>() : null;
            // For example, a found Id equal to OldTeacherInfo.Id gives false, because an account
            // cannot be changed to itself.
            CanSave = NewTeacherInfo != null && NewTeacherInfo.Id != OldTeacherInfo.Id;
        }

        public ICommand SearchCommand => new FreshAwaitCommand((obj, tcs) =>
        {
            // Search is not awaited, so the command completes while the lookup is still running.
            Search();
            tcs.SetResult(true);
        });

        public ICommand ScanCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            await Popups.PushPopupPageModel<CodeScanPopupPageViewModel>("请扫描新老师的账号二维码");
            tcs.SetResult(true);
        });

        /// <summary>
        /// An account's QR code holds "1:phone" (QRCodeType.UserAccount); other codes are not accounts.
        /// </summary>
        public override async void ReverseInit(object returnedData)
        {
            base.ReverseInit(returnedData);
            if (!(returnedData is string text)) return;
            // Built from the enum value, so it follows QRCodeType.UserAccount. The phone is
            // everything after the prefix: "1:12345" gives NewAccount "12345".
            var prefix = (int)QRCodeType.UserAccount + ":";
            if (text.StartsWith(prefix))
            {
                NewAccount = text.Substring(prefix.Length);
                Search();
            }
            else
            {
                await CoreMethods.DisplayAlert("提示", "这不是教师账号的二维码", "确定");
            }
        }

        public ICommand ConfirmCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            // Uses NewTeacherInfo as the last search left it.
            var para = new Dictionary<string, string> { { "old_id", OldTeacherInfo.Id }, { "new_id", NewTeacherInfo.Id } };
            var result = await RestService.SendRequest(para, "school", "change_teacher");
            if (result.Code == RequestResultCode.Success)
            {
                await CoreMethods.DisplayAlert("提示", "账号变更成功", "确定");
                // Closes with true, which tells the opener that the change went through.
                await Popups.PopPopupPageModel(true);
            }
            tcs.SetResult(true);
        });

        public ICommand ClosedCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            // Closes with no answer.
            await Popups.PopPopupPageModel();
            tcs.SetResult(true);
        });
    }
}
