/*
 * Builds the class detail page in code: a header bound to class info, a two-column swipeable
 * student list, a radial edit menu shown when CanEdit is true, and a back button.
 */
using System;
using FFImageLoading.Forms;
using Math.Shared.Control;
using Math.Shared.Service;
using Syncfusion.ListView.XForms;
using Syncfusion.SfRadialMenu.XForms;
using XFShapeView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Math.Teacher
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailedClassPage : ContentPage
    {
        DetailedClassPage _page;
        Grid _mainCont;
        Grid _menuContainer;
        SfListView listView;
        DataTemplate RightSwipeTemplate;
        SfRadialMenu _menu;
        AnimateImageButton _closeBtn;

        /// <summary>
        /// Each template loader gets its parentValues only after its DataTemplate is created,
        /// because that array holds the template itself.
        /// </summary>
        private void InitializeComponent()
        {
            _page = this;

            var resources = new ResourceDictionary();
            Resources = resources;
            resources.Add("intToVisiblityConverter", new IntToVisiblityConverter());
            resources.Add("phoneNumConverter", new PhoneNumConverter());

            var menuItemContainerStyle = new Style(typeof(ColorChangableButton));
            menuItemContainerStyle.Setters.Add(new Setter { Property = ShapeView.ShapeTypeProperty, Value = ShapeType.Circle });
            menuItemContainerStyle.Setters.Add(new Setter { Property = ShapeView.ColorProperty, Value = Color.FromHex("#45BEF3") });
            menuItemContainerStyle.Setters.Add(new Setter { Property = ColorChangableButton.PressColorProperty, Value = Color.FromHex("#FF9D25") });
            menuItemContainerStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            menuItemContainerStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            menuItemContainerStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 40d });
            menuItemContainerStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 40d });
            resources.Add("menuItemContainerStyle", menuItemContainerStyle);

            var menuItemContentStyle = new Style(typeof(Label));
            menuItemContentStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.White });
            menuItemContentStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 18d });
            menuItemContentStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            menuItemContentStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            menuItemContentStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            resources.Add("menuItemContentStyle", menuItemContentStyle);

            var studentTemplateLoader = new StudentTemplateLoader { root = this };
            var studentTemplate = new DataTemplate(studentTemplateLoader.LoadDataTemplate);
            studentTemplateLoader.parentValues = new object[] { studentTemplate, resources, this };
            resources.Add("_studentTemplate", studentTemplate);

            var addButtonTemplateLoader = new AddButtonTemplateLoader { root = this };
            var addButtonTemplate = new DataTemplate(addButtonTemplateLoader.LoadDataTemplate);
            addButtonTemplateLoader.parentValues = new object[] { addButtonTemplate, resources, this };
            resources.Add("_addButtonTemplate", addButtonTemplate);

            var templateSelector = new AdditableListDataTemplateSelector
            {
                NormalTemplate = studentTemplate,
                AddButtonTemplate = addButtonTemplate
            };
            resources.Add("_templateSelector", templateSelector);

            _mainCont = new Grid
            {
                RowSpacing = 0d,
                Margin = new Thickness(0d, 30d, 0d, 0d)
            };
            _mainCont.SizeChanged += Grid_SizeChanged;
            _mainCont.RowDefinitions.Add(new RowDefinition { Height = new GridLength(4d, GridUnitType.Star) });
            _mainCont.RowDefinitions.Add(new RowDefinition { Height = new GridLength(7.5d, GridUnitType.Star) });

            var headerGrid = new Grid { Margin = new Thickness(0d, 40d, 0d, 0d) };
            headerGrid.Children.Add(new CachedImage
            {
                Aspect = Aspect.Fill,
                Source = "classBack.png"
            });

            _menuContainer = new Grid
            {
                RowSpacing = 2d,
                Margin = new Thickness(0d, 8d, 0d, 0d)
            };
            _menuContainer.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.9d, GridUnitType.Star) });
            _menuContainer.RowDefinitions.Add(new RowDefinition());
            _menuContainer.RowDefinitions.Add(new RowDefinition());
            _menuContainer.RowDefinitions.Add(new RowDefinition());
            _menuContainer.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10d) });
            _menuContainer.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.9d, GridUnitType.Star) });
            _menuContainer.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3.5d, GridUnitType.Star) });
            _menuContainer.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2d, GridUnitType.Star) });
            _menuContainer.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.9d, GridUnitType.Star) });

            Grid CreateInfoRow(int row, string caption, string path, bool trailingAutoColumn)
            {
                var infoRow = new Grid
                {
                    Margin = new OnIdiom<Thickness> { Default = new Thickness(0d), Tablet = new Thickness(80d, 0d, 0d, 0d) }
                };
                Grid.SetRow(infoRow, row);
                Grid.SetColumn(infoRow, 1);
                Grid.SetColumnSpan(infoRow, 2);
                infoRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                infoRow.ColumnDefinitions.Add(new ColumnDefinition());
                if (trailingAutoColumn)
                {
                    infoRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                }

                infoRow.Children.Add(new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                    TextColor = Color.White,
                    Text = caption
                });

                var valueLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                    TextColor = Color.White
                };
                valueLabel.SetBinding(Label.TextProperty, path);
                Grid.SetColumn(valueLabel, 1);
                infoRow.Children.Add(valueLabel);
                return infoRow;
            }

            _menuContainer.Children.Add(CreateInfoRow(1, "学校：", "ClassInfo.SchoolName", false));
            _menuContainer.Children.Add(CreateInfoRow(2, "班级：", "ClassInfo.ClassName", false));
            _menuContainer.Children.Add(CreateInfoRow(3, "课程：", "ClassInfo.CurrentBook", true));

            var rankingButton = new AnimateImageButton
            {
                HeightRequest = 40d,
                WidthRequest = 40d,
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                Source = "ranking.png"
            };
            Grid.SetRow(rankingButton, 2);
            Grid.SetRowSpan(rankingButton, 2);
            Grid.SetColumn(rankingButton, 1);
            Grid.SetColumnSpan(rankingButton, 2);
            rankingButton.SetBinding(AnimateImageButton.CommandProperty, "ToClassInformation");
            _menuContainer.Children.Add(rankingButton);

            headerGrid.Children.Add(_menuContainer);
            _mainCont.Children.Add(headerGrid);

            var listGrid = new Grid { BackgroundColor = Color.FromHex("#CFDCF5") };
            Grid.SetRow(listGrid, 1);

            listView = new SfListView
            {
                Margin = new Thickness(0d, 5d),
                ItemSpacing = new Thickness(5d),
                AllowSwiping = true,
                SwipeThreshold = 30d,
                SwipeOffset = 70d,
                SelectionBackgroundColor = Color.Transparent,
                ItemTemplate = templateSelector,
                ItemSize = new OnIdiom<double> { Default = 85d, Tablet = 105d, Desktop = 120d },
                LayoutManager = new GridLayout { SpanCount = 2 }
            };
            listView.SetBinding(SfListView.SelectedItemProperty, "LastTappedStudent", BindingMode.TwoWay);
            listView.SetBinding(SfListView.ItemsSourceProperty, "StudentList");
            listView.SwipeStarted += SfListView_SwipeStarted;

            var itemTappedBehavior = new EventToCommandBehavior { EventName = "ItemTapped" };
            itemTappedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "ItemTappedCommand");
            listView.Behaviors.Add(itemTappedBehavior);

            var rightSwipeTemplateLoader = new RightSwipeTemplateLoader { root = this };
            RightSwipeTemplate = new DataTemplate(rightSwipeTemplateLoader.LoadDataTemplate);
            rightSwipeTemplateLoader.parentValues = new object[] { RightSwipeTemplate, listView, listGrid, _mainCont, this };
            listView.RightSwipeTemplate = RightSwipeTemplate;

            listGrid.Children.Add(listView);
            _mainCont.Children.Add(listGrid);

            _menu = new SfRadialMenu
            {
                RimRadius = 110d,
                AnimationDuration = 10,
                EnableCenterButtonAnimation = true,
                LayoutType = Syncfusion.SfRadialMenu.XForms.LayoutType.Custom,
                VisibleSegmentsCount = 9,
                EnableRotation = false,
                RimColor = Color.Transparent,
                SelectionColor = Color.Transparent,
                CenterButtonFontSize = 22d,
                CenterButtonBorderColor = Color.FromHex("#FF9D25"),
                CenterButtonBackgroundColor = Color.FromHex("#FF9D25"),
                CenterButtonText = "\uE713",
                CenterButtonBackText = "\uE72B",
                CenterButtonFontFamily = "Segoe MDL2 Assets.ttf",
                CenterButtonBackFontFamily = "Segoe MDL2 Assets.ttf",
                CenterButtonRadius = Device.RuntimePlatform == Device.Android ? 26d
                    : Device.RuntimePlatform == Device.iOS ? 24d
                    : 0d
            };
            Grid.SetRowSpan(_menu, 2);
            _menu.SetBinding(VisualElement.IsVisibleProperty, "CanEdit");

            SfRadialMenuItem CreateMenuItem(int segmentIndex, string styleId, string text)
            {
                var itemButton = new ColorChangableButton
                {
                    Style = menuItemContainerStyle,
                    StyleId = styleId,
                    Content = new Label
                    {
                        Text = text,
                        Style = menuItemContentStyle
                    }
                };
                itemButton.Tapped += MenuItem_Tapped;

                return new SfRadialMenuItem
                {
                    ItemWidth = 40d,
                    ItemHeight = 40d,
                    SegmentIndex = segmentIndex,
                    View = itemButton
                };
            }

            _menu.Items.Add(CreateMenuItem(2, "Delete", "删"));
            _menu.Items.Add(CreateMenuItem(0, "Rename", "名"));
            _menu.Items.Add(CreateMenuItem(8, "Transfer", "转"));
            _menu.Items.Add(CreateMenuItem(1, "Upgrade", "课"));
            _mainCont.Children.Add(_menu);

            _closeBtn = new AnimateImageButton
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 30d,
                WidthRequest = 30d,
                Source = "yellowLeft.png"
            };
            _closeBtn.SetBinding(AnimateImageButton.CommandProperty, "BackCommand");
            _mainCont.Children.Add(_closeBtn);

            Content = _mainCont;
        }
    }
}
