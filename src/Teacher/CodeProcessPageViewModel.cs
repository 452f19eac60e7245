/*
 * Drives the teacher's scanning tab: a scanned text goes to the server, whose answer picks one of
 * three views. These are a desktop sign-in prompt, a worksheet's answers with links, or a hint to
 * use the student app. Visibility flags on the bound properties switch the views, and Clear resets
 * them before each new scan. Appearing and disappearing share the _tabShown flag, so the scanner
 * is asked for only when the tab itself is shown again. The last code and the three addresses stay
 * in fields for the commands that run later.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using FreshMvvm;
using Math.Shared;
using Math.Shared.Model;
using Math.Shared.Service;

namespace Math.Teacher
{
    /// <summary>
    /// The scanning tab: opens the scanner when the tab is shown, and shows what the server reads
    /// in the scanned code.
    /// </summary>
    public class CodeProcessPageViewModel : FreshBasePageModel
    {
        const string DefaultTitle = "扫一扫";
        string _code;
        string _questionUrl;
        string _imageUrl;
        string _videoUrl;
        /// <summary>
        /// Starts true, so the first time the page appears it raises PageLoading.
        /// </summary>
        bool _tabShown = true;

        /// <summary>
        /// Raised when the tab is shown: the page opens the scanner.
        /// </summary>
        public event Action PageLoading;

        string _title = DefaultTitle;
        /// <summary>
        /// Set from the server's title on a successful read, and back to DefaultTitle by Clear.
        /// </summary>
        public string Title
        {
            set
            {
                if (string.Equals(_title, value, System.StringComparison.Ordinal)) return;
                _title = value;
                RaisePropertyChanged();
            }
            get { return _title; }
        }

        string _codeContent = string.Empty;
        public string CodeContent
        {
            set
            {
                if (string.Equals(_codeContent, value, System.StringComparison.Ordinal)) return;
                _codeContent = value;
                RaisePropertyChanged();
            }
            get { return _codeContent; }
        }

        bool _isAnswerVisible;
        public bool IsAnswerVisible
        {
            set
            {
                if (_isAnswerVisible == value) return;
                _isAnswerVisible = value;
                RaisePropertyChanged();
            }
            get { return _isAnswerVisible; }
        }

        List<AnswerItem> _answerItems;
        public List<AnswerItem> AnswerItems
        {
            set
            {
                if (Equals(_answerItems, value)) return;
                _answerItems = value;
                RaisePropertyChanged();
            }
            get { return _answerItems; }
        }

        bool _showQuestionButton;
        public bool ShowQuestionButton
        {
            set
            {
                if (_showQuestionButton == value) return;
                _showQuestionButton = value;
                RaisePropertyChanged();
            }
            get { return _showQuestionButton; }
        }

        bool _isAnalysImageVisible;
        public bool IsAnalysImageVisible
        {
            set
            {
                if (_isAnalysImageVisible == value) return;
                _isAnalysImageVisible = value;
                RaisePropertyChanged();
            }
            get { return _isAnalysImageVisible; }
        }

        bool _isAnalysVideoVisible;
        public bool IsAnalysVideoVisible
        {
            set
            {
                if (_isAnalysVideoVisible == value) return;
                _isAnalysVideoVisible = value;
                RaisePropertyChanged();
            }
            get { return _isAnalysVideoVisible; }
        }

        bool _isProcessVisible;
        public bool IsProcessVisible
        {
            set
            {
                if (_isProcessVisible == value) return;
                _isProcessVisible = value;
                RaisePropertyChanged();
            }
            get { return _isProcessVisible; }
        }

        string _processText = string.Empty;
        public string ProcessText
        {
            set
            {
                if (string.Equals(_processText, value, System.StringComparison.Ordinal)) return;
                _processText = value;
                RaisePropertyChanged();
            }
            get { return _processText; }
        }

        PopupablePageModelCoreMethods Popups => CoreMethods as PopupablePageModelCoreMethods;

        public override void Init(object initData)
        {
            base.Init(initData);
            // Refreshes the base address that ShowPictureCommand puts in front of the analysis
            // picture path.
            GlobalData.UpdateAnswerImageUrl();
        }

        /// <summary>
        /// The page disappears when the tab is left, or under the scanner; only coming back to the
        /// tab opens the scanner again.
        /// </summary>
        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            if (_tabShown)
                PageLoading?.Invoke();
            // Cleared after each appearance, so coming back from anything but a tab change does
            // not reopen the scanner.
            _tabShown = false;
        }

        protected override void ViewIsDisappearing(object sender, EventArgs e)
        {
            base.ViewIsDisappearing(sender, e);
            // Counted as leaving the tab only when no modal page sits on the navigation stack; a
            // modal page over this one leaves the flag false.
            _tabShown = CurrentPage.Navigation.ModalStack.Count == 0;
        }

        void Clear()
        {
            Title = DefaultTitle;
            CodeContent = string.Empty;
            // AnswerItems, ProcessText and the stored addresses keep their old values; the false
            // flags hide them until the next result sets them again.
            IsAnswerVisible = IsProcessVisible = ShowQuestionButton = IsAnalysImageVisible = IsAnalysVideoVisible = false;
        }

        /// <summary>
        /// The server reads the code: a desktop sign-in, a worksheet's answers, or a code for the
        /// student app.
        /// </summary>
        public async void SetScanResult(string text)
        {
            Clear();
            _code = text;
            // Sent with silent set to true, so a failed read shows no alert; a message is written
            // into CodeContent instead.
            var result = await RestService.SendRequest(new Dictionary<string, string> { { "code", text } }, "code", "read", true, null, true);
            if (result.Code != RequestResultCode.Success)
            {
                // Any failure, including Offline or ErrorLoginState, ends here and shows the
                // scanned text.
                CodeContent = "无法识别的二维码：" + text;
                return;
            }
            // result.Data is a JToken here; a missing title key makes Title null.
            Title = (string)result.Data["title"];
            // The operation number is cast through int to CodeOperationType; a number the switch
            // does not list falls to the default case.
            switch ((CodeOperationType)(int)result.Data["operation"])
            {
                case CodeOperationType.DesktopLogin:
                    CodeContent = "确认在电脑端登录您的账号吗？";
                    ProcessText = "确认登录";
                    IsProcessVisible = true;
                    break;
                case CodeOperationType.TeacherViewAnswer:
                case CodeOperationType.TeacherViewListAnswer:
                case CodeOperationType.Video:
                    // The three answer operations share one view; any of the address fields may be
                    // empty, and an empty or null one hides its button.
                    AnswerItems = result.Data["answers"].ToObject<List<AnswerItem>>();
                    _questionUrl = (string)result.Data["question_url"];
                    _imageUrl = (string)result.Data["analys_image"];
                    _videoUrl = (string)result.Data["video_url"];
                    ShowQuestionButton = !string.IsNullOrEmpty(_questionUrl);
                    IsAnalysImageVisible = !string.IsNullOrEmpty(_imageUrl);
                    IsAnalysVideoVisible = !string.IsNullOrEmpty(_videoUrl);
                    IsAnswerVisible = true;
                    break;
                default:
                    CodeContent = "该二维码需要使用学生端扫描";
                    break;
            }
        }

        public ICommand ProcessCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            // Not silent and needing sign-in, so a failure alerts the user and the confirm button
            // stays visible for another try.
            var result = await RestService.SendRequest(new Dictionary<string, string> { { "code", _code } }, "code", "desktop_login");
            if (result.Code == RequestResultCode.Success)
            {
                CodeContent = "电脑端已登录";
                IsProcessVisible = false;
            }
            tcs.SetResult(true);
        });

        /// <summary>
        /// 再次扫码: the page opens the scanner, and the last result goes.
        /// </summary>
        public ICommand ScanCommand => new FreshAwaitCommand((obj, tcs) =>
        {
            // Only resets the view here: the default title comes back and everything else is
            // hidden.
            Clear();
            tcs.SetResult(true);
        });

        public ICommand ShowAnswerCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            // The command parameter is expected to be a RightAnswer; its FullAnswerText is shown
            // in a plain alert.
            await CoreMethods.DisplayAlert("参考答案", ((RightAnswer)obj).FullAnswerText, "确定");
            tcs.SetResult(true);
        });

        Task ShowWeb(string url)
        {
            // Each address opens as a one-item list in a normal web popup.
            return Popups.PushPopupPageModel<PopupWebPageViewModel>(new PopupWebPageData(PopupWebPageType.NormalWeb, false, new[] { url }));
        }

        public ICommand QuestionCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            // The question and video addresses are used as the server gave them, unlike the
            // picture path.
            await ShowWeb(_questionUrl);
            tcs.SetResult(true);
        });

        /// <summary>
        /// The analysis picture lies at the server's answer picture address.
        /// </summary>
        public ICommand ShowPictureCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            // The stored path is appended to the base address as it is, with no separator added.
            await ShowWeb(GlobalData.Current.AnswerImageUrl + _imageUrl);
            tcs.SetResult(true);
        });

        public ICommand ShowVideoCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            await ShowWeb(_videoUrl);
            tcs.SetResult(true);
        });
    }
}
