/*
 * Builds the popup's layout in code: four white frames share one grid cell, and each is visible
 * only when the bound FramePageVisible matches its page index through the enum converter. Buttons
 * bind to commands on the binding context, and a loading indicator spans the whole grid.
 */
using System;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Math.Shared.Control;
using Math.Shared.Service;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using XFShapeView;
using SelectionMode = Syncfusion.ListView.XForms.SelectionMode;

namespace Math.Teacher
{
    [Xamarin.Forms.Xaml.XamlFilePath("Views\\UserInformationsPage.xaml")]
    public partial class UserInformationsPage : CustomPopupPage
    {
        private CachedImage TiltleImage;
        private Image LeftImage;
        private Image MidImage;
        private Image RightImage;
        private Grid _codeContainer;
        private CustomEntry NameEntry;
        private Grid _passwordGrid;
        private CustomEntry _oldPassword;
        private CustomEntry _password;
        private CustomEntry _confirmPassword;

        /// <summary>
        /// Resolves a named size to the platform's point size as measured for Label.
        /// </summary>
        private static double NamedFontSize(NamedSize size)
        {
            return Device.GetNamedSize(size, typeof(Label));
        }

        private void InitializeComponent()
        {
            var enumVisibleConverter = new EnumVisibleConverter();
            Resources = new ResourceDictionary
            {
                { "enumVisibleConverter", enumVisibleConverter }
            };
            SetValue(BackgroundImageProperty, "back0.png");

            var captionColor = Color.FromHex("#2B5583");
            var valueColor = Color.FromHex("#4984C4");
            var roleColor = Color.FromHex("#69AD19");
            var separatorColor = Color.FromHex("#EDEDED");
            var confirmColor = Color.FromHex("#4C6ED4");
            var placeholderColor = Color.FromHex("#D1DCD8");

            var rootGrid = new Grid();
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5.5, GridUnitType.Star) });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.5, GridUnitType.Star) });
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition());
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });

            // Title
            TiltleImage = new CachedImage
            {
                HorizontalOptions = LayoutOptions.Center,
                Source = "winTitle.png",
                WidthRequest = 190,
                HeightRequest = 50
            };
            Grid.SetRow(TiltleImage, 1);
            Grid.SetColumnSpan(TiltleImage, 3);
            rootGrid.Children.Add(TiltleImage);

            var titleLabel = new Label
            {
                FontSize = 28,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            titleLabel.SetBinding(Label.TextProperty, "PageNameString");
            Grid.SetRow(titleLabel, 1);
            Grid.SetColumnSpan(titleLabel, 3);
            rootGrid.Children.Add(titleLabel);

            var closeButton = new ColorChangableButton
            {
                ScaleFactor = 0.8,
                ShapeType = ShapeType.Circle,
                Color = Color.FromHex("#FFD23C"),
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = 40,
                WidthRequest = 40,
                Content = new Label
                {
                    Text = "X",
                    TextColor = Color.White,
                    FontSize = 24,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                }
            };
            closeButton.SetBinding(ColorChangableButton.CommandProperty, "ClosedCommand");
            Grid.SetRow(closeButton, 1);
            Grid.SetColumn(closeButton, 1);
            rootGrid.Children.Add(closeButton);

            // Page 0: user information
            var infoFrame = new Frame
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(10)
            };
            Grid.SetRow(infoFrame, 2);
            Grid.SetColumn(infoFrame, 1);
            infoFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("FramePageVisible", converter: enumVisibleConverter, converterParameter: (int)FramePageIndex.UserInformation));

            var infoGrid = new Grid();
            infoGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1.8, GridUnitType.Star) });
            infoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            infoGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
            infoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            infoGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.6, GridUnitType.Star) });

            var headerGrid = new Grid();
            Grid.SetRow(headerGrid, 0);
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2.5, GridUnitType.Star) });

            var avatarGrid = new Grid
            {
                Margin = new Thickness(5, 10, 0, 10)
            };
            Grid.SetColumn(avatarGrid, 0);
            avatarGrid.RowDefinitions.Add(new RowDefinition());
            avatarGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });

            var avatarButton = new AnimateImageButton
            {
                Aspect = Aspect.AspectFit,
                Margin = new Thickness(5)
            };
            Grid.SetRow(avatarButton, 0);
            avatarButton.SetBinding(CachedImage.SourceProperty, "Teacher.HeadImage");
            avatarButton.SetBinding(AnimateImageButton.CommandProperty, "SetHeaderCommand");
            avatarButton.Transformations.Add(new CircleTransformation());
            avatarGrid.Children.Add(avatarButton);

            var headImageGrid = new Grid();
            Grid.SetRow(headImageGrid, 1);
            var headImageTap = new TapGestureRecognizer();
            headImageTap.SetBinding(TapGestureRecognizer.CommandProperty, "LeftImageCommand");
            headImageGrid.GestureRecognizers.Add(headImageTap);
            headImageGrid.ColumnDefinitions.Add(new ColumnDefinition());
            headImageGrid.ColumnDefinitions.Add(new ColumnDefinition());
            headImageGrid.ColumnDefinitions.Add(new ColumnDefinition());

            LeftImage = new Image { Source = "iconHZ95_1.png" };
            Grid.SetColumn(LeftImage, 0);
            headImageGrid.Children.Add(LeftImage);

            MidImage = new Image { Source = "iconHZ95_2.png" };
            Grid.SetColumn(MidImage, 1);
            headImageGrid.Children.Add(MidImage);

            RightImage = new Image { Source = "iconHZ95_3.png" };
            Grid.SetColumn(RightImage, 2);
            headImageGrid.Children.Add(RightImage);

            avatarGrid.Children.Add(headImageGrid);
            headerGrid.Children.Add(avatarGrid);

            var detailGrid = new Grid
            {
                Margin = new Thickness(0, 0, 5, 0)
            };
            Grid.SetColumn(detailGrid, 1);
            detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            detailGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10) });
            detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            detailGrid.ColumnDefinitions.Add(new ColumnDefinition());
            detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var spacerCaption = new Label
            {
                Text = " ",
                TextColor = captionColor,
                HorizontalOptions = LayoutOptions.End,
                FontSize = NamedFontSize(NamedSize.Medium)
            };
            Grid.SetRow(spacerCaption, 0);
            Grid.SetColumn(spacerCaption, 0);
            detailGrid.Children.Add(spacerCaption);

            var nameCaption = new Label
            {
                Text = "昵称:",
                TextColor = captionColor,
                HorizontalOptions = LayoutOptions.End,
                FontSize = NamedFontSize(NamedSize.Large)
            };
            Grid.SetRow(nameCaption, 1);
            Grid.SetColumn(nameCaption, 0);
            detailGrid.Children.Add(nameCaption);

            var schoolCaption = new Label
            {
                Text = "学校:",
                TextColor = captionColor,
                HorizontalOptions = LayoutOptions.End,
                FontSize = NamedFontSize(NamedSize.Medium)
            };
            Grid.SetRow(schoolCaption, 3);
            Grid.SetColumn(schoolCaption, 0);
            detailGrid.Children.Add(schoolCaption);

            var roleCaption = new Label
            {
                Text = "职位:",
                TextColor = captionColor,
                HorizontalOptions = LayoutOptions.End,
                FontSize = NamedFontSize(NamedSize.Medium)
            };
            Grid.SetRow(roleCaption, 4);
            Grid.SetColumn(roleCaption, 0);
            detailGrid.Children.Add(roleCaption);

            var nameValue = new Label
            {
                TextColor = valueColor,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = NamedFontSize(NamedSize.Large)
            };
            nameValue.SetBinding(Label.TextProperty, "Teacher.Name");
            Grid.SetRow(nameValue, 1);
            Grid.SetColumn(nameValue, 1);
            detailGrid.Children.Add(nameValue);

            var schoolValue = new Label
            {
                TextColor = valueColor,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = NamedFontSize(NamedSize.Medium),
                LineBreakMode = LineBreakMode.TailTruncation
            };
            schoolValue.SetBinding(Label.TextProperty, "Teacher.SchoolName");
            Grid.SetRow(schoolValue, 3);
            Grid.SetColumn(schoolValue, 1);
            Grid.SetColumnSpan(schoolValue, 2);
            detailGrid.Children.Add(schoolValue);

            var roleValue = new Label
            {
                TextColor = roleColor,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = NamedFontSize(NamedSize.Medium)
            };
            roleValue.SetBinding(Label.TextProperty, "Teacher.Role");
            Grid.SetRow(roleValue, 4);
            Grid.SetColumn(roleValue, 1);
            Grid.SetColumnSpan(roleValue, 2);
            detailGrid.Children.Add(roleValue);

            string iconFontFamily = null;
            if (Device.RuntimePlatform == Device.iOS)
            {
                iconFontFamily = "Segoe MDL2 Assets";
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                iconFontFamily = "Segoe MDL2 Assets.ttf#Segoe MDL2 Assets";
            }

            var changeNameButton = new ColorChangableButton
            {
                HorizontalOptions = LayoutOptions.End,
                ShapeType = ShapeType.Circle,
                Color = Color.FromHex("#FF9D25"),
                HeightRequest = 27,
                WidthRequest = 27,
                ScaleFactor = 0.8,
                Content = new Label
                {
                    TextColor = Color.White,
                    Text = "\uE932",
                    FontSize = 18,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontFamily = iconFontFamily
                }
            };
            changeNameButton.SetBinding(ColorChangableButton.CommandProperty, "ChangeNameCommand");
            Grid.SetRow(changeNameButton, 1);
            Grid.SetColumn(changeNameButton, 2);
            detailGrid.Children.Add(changeNameButton);

            headerGrid.Children.Add(detailGrid);
            infoGrid.Children.Add(headerGrid);

            var upperSeparator = new BoxView
            {
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.Fill,
                Color = separatorColor,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(upperSeparator, 1);
            infoGrid.Children.Add(upperSeparator);

            _codeContainer = new Grid();
            Grid.SetRow(_codeContainer, 2);
            _codeContainer.RowDefinitions.Add(new RowDefinition());
            _codeContainer.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var codeCaption = new Label
            {
                Text = "我的二维码",
                TextColor = captionColor,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = NamedFontSize(NamedSize.Medium)
            };
            Grid.SetRow(codeCaption, 1);
            _codeContainer.Children.Add(codeCaption);
            infoGrid.Children.Add(_codeContainer);

            var lowerSeparator = new BoxView
            {
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.Fill,
                Color = separatorColor,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(lowerSeparator, 3);
            infoGrid.Children.Add(lowerSeparator);

            var accountButtonsGrid = new Grid();
            Grid.SetRow(accountButtonsGrid, 4);
            accountButtonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            accountButtonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var securityButton = new ColorChangableButton
            {
                ShapeType = ShapeType.Box,
                Color = confirmColor,
                ScaleFactor = 0.8,
                AutoCornerRadius = true,
                Margin = new Thickness(10, 5),
                VerticalOptions = LayoutOptions.Center,
                Content = new Label
                {
                    Text = "账号安全",
                    TextColor = Color.White,
                    FontSize = NamedFontSize(NamedSize.Medium),
                    Margin = new Thickness(18, 6),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                }
            };
            securityButton.SetBinding(ColorChangableButton.CommandProperty, "ModifyPasswordCommand");
            accountButtonsGrid.Children.Add(securityButton);

            var logoffButton = new ColorChangableButton
            {
                ShapeType = ShapeType.Box,
                Color = Color.FromHex("#FF6262"),
                ScaleFactor = 0.8,
                AutoCornerRadius = true,
                Margin = new Thickness(10, 5),
                VerticalOptions = LayoutOptions.Center,
                Content = new Label
                {
                    Text = "退出登录",
                    TextColor = Color.White,
                    FontSize = NamedFontSize(NamedSize.Medium),
                    Margin = new Thickness(18, 6),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                }
            };
            Grid.SetColumn(logoffButton, 1);
            logoffButton.SetBinding(ColorChangableButton.CommandProperty, "LogoffButtonCommand");
            accountButtonsGrid.Children.Add(logoffButton);

            infoGrid.Children.Add(accountButtonsGrid);
            infoFrame.Content = infoGrid;
            rootGrid.Children.Add(infoFrame);

            // Page 1: change nickname
            var nameFrame = new Frame
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(5)
            };
            Grid.SetRow(nameFrame, 2);
            Grid.SetColumn(nameFrame, 1);
            nameFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("FramePageVisible", converter: enumVisibleConverter, converterParameter: (int)FramePageIndex.ChangeName));

            var nameScrollView = new ScrollView();
            var nameOuterGrid = new Grid
            {
                Margin = new Thickness(10)
            };
            nameOuterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            nameOuterGrid.ColumnDefinitions.Add(new ColumnDefinition());

            var nameBackButton = new AnimateImageButton
            {
                HorizontalOptions = LayoutOptions.Start,
                HeightRequest = 30,
                Source = "yellowLeft.png",
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            nameBackButton.SetBinding(AnimateImageButton.CommandProperty, "ChangeUserInfoCommand");
            nameOuterGrid.Children.Add(nameBackButton);

            var nameInputGrid = new Grid
            {
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(nameInputGrid, 1);
            nameInputGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            nameInputGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            nameInputGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(70) });

            var nameHint = new Label
            {
                Text = "请输入昵称",
                TextColor = captionColor,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = NamedFontSize(NamedSize.Large)
            };
            nameInputGrid.Children.Add(nameHint);

            NameEntry = new CustomEntry
            {
                BackgroundColor = Color.White,
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.Fill,
                Margin = new Thickness(10)
            };
            NameEntry.SetBinding(Entry.TextProperty, "OtherName");
            Grid.SetRow(NameEntry, 1);
            nameInputGrid.Children.Add(NameEntry);

            var confirmNameButton = new ColorChangableButton
            {
                ShapeType = ShapeType.Box,
                Color = confirmColor,
                ScaleFactor = 0.8,
                AutoCornerRadius = true,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(10, 5),
                Content = new Label
                {
                    Text = "确 认",
                    TextColor = Color.White,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = NamedFontSize(NamedSize.Medium),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(30, 10)
                }
            };
            Grid.SetRow(confirmNameButton, 2);
            confirmNameButton.SetBinding(ColorChangableButton.CommandProperty, "ConfirmCommand");
            nameInputGrid.Children.Add(confirmNameButton);

            nameOuterGrid.Children.Add(nameInputGrid);
            nameScrollView.Content = nameOuterGrid;
            nameFrame.Content = nameScrollView;
            rootGrid.Children.Add(nameFrame);

            // Page 2: medals
            var medalFrame = new Frame
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(5)
            };
            Grid.SetRow(medalFrame, 2);
            Grid.SetColumn(medalFrame, 1);
            medalFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("FramePageVisible", converter: enumVisibleConverter, converterParameter: (int)FramePageIndex.Medal));

            var medalGrid = new Grid
            {
                Margin = new Thickness(10)
            };
            medalGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            medalGrid.ColumnDefinitions.Add(new ColumnDefinition());

            var medalBackButton = new AnimateImageButton
            {
                HorizontalOptions = LayoutOptions.Start,
                HeightRequest = 30,
                Source = "yellowLeft.png",
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            medalBackButton.SetBinding(AnimateImageButton.CommandProperty, "ChangeUserInfoCommand");
            medalGrid.Children.Add(medalBackButton);

            var isLargeIdiom = Device.Idiom == TargetIdiom.Tablet || Device.Idiom == TargetIdiom.Desktop;
            var medalListView = new SfListView
            {
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                Margin = new Thickness(0, -5),
                SelectionMode = SelectionMode.Multiple,
                ItemSize = isLargeIdiom ? 120d : 80d,
                LayoutManager = new GridLayout { SpanCount = 3 }
            };
            Grid.SetColumn(medalListView, 1);
            medalListView.SetBinding(SfListView.ItemsSourceProperty, "MedalItems");

            var medalTemplate = new DataTemplate();
            var medalTemplateLoader = new MedalTemplateLoader
            {
                parentValues = new object[] { medalTemplate, medalListView, medalGrid, medalFrame, rootGrid, this },
                root = this
            };
            ((IDataTemplate)medalTemplate).LoadTemplate = medalTemplateLoader.LoadDataTemplate;
            medalListView.ItemTemplate = medalTemplate;
            medalGrid.Children.Add(medalListView);

            medalFrame.Content = medalGrid;
            rootGrid.Children.Add(medalFrame);

            // Page 3: password
            var passwordFrame = new Frame
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(5)
            };
            Grid.SetRow(passwordFrame, 2);
            Grid.SetColumn(passwordFrame, 1);
            passwordFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("FramePageVisible", converter: enumVisibleConverter, converterParameter: (int)FramePageIndex.ChangePassword));

            var passwordOuterGrid = new Grid
            {
                Margin = new Thickness(10)
            };
            passwordOuterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            passwordOuterGrid.ColumnDefinitions.Add(new ColumnDefinition());

            var passwordBackButton = new AnimateImageButton
            {
                HorizontalOptions = LayoutOptions.Start,
                HeightRequest = 30,
                Source = "yellowLeft.png",
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            passwordBackButton.SetBinding(AnimateImageButton.CommandProperty, "ChangeUserInfoCommand");
            passwordOuterGrid.Children.Add(passwordBackButton);

            _passwordGrid = new Grid
            {
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(_passwordGrid, 1);
            _passwordGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            _passwordGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            _passwordGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            _passwordGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            _passwordGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });
            _passwordGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            _passwordGrid.RowDefinitions.Add(new RowDefinition());

            _oldPassword = new CustomEntry
            {
                Placeholder = "输入您的旧密码",
                PlaceholderColor = placeholderColor,
                BackgroundColor = Color.Transparent,
                HeightRequest = 45,
                Margin = new Thickness(5, 5, 5, 2.5),
                HorizontalOptions = LayoutOptions.Fill,
                IsPassword = true
            };
            _oldPassword.SetBinding(Entry.TextProperty, new Binding("OldPassword", BindingMode.TwoWay));
            Grid.SetRow(_oldPassword, 0);
            _passwordGrid.Children.Add(_oldPassword);

            _password = new CustomEntry
            {
                Placeholder = "输入您的新密码",
                PlaceholderColor = placeholderColor,
                BackgroundColor = Color.Transparent,
                HeightRequest = 45,
                Margin = new Thickness(5, 2.5),
                HorizontalOptions = LayoutOptions.Fill,
                IsPassword = true
            };
            _password.SetBinding(Entry.TextProperty, new Binding("NewPassword", BindingMode.TwoWay));
            Grid.SetRow(_password, 1);
            _passwordGrid.Children.Add(_password);

            _confirmPassword = new CustomEntry
            {
                Placeholder = "确认您的新密码",
                PlaceholderColor = placeholderColor,
                HorizontalOptions = LayoutOptions.Fill,
                HeightRequest = 45,
                Margin = new Thickness(5, 2.5, 5, 5),
                BackgroundColor = Color.Transparent,
                IsPassword = true
            };
            _confirmPassword.SetBinding(Entry.TextProperty, new Binding("ConfirmNewPassword", BindingMode.TwoWay));
            Grid.SetRow(_confirmPassword, 2);
            _passwordGrid.Children.Add(_confirmPassword);

            var changePasswordButton = new ColorChangableButton
            {
                ShapeType = ShapeType.Box,
                Color = confirmColor,
                ScaleFactor = 0.8,
                AutoCornerRadius = true,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(10, 2.5),
                Content = new Label
                {
                    Text = "确 认",
                    TextColor = Color.White,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Font = Font.SystemFontOfSize(NamedSize.Medium),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(30, 10)
                }
            };
            changePasswordButton.SetBinding(ColorChangableButton.CommandProperty, "ChangePasswordCommand");
            Grid.SetRow(changePasswordButton, 3);
            _passwordGrid.Children.Add(changePasswordButton);

            var deleteAccountLabel = new Label
            {
                Text = "账号注销",
                TextDecorations = TextDecorations.Underline,
                TextColor = Color.Red,
                HorizontalTextAlignment = TextAlignment.Center,
                Font = Font.SystemFontOfSize(16),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(deleteAccountLabel, 5);
            var deleteAccountTap = new TapGestureRecognizer();
            deleteAccountTap.SetBinding(TapGestureRecognizer.CommandProperty, "DeleteAccountCommand");
            deleteAccountLabel.GestureRecognizers.Add(deleteAccountTap);
            _passwordGrid.Children.Add(deleteAccountLabel);

            passwordOuterGrid.Children.Add(_passwordGrid);
            passwordFrame.Content = passwordOuterGrid;
            rootGrid.Children.Add(passwordFrame);

            // Loading indicator
            var loadingIndicator = new ActivityIndicator
            {
                Color = Color.FromHex("#4C6DD4"),
                HeightRequest = 50,
                WidthRequest = 50,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRowSpan(loadingIndicator, 4);
            Grid.SetColumnSpan(loadingIndicator, 3);
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");
            loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            rootGrid.Children.Add(loadingIndicator);

            Content = rootGrid;
        }
    }
}
