/*
 * Builds a vertical, one-item-at-a-time carousel in code and places it in _listContainer. The
 * carousel is bound to the page's binding context: ClassList supplies the items, Pos tracks the
 * current position in both directions, and NoClass hides the carousel. When the binding context
 * changes, the page keeps a typed reference to it so UpdateClass can ask that view model to reload
 * the list. Font-size properties are filled from ClassItemView.FontSizes whenever a class grid
 * resizes, and the item template can bind to them.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Math.Shared;
using Math.Shared.Service;

namespace Math.Teacher
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ToClassPage : BaseContentPage
    {
        ToClassPageViewModel _vm;
        CarouselView _carousel;
        #region 页面字体大小
        /// <summary>
        /// Stays 0 until the first ClassGrid_SizeChanged call.
        /// </summary>
        double _classNameFontSize = 0;
        public double ClassNameFontSize
        {
            get { return _classNameFontSize; }
            set
            {
                // Returning early on an equal value keeps repeated size events from raising
                // redundant PropertyChanged notifications.
                if (_classNameFontSize == value) return;
                _classNameFontSize = value;
                OnPropertyChanged();
            }
        }

        double _classPointsFontSize = 0;
        public double ClassPointsFontSize
        {
            get { return _classPointsFontSize; }
            set
            {
                if (_classPointsFontSize == value) return;
                _classPointsFontSize = value;
                OnPropertyChanged();
            }
        }

        double _classSchoolFontSize = 0;
        public double ClassSchoolFontSize
        {
            get { return _classSchoolFontSize; }
            set
            {
                if (_classSchoolFontSize == value) return;
                _classSchoolFontSize = value;
                OnPropertyChanged();
            }
        }
        #endregion

        public ToClassPage()
        {
            InitializeComponent();

            // The top margin is at least 15, or the safe-area inset if that is larger: an inset of
            // 44 gives 44, and an inset of 0 gives 15.
            _title.Margin = new Thickness(0, System.Math.Max(MathApp.SafeTopMargin, 15),0 ,15);

            Resources.TryGetValue("ClassItemTemplate", out var obj);
            // If ClassItemTemplate is missing or not a DataTemplate, dataTemplate is null.
            var dataTemplate = obj as DataTemplate;

            if (_carousel == null)
            {
                _carousel = new CarouselView
                {
                    ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical)
                    {
                        SnapPointsAlignment = SnapPointsAlignment.Center,
                        SnapPointsType = SnapPointsType.MandatorySingle
                    },
                    ItemTemplate = dataTemplate,
                    IsScrollAnimated = true,
                    IsSwipeEnabled = true,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                    EmptyView = new Grid { BackgroundColor = Color.Transparent }
                };
                // NoClass is resolved against the carousel's inherited binding context, so a true
                // value there sets IsVisible to false.
                _carousel.Triggers.Add(new DataTrigger(typeof(CarouselView)) 
                { 
                    Binding = new Binding("NoClass", BindingMode.OneWay), Value = true,
                    Setters = 
                    { 
                        new Setter 
                        {
                            Property = CarouselView.IsVisibleProperty,
                            Value = false }
                    }
                });
                //bingding
                _carousel.SetBinding(ItemsView.ItemsSourceProperty, new Binding("ClassList", BindingMode.OneWay));
                // TwoWay means a swipe writes the new index back to Pos, and setting Pos in the
                // view model scrolls the carousel.
                _carousel.SetBinding(CarouselView.PositionProperty, new Binding("Pos", BindingMode.TwoWay));
            }

            _listContainer.Content = _carousel;

            // Runs each time the page is constructed, through the platform-specific file helper.
            DependencyService.Get<Shared.Interface.IFileHelper>().RequestStoragePermission();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // If the new context is not a ToClassPageViewModel, _vm becomes null and UpdateClass
            // does nothing.
            _vm = BindingContext as ToClassPageViewModel;
        }

        private void Grid_SizeChanged(object sender, EventArgs e)
        {
            
        }

        private void ClassGrid_SizeChanged(object sender, EventArgs e)
        {
            // Item1 becomes the class-name size and Item2 the school size.
            var sizes = ClassItemView.FontSizes((Grid)sender);
            ClassNameFontSize = sizes.Item1;
            ClassSchoolFontSize = sizes.Item2;
        }

        public void UpdateClass(int selId = 0)
        {
            // selId is passed through unchanged and defaults to 0.
            _vm?.LoadClassList(selId);
        }
    }
}
