/*
 * Backs a settings popup whose panels share one page. ShowFrame picks the visible panel through
 * SettingFrameVisible and sets the title, so the help, rules and back commands only change which
 * panel shows. The push and Wi-Fi switches read and write Application.Current.Properties directly,
 * and the push switch also tells the messaging manager. The contact panel collects feedback text
 * and an optional gallery picture; SendImageCommand uploads both with the user's phone and, on
 * success, clears the form and returns to the main panel. AgreementCommand fetches two URLs and
 * opens them together in a web popup.
 */
using System.Collections.Generic;
using System.Windows.Input;
using FreshMvvm;
using Math.Shared;
using Math.Shared.Interface;
using Math.Shared.Interfaces;
using Math.Shared.Service;
using Plugin.Media;
using Xamarin.Forms;

namespace Math.Teacher
{
    /// <summary>
    /// Settings: the switches, contact us (feedback with a picture), the agreement, the version and
    /// the points rules.
    /// </summary>
    public class SettingPageViewModel : FreshBasePageModel
    {
        /// <summary>
        /// These are keys in Application.Current.Properties. Renaming them makes earlier stored
        /// switch values unreadable, and the switches fall back to their defaults.
        /// </summary>
        const string PushKey = "PushSwitchToggled";
        const string WifiKey = "WifiSwitchToggled";
        /// <summary>
        /// The feedback box starts with this prompt as its text, and SendImageCommand treats text
        /// equal to it as no feedback.
        /// </summary>
        const string DefaultDescription = "反馈意见(最多可输入300字)";
        /// <summary>
        /// Path of the picked picture, or null when none. It is sent with the feedback and cleared
        /// by ClearImageCommand.
        /// </summary>
        string _imagePath;

        SettingPageIndex _settingFrameVisible;
        public SettingPageIndex SettingFrameVisible
        {
            set
            {
                if (_settingFrameVisible == value) return;
                _settingFrameVisible = value;
                RaisePropertyChanged();
            }
            get { return _settingFrameVisible; }
        }

        string _pageNameString = "系统设置";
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

        string _appVersion = string.Empty;
        public string AppVersion
        {
            set
            {
                if (string.Equals(_appVersion, value, System.StringComparison.Ordinal)) return;
                _appVersion = value;
                RaisePropertyChanged();
            }
            get { return _appVersion; }
        }

        string _descriptionText = DefaultDescription;
        public string DescriptionText
        {
            set
            {
                if (string.Equals(_descriptionText, value, System.StringComparison.Ordinal)) return;
                _descriptionText = value;
                RaisePropertyChanged();
            }
            get { return _descriptionText; }
        }

        string _telephone = string.Empty;
        public string Telephone
        {
            set
            {
                if (string.Equals(_telephone, value, System.StringComparison.Ordinal)) return;
                _telephone = value;
                RaisePropertyChanged();
            }
            get { return _telephone; }
        }

        ImageSource _previewImage;
        public ImageSource PreviewImage
        {
            set
            {
                if (Equals(_previewImage, value)) return;
                _previewImage = value;
                RaisePropertyChanged();
            }
            get { return _previewImage; }
        }

        bool _previewImgVisible;
        public bool PreviewImgVisible
        {
            set
            {
                if (_previewImgVisible == value) return;
                _previewImgVisible = value;
                RaisePropertyChanged();
            }
            get { return _previewImgVisible; }
        }

