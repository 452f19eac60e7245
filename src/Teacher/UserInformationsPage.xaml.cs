/*
 * Shows a popup page with a QR code built from its bound view model. When the binding context
 * changes, the page keeps the view model and, on the first change only, builds a barcode view
 * sized for phone or tablet. It fills the view with the view model's QR value if one is set, puts
 * it at the top of the code container, and clears the view model's loading flag.
 */
using FreshMvvm;
using Math.Shared;
using Math.Shared.Control;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using ZXing;
using ZXing.Net.Mobile.Forms;

namespace Math.Teacher
{
    public partial class UserInformationsPage : CustomPopupPage
    {
        UserInformationsPageViewModel _vm;
        private ZXingBarcodeImageView _zxing;
        public UserInformationsPage() : base()
        {
            InitializeComponent();
        }

        protected override async void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The "as" cast gives null for any other type, and SetQrCode then reads _vm, so the
            // context must be this view model.
            _vm = BindingContext as UserInformationsPageViewModel;
            if (_zxing == null)
            {
                SetQrCode();
            }
        }

        void SetQrCode()
        {
            if (_zxing != null)
                return;

            _zxing = new ZXingBarcodeImageView
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BarcodeFormat = BarcodeFormat.QR_CODE,
                Aspect = Aspect.AspectFit,
                BarcodeValue = "null"
            };
            _zxing.BarcodeOptions.Margin = 1;
            // These set the pixel size of the rendered barcode image, separate from the on-screen
            // size requested below.
            _zxing.BarcodeOptions.Width = 600;
            _zxing.BarcodeOptions.Height = 600;

            if (Device.Idiom == TargetIdiom.Tablet)
            {
                _zxing.HeightRequest = 300;
                _zxing.WidthRequest = 300;
            }
            else
            {
                _zxing.HeightRequest = 200;
                _zxing.WidthRequest = 200;
            }
            // The value is read once, when the view is built; later changes to QRCodeValue do not
            // update the code here.
            if (!string.IsNullOrEmpty(_vm.QRCodeValue))
            {
                _zxing.BarcodeValue = _vm.QRCodeValue;
            }


            // Index 0 puts the code ahead of any children the container already holds.
            _codeContainer.Children.Insert(0, _zxing);
            _vm.IsLoading = false;
        }
    }
}
