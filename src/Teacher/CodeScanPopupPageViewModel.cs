using System.Windows.Input;
using FreshMvvm;
using Math.Shared.Service;

namespace Math.Teacher
{
    /// <summary>
    /// The popup scanner: the text it reads goes back to the page model that opened it.
    /// </summary>
    public class CodeScanPopupPageViewModel : FreshBasePageModel
    {
        string _tipText = string.Empty;
        public string TipText
        {
            set
            {
                if (string.Equals(_tipText, value, System.StringComparison.Ordinal)) return;
                _tipText = value;
                RaisePropertyChanged();
            }
            get { return _tipText; }
        }

        /// <summary>
        /// initData is the tip shown over the camera.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);
            TipText = initData as string ?? "请对准二维码进行扫描";
        }

        public ICommand BackCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            await (CoreMethods as PopupablePageModelCoreMethods).PopPopupPageModel();
            tcs.SetResult(true);
        });

        public ICommand ScanResultCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            await (CoreMethods as PopupablePageModelCoreMethods).PopPopupPageModel(obj as string);
            tcs.SetResult(true);
        });
    }
}
