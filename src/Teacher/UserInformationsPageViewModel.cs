/*
 * Profile popup for the logged-in teacher. One view model drives several frames, and
 * FramePageVisible with PageNameString says which frame and title are on show. Each command either
 * switches frames, seeding that frame's fields, or sends an account request and then, on success,
 * updates Teacher and GlobalData.Current. Head image and nickname changes go to the server first
 * and to the messaging service second; the local values change only after both succeed. Deleting
 * the account or logging off ends at the login screen.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using FreshMvvm;
using Math.Shared;
using Math.Shared.Interface;
using Math.Shared.Model;
using Math.Shared.Service;
using Plugin.Media;
using Xamarin.Forms;

namespace Math.Teacher
{
    /// <summary>
    /// The profile: the teacher's information and QR code, head image, nickname, medals, password,
    /// account deletion and log-off, each in one of the page's frames.
    /// </summary>
    public class UserInformationsPageViewModel : FreshBasePageModel
    {
        /// <summary>
        /// Set from MathApp.LoginInfo in Init; SetHeaderCommand and ConfirmCommand write HeadImage
        /// and Name into it.
        /// </summary>
        TeacherInfo _teacher;
        public TeacherInfo Teacher
        {
            set
            {
                if (Equals(_teacher, value)) return;
                _teacher = value;
                RaisePropertyChanged();
            }
            get { return _teacher; }
        }

        /// <summary>
        /// Title over the visible frame; every frame switch in this class sets it through
        /// ShowFrame.
        /// </summary>
        string _pageNameString = "个人信息";
        public string PageNameString
        {
            set
            {
                if (string.Equals(_pageNameString, value, System.StringComparison.Ordinal)) return;
                _pageNameString = value;
                RaisePropertyChanged();
            }
            get { return _pageNameString; }
        }

        FramePageIndex _framePageVisible;
        public FramePageIndex FramePageVisible
        {
            set
            {
                if (_framePageVisible == value) return;
                _framePageVisible = value;
                RaisePropertyChanged();
            }
            get { return _framePageVisible; }
        }

        string _qRCodeValue = string.Empty;
        public string QRCodeValue
        {
            set
            {
                if (string.Equals(_qRCodeValue, value, System.StringComparison.Ordinal)) return;
                _qRCodeValue = value;
                RaisePropertyChanged();
            }
            get { return _qRCodeValue; }
        }

        /// <summary>
        /// Starts as true; in this class only SetHeaderCommand changes it, around the upload
        /// request.
        /// </summary>
        bool _isLoading = true;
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

        ObservableCollection<MedalItem> _medalItems;
        public ObservableCollection<MedalItem> MedalItems
        {
            set
            {
                if (Equals(_medalItems, value)) return;
                _medalItems = value;
                RaisePropertyChanged();
            }
            get { return _medalItems; }
        }

        string _otherName = string.Empty;
        public string OtherName
        {
            set
            {
                if (string.Equals(_otherName, value, System.StringComparison.Ordinal)) return;
                _otherName = value;
                RaisePropertyChanged();
            }
            get { return _otherName; }
        }

        /// <summary>
        /// The three password fields are cleared by ModifyPasswordCommand each time the password
        /// frame opens.
        /// </summary>
        string _oldPassword = string.Empty;
        public string OldPassword
        {
            set
            {
                if (string.Equals(_oldPassword, value, System.StringComparison.Ordinal)) return;
                _oldPassword = value;
                RaisePropertyChanged();
            }
            get { return _oldPassword; }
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
        /// The as-cast yields null when CoreMethods is not a PopupablePageModelCoreMethods.
        /// </summary>
        PopupablePageModelCoreMethods Popups => CoreMethods as PopupablePageModelCoreMethods;

        /// <summary>
        /// The account's QR code: QRCodeType.UserAccount and the phone, which the dean's scan reads.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);
            Teacher = MathApp.LoginInfo;
            // The code is the integer value of QRCodeType.UserAccount, a colon, then
            // Teacher.Username; this needs LoginInfo to be set before the popup opens.
            QRCodeValue = (int)QRCodeType.UserAccount + ":" + Teacher.Username;
        }

        /// <summary>
        /// Sets frame and title together, so the visible frame and its name change in one step.
        /// </summary>
        void ShowFrame(FramePageIndex index, string name)
        {
            FramePageVisible = index;
            PageNameString = name;
        }

        Task Alert(string message) => CoreMethods.DisplayAlert("提示", message, "确定");

        /// <summary>
        /// A picture from the photo picker becomes the head image: uploaded, then handed to the
        /// messaging service, then shown.
        /// </summary>
        public ICommand SetHeaderCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            await CrossMedia.Current.Initialize();
            var file = await CrossMedia.Current.PickPhotoAsync();
            // PickPhotoAsync gives null when the user cancels the picker; then nothing is sent.
            if (file != null)
            {
                IsLoading = true;
                // The picked file's path is passed for upload; on success Data is read as the new
                // image's URL.
                var result = await RestService.SendRequest(null, "account", "head_image", true, file.Path);
                IsLoading = false;
                if (result.Code == RequestResultCode.Success)
                {
                    var url = result.Data.ToString();
                    // The URL reaches Teacher.HeadImage and GlobalData.Current.CurrentHeadImage
                    // only in the success callback; if the messaging service fails, an alert shows
                    // its error and both keep the previous image.
                    DependencyService.Get<IMessagingManager>().UpdateAvatar(url, new RequestCallback(
                        o => Teacher.HeadImage = GlobalData.Current.CurrentHeadImage = url,
                        e => Alert("头像更新失败：" + e)));
                }
            }
            tcs.SetResult(true);
        });

        /// <summary>
        /// The medals, the earned ones at full opacity.
        /// </summary>
        public ICommand LeftImageCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            // The frame switches before the request, so it shows the previous MedalItems, or none,
            // until the answer arrives; a failed request leaves them unchanged.
            ShowFrame(FramePageIndex.Medal, "我的勋章");
            var result = await RestService.SendRequest(null, "account", "medals");
            if (result.Code == RequestResultCode.Success)
                MedalItems = new ObservableCollection<MedalItem>(result.Data.ToObject<List<MedalItem>>());
            tcs.SetResult(true);
        });

        public ICommand ChangeNameCommand => new FreshAwaitCommand((obj, tcs) =>
        {
            // Seeds the entry with the current name each time the nickname frame opens.
            OtherName = Teacher.Name;
            ShowFrame(FramePageIndex.ChangeName, "修改昵称");
            tcs.SetResult(true);
        });

        public ICommand ConfirmCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            // Whitespace-only input counts as empty; otherwise the trimmed name is both sent and
            // stored, e.g. "  abc " becomes "abc".
            if (string.IsNullOrWhiteSpace(OtherName))
            {
                await Alert("请输入昵称");
            }
            else
            {
                var name = OtherName.Trim();
                var result = await RestService.SendRequest(new Dictionary<string, string> { { "name", name } }, "account", "rename");
                if (result.Code == RequestResultCode.Success)
                {
                    // The frame returns to the profile only once the messaging service also
                    // accepts the name; on its failure an alert shows and the nickname frame stays
                    // open.
                    DependencyService.Get<IMessagingManager>().UpdateUserName(name, new RequestCallback(o =>
                    {
                        Teacher.Name = GlobalData.Current.CurrentUserName = name;
                        ShowFrame(FramePageIndex.UserInformation, "个人信息");
                    }, e => Alert("昵称更新失败：" + e)));
                }
            }
            tcs.SetResult(true);
        });

        public ICommand ModifyPasswordCommand => new FreshAwaitCommand((obj, tcs) =>
        {
            OldPassword = NewPassword = ConfirmNewPassword = string.Empty;
            ShowFrame(FramePageIndex.ChangePassword, "修改密码");
            tcs.SetResult(true);
        });

        public ICommand ChangePasswordCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            // Both fields must be non-empty before the confirmation is compared, so an empty
            // confirmation with a filled new password fails as a mismatch. The old password is
            // checked only by the server.
            if (string.IsNullOrEmpty(OldPassword) || string.IsNullOrEmpty(NewPassword))
            {
                await Alert("请输入原密码和新密码");
            }
            else if (NewPassword != ConfirmNewPassword)
            {
                await Alert("两次输入的密码不一致");
            }
            else
            {
                var para = new Dictionary<string, string> { { "old_password", OldPassword }, { "password", NewPassword } };
                var result = await RestService.SendRequest(para, "account", "change_password");
                if (result.Code == RequestResultCode.Success)
                {
                    await Alert("密码已修改");
                    ShowFrame(FramePageIndex.UserInformation, "个人信息");
                }
            }
            tcs.SetResult(true);
        });

        public ICommand DeleteAccountCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            // A two-button DisplayAlert returns true for the accept button, so only the delete
            // choice goes on.
            if (await CoreMethods.DisplayAlert("提示", "注销后账号无法恢复，确定注销吗？", "注销", "取消"))
            {
                var result = await RestService.SendRequest(null, "account", "delete");
                // On failure the user stays on this page; no message is shown here.
                if (result.Code == RequestResultCode.Success)
                    App.ShowLogin();
            }
            tcs.SetResult(true);
        });

        public ICommand LogoffButtonCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            // Its result is not read: the login screen opens whatever the server answers.
            await RestService.SendRequest(null, "account", "logout", true, null, true);
            App.ShowLogin();
            tcs.SetResult(true);
        });

        public ICommand ChangeUserInfoCommand => new FreshAwaitCommand((obj, tcs) =>
        {
            // Switches back to the profile frame; nothing typed in the frame being left is sent.
            ShowFrame(FramePageIndex.UserInformation, "个人信息");
            tcs.SetResult(true);
        });

        public ICommand ClosedCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            await Popups.PopPopupPageModel();
            tcs.SetResult(true);
        });
    }
}
