/*
 * Drives a popup that shows one of several URLs and can ask the user to accept an agreement. Init
 * unboxes a PopupWebPageData, copies its flags and loads the first URL. ContentCommand switches
 * the shown URL by index. AgreeCommand and ClosedCommand set Result, invoke Closing and pop the
 * popup with the data. When the data is an agreement that asks for consent, closing first asks for
 * confirmation in an alert and stays open if the user declines.
 */
using System;
using System.Windows.Input;
using FreshMvvm;
using Math.Shared.Service;
namespace Math.Teacher
{
    /// <summary>
    /// A value type, so the view model keeps its own copy. Result reaches the caller only through
    /// the argument passed to PopPopupPageModel.
    /// </summary>
    public struct PopupWebPageData
    {
        public PopupWebPageType Type { set; get; }
        public bool AskForAgree { set; get; }
        public string[] Urls { set; get; }
        public bool Result { set; get; }

        public PopupWebPageData(PopupWebPageType type,bool askForAgree, string[] urls) 
        {
            Type = type;
            AskForAgree = askForAgree;
            Urls = urls;
            Result = false;
        }
    }

    public class PopupWebPageViewModel:FreshBasePageModel
    {
        PopupWebPageData _initData;

        Action _closing;
        /// <summary>
        /// Both closing commands invoke this before the popup is popped.
        /// </summary>
        public Action Closing
        {
            set
            {
                if (Equals(this._closing, value)) return;
                this._closing = value;
                RaisePropertyChanged();
            }
            get { return this._closing; }
        }

        bool _askForAgree;
        public bool AskForAgree
        {
            set
            {
                if (this._askForAgree == value) return;
                this._askForAgree = value;
                RaisePropertyChanged();
            }
            get { return this._askForAgree; }
        }

        bool _isAgreement;
        public bool IsAgreement
        {
            set
            {
                if (this._isAgreement == value) return;
                this._isAgreement = value;
                RaisePropertyChanged();
            }
            get { return this._isAgreement; }
        }

        int _selectContent;
        public int SelectContent
        {
            set
            {
                if (_selectContent == value) return;
                this._selectContent = value;
                // ContentCommand builds a new command on each read, so raising its change makes
                // bindings fetch a fresh one.
                RaisePropertyChanged("ContentCommand");
                RaisePropertyChanged();
            }
            get { return this._selectContent; }
        }

        public ICommand ClosedCommand => new FreshAwaitCommand(async(a,b) =>
        {
            if (_initData.Type == PopupWebPageType.Agreement && _initData.AskForAgree)
            {
                // The alert returns true only for the exit button. Choosing the other button
                // completes the command and leaves the popup open.
                if (!await CoreMethods.DisplayAlert("提示", "不同意用户协议内容将无法正常使用本应用，确定退出吗？", "退出", "再想想"))
                {
                    b.SetResult(true);
                    return;
                }
            }

            // Closing without agreeing always reports false to the caller.
            _initData.Result = false;
            Closing?.Invoke();
            await(CoreMethods as PopupablePageModelCoreMethods).PopPopupPageModel(_initData);
            b.SetResult(true);
        });

        public ICommand AgreeCommand => new FreshAwaitCommand(async (obj,tcs) =>
        {
            // Marks the copy as accepted before it is handed back through the pop.
            _initData.Result = true;
            Closing?.Invoke();
                
            await (CoreMethods as PopupablePageModelCoreMethods).PopPopupPageModel(_initData);
                tcs.SetResult(true);
        });


        string _url;
        public string Url
        {
            set
            {
                if (String.Equals(this._url, value, StringComparison.Ordinal)) return;
                this._url = value;
                RaisePropertyChanged();
            }
            get { return this._url; }
        }

        public string[] Urls => _initData.Urls;

        /// <summary>
        /// The index arrives as a command parameter and is converted with Convert.ToInt32.
        /// </summary>
        public ICommand ContentCommand => new FreshAwaitCommand((obj,tcs)=> 
        {
            int i = Convert.ToInt32(obj);
            // Switches only when the index is below the URL count and differs from the current
            // one. For example, with two URLs, index 1 selects Urls[1], while index 2 or a repeat
            // of the current index does nothing.
            if (_initData.Urls.Length > i && SelectContent != i)
            {
                SelectContent = i;
                Url = _initData.Urls[i];
            }
            tcs.SetResult(true);
        });

        public override void Init(object initData)
        {
            base.Init(initData);
            // The argument must be a boxed PopupWebPageData, or the unboxing cast throws.
            _initData = (PopupWebPageData)initData;
            AskForAgree = _initData.AskForAgree;
            IsAgreement = (_initData.Type == PopupWebPageType.Agreement);
            // Urls needs at least one entry. SelectContent keeps its default of 0, which matches
            // this first URL.
            Url = _initData.Urls[0];
        }
    }
}
