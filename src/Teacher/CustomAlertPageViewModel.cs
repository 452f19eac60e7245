/*
 * Holds a yes-or-no question that another page model asks, and hands the answer back. Init copies
 * the incoming CustomAlertPageData into _data and copies its text into bound properties.
 * ConfirmCommand and CancelCommand set Result on that copy and pop the popup with it. The opener's
 * ReverseInit then reads Type to know which question was answered, Result for the answer and Tag
 * for its subject. One example is the StudentInfo that DetailedClassPageViewModel attaches when
 * removing a student.
 */
using System.Windows.Input;
using FreshMvvm;
using Math.Shared.Service;
using Xamarin.Forms;

namespace Math.Teacher
{
    /// <summary>
    /// What CustomAlertPage asks and, through PopPopupPageModel, answers: a struct, so the answer
    /// is set on this page model's own copy. Tag is what the question is about.
    /// </summary>
    public struct CustomAlertPageData
    {
        public AlertType Type { set; get; }
        public FormattedString ContentText { set; get; }
        public string ConfirmText { set; get; }
        public object Tag { set; get; }
        public bool Result { set; get; }

        public CustomAlertPageData(AlertType type, FormattedString contentText, string confirmText, object tag = null)
        {
            Type = type;
            ContentText = contentText;
            ConfirmText = confirmText;
            Tag = tag;
            // An answer counts as no until ConfirmCommand sets it to true.
            Result = false;
        }
    }

    public class CustomAlertPageViewModel : FreshBasePageModel
    {
        CustomAlertPageData _data;

        FormattedString _contentText;
        public FormattedString ContentText
        {
            set
            {
                if (Equals(_contentText, value)) return;
                _contentText = value;
                RaisePropertyChanged();
            }
            get { return _contentText; }
        }

        string _confirmText = string.Empty;
        public string ConfirmText
        {
            set
            {
                if (string.Equals(_confirmText, value, System.StringComparison.Ordinal)) return;
                _confirmText = value;
                RaisePropertyChanged();
            }
            get { return _confirmText; }
        }

        bool _isCreatingClass;
        public bool IsCreatingClass
        {
            set
            {
                if (_isCreatingClass == value) return;
                _isCreatingClass = value;
                RaisePropertyChanged();
            }
            get { return _isCreatingClass; }
        }

        /// <summary>
        /// A question with what it is about set apart in colour.
        /// </summary>
        public static FormattedString Highlight(string before, string value, string after)
        {
            // Builds three spans in order, and only the middle one is coloured. For example,
            // Highlight("Remove ", "A", " ?") shows "Remove A ?" with only "A" in #FF4E0E.
            return new FormattedString
            {
                Spans =
                {
                    new Span { Text = before },
                    new Span { Text = value, TextColor = Color.FromHex("#FF4E0E") },
                    new Span { Text = after }
                }
            };
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            // Unboxes the data. Any initData that is not a CustomAlertPageData throws here, and
            // that includes null.
            _data = (CustomAlertPageData)initData;
            ContentText = _data.ContentText;
            ConfirmText = _data.ConfirmText;
            // True only for AlertType.CreateClass. Every other type leaves it false.
            IsCreatingClass = _data.Type == AlertType.CreateClass;
        }

        public ICommand ConfirmCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            _data.Result = true;
            // Type, ContentText and Tag return unchanged, so the opener can tell which question
            // this answers.
            await (CoreMethods as PopupablePageModelCoreMethods).PopPopupPageModel(_data);
            tcs.SetResult(true);
        });

        public ICommand CancelCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            // Answers false explicitly, so the opener's Result checks skip this answer.
            _data.Result = false;
            await (CoreMethods as PopupablePageModelCoreMethods).PopPopupPageModel(_data);
            tcs.SetResult(true);
        });
    }
}
