namespace Math.Teacher
{
    public partial class DetailedClassPage : global::Xamarin.Forms.ContentPage
    {
        /// <summary>
        /// Builds one student card: photo on the left, remark, phone and points on the right. Each
        /// call returns a fresh view tree, and each text is bound by property name to the item's
        /// fields.
        /// </summary>
        private sealed class kr
        {
            /// <summary>
            /// Used only to look up resources. May be null, in which case lookup falls back to the
            /// application resources.
            /// </summary>
            internal DetailedClassPage root;

            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                var frame_z1 = new global::Xamarin.Forms.Frame();
                frame_z1.SetValue(global::Xamarin.Forms.Frame.HasShadowProperty, false);
                frame_z1.SetValue(global::Xamarin.Forms.Frame.CornerRadiusProperty, 10f);
                frame_z1.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, global::Xamarin.Forms.Color.White);
                // With zero padding, the 0.5* rows and the image margin are the card's only inner
                // spacing.
                frame_z1.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness(0.0));
                var grid_z3 = new global::Xamarin.Forms.Grid();
                grid_z3.SetValue(global::Xamarin.Forms.Grid.RowSpacingProperty, 0.0);
                var colDef_z6 = new global::Xamarin.Forms.ColumnDefinition();
                // The 2*:3* columns give the photo 40% of the card width and the text 60%.
                colDef_z6.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("2*"));
                grid_z3.ColumnDefinitions.Add(colDef_z6);
                var colDef_z7 = new global::Xamarin.Forms.ColumnDefinition();
                colDef_z7.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("3*"));
                grid_z3.ColumnDefinitions.Add(colDef_z7);
                var rowDef_z8 = new global::Xamarin.Forms.RowDefinition();
                // The rows total 0.5+3+3+3+0.5 = 10 stars, so the top and bottom rows each take 5%
                // of the height as spacing and each text row takes 30%.
                rowDef_z8.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("0.5*"));
                grid_z3.RowDefinitions.Add(rowDef_z8);
                var rowDef_z9 = new global::Xamarin.Forms.RowDefinition();
                rowDef_z9.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("3*"));
                grid_z3.RowDefinitions.Add(rowDef_z9);
                var rowDef_z10 = new global::Xamarin.Forms.RowDefinition();
                rowDef_z10.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("3*"));
                grid_z3.RowDefinitions.Add(rowDef_z10);
                var rowDef_z11 = new global::Xamarin.Forms.RowDefinition();
                rowDef_z11.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("3*"));
                grid_z3.RowDefinitions.Add(rowDef_z11);
                var rowDef_z12 = new global::Xamarin.Forms.RowDefinition();
                rowDef_z12.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("0.5*"));
                grid_z3.RowDefinitions.Add(rowDef_z12);
                var cachedImage_z13 = new global::FFImageLoading.Forms.CachedImage();
                // Spanning all five rows keeps the photo at full card height, while the labels use
                // only rows 1 to 3.
                cachedImage_z13.SetValue(global::Xamarin.Forms.Grid.RowSpanProperty, 5);
                cachedImage_z13.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 0);
                cachedImage_z13.SetBinding(global::FFImageLoading.Forms.CachedImage.SourceProperty, new global::Xamarin.Forms.Binding("HeadImage"));
                // The circle crop is added to the list that the Transformations property already
                // holds, so the photo renders round.
                cachedImage_z13.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(5.0));
                ((global::System.Collections.Generic.List<global::FFImageLoading.Work.ITransformation>)cachedImage_z13.GetValue(global::FFImageLoading.Forms.CachedImage.TransformationsProperty)).Add(new global::FFImageLoading.Transformations.CircleTransformation());
                grid_z3.Children.Add(cachedImage_z13);
                var label_z14 = new global::Xamarin.Forms.Label();
                label_z14.SetValue(global::Xamarin.Forms.Label.FontProperty, new global::Xamarin.Forms.FontTypeConverter().ConvertFromInvariantString("Large,Bold"));
                label_z14.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
                label_z14.SetValue(global::Xamarin.Forms.Grid.RowProperty, 1);
                label_z14.SetValue(global::Xamarin.Forms.Label.TextColorProperty, global::Xamarin.Forms.Color.Black);
                label_z14.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("Remark"));
                label_z14.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
                label_z14.SetValue(global::Xamarin.Forms.Label.LineBreakModeProperty, global::Xamarin.Forms.LineBreakMode.TailTruncation);
                grid_z3.Children.Add(label_z14);
                var label_z15 = new global::Xamarin.Forms.Label();
                label_z15.SetValue(global::Xamarin.Forms.Label.FontProperty, new global::Xamarin.Forms.FontTypeConverter().ConvertFromInvariantString("Medium"));
                label_z15.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
                label_z15.SetValue(global::Xamarin.Forms.Grid.RowProperty, 2);
                label_z15.SetValue(global::Xamarin.Forms.Label.TextColorProperty, global::Xamarin.Forms.Color.Black);
                // The Username is shown through the phone-number converter. If the key is in
                // neither resource dictionary, the converter is null and the raw value is shown.
                label_z15.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("Username", converter: (global::Xamarin.Forms.IValueConverter)FindResource("phoneNumConverter")));
				label_z15.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
				label_z15.SetValue(global::Xamarin.Forms.Label.LineBreakModeProperty, global::Xamarin.Forms.LineBreakMode.TailTruncation);
				grid_z3.Children.Add(label_z15);
				var label_z16 = new global::Xamarin.Forms.Label();
				label_z16.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
				label_z16.SetValue(global::Xamarin.Forms.Grid.RowProperty, 3);
				label_z16.SetValue(global::Xamarin.Forms.Label.FontProperty, new global::Xamarin.Forms.FontTypeConverter().ConvertFromInvariantString("Large,Bold"));
				label_z16.SetValue(global::Xamarin.Forms.Label.TextColorProperty, new global::Xamarin.Forms.Color(0.9607843160629272, 0.6980392336845398, 0.05098039284348488, 1.0));
				label_z16.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("PointsFormat"));
				// Adds 2 units of space above and below and none at the sides.
				label_z16.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0.0, 2.0));
				grid_z3.Children.Add(label_z16);
				frame_z1.SetValue(global::Xamarin.Forms.ContentView.ContentProperty, grid_z3);
				return frame_z1;
            }

            /// <summary>
            /// Page resources are searched before application resources, so a page entry overrides
            /// an application one with the same key. Returns null when neither has the key.
            /// </summary>
            object FindResource(string key)
            {
                if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out var value))
                    return value;
                if (global::Xamarin.Forms.Application.Current?.Resources != null && global::Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out value))
                    return value;
                return null;
            }
        }

        /// <summary>
        /// Builds the green add tile that ends the student list.
        /// </summary>
        private sealed class ks
        {
            internal DetailedClassPage root;

            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                var frame_z1 = new global::Xamarin.Forms.Frame();
                frame_z1.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, new global::Xamarin.Forms.Color(0.4000000059604645, 0.7960784435272217, 0.501960813999176, 1.0));
                frame_z1.SetValue(global::Xamarin.Forms.Frame.HasShadowProperty, false);
                // Matches the card's corner radius of 10, so the action lines up with the card's
                // shape.
                frame_z1.SetValue(global::Xamarin.Forms.Frame.CornerRadiusProperty, 10f);
                var label_z1 = new global::Xamarin.Forms.Label();
                label_z1.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
                label_z1.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
                label_z1.SetValue(global::Xamarin.Forms.Label.VerticalTextAlignmentProperty, new global::Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center"));
                label_z1.SetValue(global::Xamarin.Forms.Label.TextColorProperty, global::Xamarin.Forms.Color.White);
                // This code point is in the Unicode private use area, so it only draws as an icon
                // with the font family set below.
                label_z1.SetValue(global::Xamarin.Forms.Label.TextProperty, "\uE109");
                label_z1.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("30"));
                // On Android the font is found by its file name plus the "#family" suffix, and on
                // iOS by its family name.
                label_z1.SetValue(global::Xamarin.Forms.Label.FontFamilyProperty, (string)new global::Xamarin.Forms.OnPlatform<string>
				{
					iOS = "Segoe MDL2 Assets",
					Android = "Segoe MDL2 Assets.ttf#Segoe MDL2 Assets"
                });
				frame_z1.SetValue(global::Xamarin.Forms.ContentView.ContentProperty, label_z1);
				return frame_z1;
            }
        }

        private sealed partial class kt
        {
            internal DetailedClassPage root;

            internal object[] parentValues;
        }
    }
}
