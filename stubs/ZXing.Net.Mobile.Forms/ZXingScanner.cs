// Stand-in for ZXing.Net.Mobile.Forms (not served here): the scanner view and page, whose camera is
// the host's user: while the view scans, the host hands it the text it reads (`scan TEXT`), and
// the view raises OnScanResult with it. The decoding itself is ZXing.Net's, which is served.
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using ZXing.Mobile;

namespace ZXing.Mobile
{
    public class CameraResolution
    {
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public class MobileBarcodeScanningOptions
    {
        public List<BarcodeFormat> PossibleFormats { get; set; } = new List<BarcodeFormat>();
        public int InitialDelayBeforeAnalyzingFrames { get; set; }
        public int DelayBetweenContinuousScans { get; set; }

        /// <summary>
        /// Chooses among the camera's resolutions when the camera starts.
        /// </summary>
        public Func<List<CameraResolution>, CameraResolution> CameraResolutionSelector { get; set; }
    }
}

namespace ZXing.Net.Mobile.Forms
{
    public delegate void ScanResultDelegate(Result result);

    public class ZXingScannerView : View
    {
        public static readonly BindableProperty IsScanningProperty = BindableProperty.Create(nameof(IsScanning), typeof(bool), typeof(ZXingScannerView), false,
            propertyChanged: (b, o, n) => ((ZXingScannerView)b).StartCamera((bool)n));

        /// <summary>
        /// The resolutions that the host's camera offers.
        /// </summary>
        static readonly List<CameraResolution> Resolutions = new List<CameraResolution>
        {
            new CameraResolution { Width = 640, Height = 480 },
            new CameraResolution { Width = 1280, Height = 720 },
            new CameraResolution { Width = 1920, Height = 1080 }
        };

        public event ScanResultDelegate OnScanResult;

        public MobileBarcodeScanningOptions Options { get; set; } = new MobileBarcodeScanningOptions();

        public bool IsScanning
        {
            get => (bool)GetValue(IsScanningProperty);
            set => SetValue(IsScanningProperty, value);
        }

        public bool IsAnalyzing { get; set; } = true;

        void StartCamera(bool scanning)
        {
            if (scanning)
                Options.CameraResolutionSelector?.Invoke(Resolutions);
        }

        /// <summary>
        /// What the camera read, while the view scans and analyses; true when it was taken.
        /// </summary>
        public bool RaiseScanResult(Result result)
        {
            if (!IsScanning || !IsAnalyzing) return false;
            OnScanResult?.Invoke(result);
            return true;
        }
    }

    /// <summary>
    /// A page with the scanner view under the overlay; it scans while it is shown.
    /// </summary>
    public class ZXingScannerPage : ContentPage
    {
        readonly ZXingScannerView _view;

        public event ScanResultDelegate OnScanResult;

        public ZXingScannerPage(MobileBarcodeScanningOptions options = null, View customOverlay = null)
        {
            _view = new ZXingScannerView { Options = options ?? new MobileBarcodeScanningOptions() };
            _view.OnScanResult += result => OnScanResult?.Invoke(result);
            var grid = new Grid { Children = { _view } };
            if (customOverlay != null) grid.Children.Add(customOverlay);
            Content = grid;
        }

        public bool IsScanning
        {
            get => _view.IsScanning;
            set => _view.IsScanning = value;
        }

        public bool IsAnalyzing
        {
            get => _view.IsAnalyzing;
            set => _view.IsAnalyzing = value;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            IsScanning = true;
        }

        protected override void OnDisappearing()
        {
            IsScanning = false;
            base.OnDisappearing();
        }
    }
}

namespace ZXing.Net.Mobile.Forms
{
    /// <summary>
    /// An image of a barcode: it keeps the value and the options that a renderer draws it with.
    /// </summary>
    public class ZXingBarcodeImageView : Image
    {
        public BarcodeFormat BarcodeFormat { get; set; } = BarcodeFormat.QR_CODE;

        public string BarcodeValue { get; set; }

        public ZXing.Common.EncodingOptions BarcodeOptions { get; set; } = new ZXing.Common.EncodingOptions();
    }
}