        /// <summary>
        /// This placeholder shows until RuleCommand loads the rules from the server; a failed
        /// request keeps whatever text was there before.
        /// </summary>
        string _ruleText = "积分规则";
        public string RuleText
        {
            set
            {
                if (string.Equals(_ruleText, value, System.StringComparison.Ordinal)) return;
                _ruleText = value;
                RaisePropertyChanged();
            }
            get { return _ruleText; }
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
        /// <summary>
        /// The switches keep their state in the app's settings.
        /// </summary>
        public bool PushSwitchToggled
        {
            set
            {
                // The comparison goes through the getter, so writing the value already stored
                // touches neither Properties nor the push service.
                if (PushSwitchToggled == value) return;
                Application.Current.Properties[PushKey] = value;
                DependencyService.Get<IMessagingManager>().SetPushNotificationEnable(value);
                RaisePropertyChanged();
            }
            // Defaults to on: with no stored value the getter returns true. On a fresh install
            // push therefore shows as enabled, although SetPushNotificationEnable has not yet been
            // called from this switch.
            get { return !Application.Current.Properties.TryGetValue(PushKey, out var value) || (bool)value; }
        }

        public bool WifiSwitchToggled
        {
            set
            {
                if (WifiSwitchToggled == value) return;
                Application.Current.Properties[WifiKey] = value;
                RaisePropertyChanged();
            }
            // Defaults to off: the getter is true only when a stored value exists and is true.
            get { return Application.Current.Properties.TryGetValue(WifiKey, out var value) && (bool)value; }
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            AppVersion = DependencyService.Get<INativeFunctions>().AppVersionName();
            // The login username fills Telephone, which SendImageCommand sends as the phone field.
            Telephone = MathApp.LoginInfo.Username;
        }

        void ShowFrame(SettingPageIndex index, string name)
        {
            SettingFrameVisible = index;
            PageNameString = name;
        }

        public ICommand HelpCommand => new FreshAwaitCommand((obj, tcs) =>
        {
            ShowFrame(SettingPageIndex.HelpSetting, "联系我们");
            tcs.SetResult(true);
        });

        public ICommand RuleCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            ShowFrame(SettingPageIndex.RuleSetting, "积分规则");
            // The panel switches before the request, so the rules panel shows the current RuleText
            // while the request runs.
            var result = await RestService.SendRequest(null, "common", "rules");
            if (result.Code == RequestResultCode.Success)
                RuleText = result.Data.ToString();
            tcs.SetResult(true);
        });

        public ICommand ContectUsBackCommand => new FreshAwaitCommand((obj, tcs) =>
        {
            ShowFrame(SettingPageIndex.SystemSetting, "系统设置");
            tcs.SetResult(true);
        });

        public ICommand AgreementCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            // The two requests run one after the other and both must succeed. The web popup gets
            // the agreement URL first, then the privacy URL.
            var result = await RestService.SendRequest(null, "common", "agreement_url", false);
            var privacy = await RestService.SendRequest(null, "common", "privacy_url", false);
            if (result.Code == RequestResultCode.Success && privacy.Code == RequestResultCode.Success)
            {
                await (CoreMethods as PopupablePageModelCoreMethods).PushPopupPageModel<PopupWebPageViewModel>(
                    new PopupWebPageData(PopupWebPageType.Agreement, false, new[] { result.Data.ToString(), privacy.Data.ToString() }));
            }
            tcs.SetResult(true);
        });

        public ICommand AddImageCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            await CrossMedia.Current.Initialize();
            // Initialize must finish before IsPickPhotoSupported is read. If picking is
            // unsupported or the user cancels, file is null and the current picture stays.
            var file = CrossMedia.Current.IsPickPhotoSupported ? await CrossMedia.Current.PickPhotoAsync() : null;
            if (file != null)
            {
                _imagePath = file.Path;
                PreviewImage = ImageSource.FromFile(file.Path);
                PreviewImgVisible = true;
            }
            tcs.SetResult(true);
        });

        public ICommand ClearImageCommand => new FreshAwaitCommand((obj, tcs) =>
        {
            _imagePath = null;
            PreviewImage = null;
            PreviewImgVisible = false;
            tcs.SetResult(true);
        });

        /// <summary>
        /// The feedback, the phone and the picture go to the server; the page's prompt is no feedback.
        /// </summary>
        public ICommand SendImageCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            // After trimming, blank text or text equal to the prompt counts as empty, so a box
            // still holding only the prompt is rejected.
            if (string.IsNullOrWhiteSpace(DescriptionText) || DescriptionText.Trim() == DefaultDescription)
            {
                await CoreMethods.DisplayAlert("提示", "请输入反馈意见", "确定");
            }
            else
            {
                var para = new Dictionary<string, string> { { "content", DescriptionText.Trim() }, { "phone", Telephone ?? string.Empty } };
                // _imagePath may be null, in which case no picture is passed; a null Telephone is
                // sent as an empty string.
                var result = await RestService.SendRequest(para, "common", "feedback", true, _imagePath);
                if (result.Code == RequestResultCode.Success)
                {
                    await CoreMethods.DisplayAlert("提示", "感谢您的反馈", "确定");
                    // After a success the box is cleared to empty, not back to the prompt.
                    // ClearImageCommand then drops the stored path and the preview.
                    DescriptionText = string.Empty;
                    ClearImageCommand.Execute(null);
                    ShowFrame(SettingPageIndex.SystemSetting, "系统设置");
                }
            }
            tcs.SetResult(true);
        });

        public ICommand ClosedCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            await (CoreMethods as PopupablePageModelCoreMethods).PopPopupPageModel();
            tcs.SetResult(true);
        });
    }
}
