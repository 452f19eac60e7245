/*
 * Builds the view trees for the page's list item templates in code. StudentTemplateLoader lays out
 * a card with a round photo and three text rows, binding each view by property name to whatever
 * object becomes the card's binding context. AddButtonTemplateLoader builds a rounded tile holding
 * one centered glyph label with no bindings. The phone binding's converter comes from
 * FindResource, which searches the page's resources and then the application's, so `root` should
 * be assigned before LoadDataTemplate runs. Each LoadDataTemplate call returns a new, unshared
 * tree.
 */
namespace Math.Teacher
{
    public partial class DetailedClassPage : global::Xamarin.Forms.ContentPage
    {
        /// <summary>
        /// Creates a student card. Its bindings are only resolved once the list assigns an item as
        /// the card's binding context.
        /// </summary>
        private sealed class StudentTemplateLoader
        {
            /// <summary>
            /// Owning page. FindResource reads its Resources first, and skips that step when this
            /// is null.
            /// </summary>
            internal DetailedClassPage root;

            internal object[] parentValues;

            /// <summary>
            /// Builds the full tree bottom-up and returns the outer Frame. Nothing is cached, so
            /// callers get a fresh card every time.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var card = new global::Xamarin.Forms.Frame();
                card.SetValue(global::Xamarin.Forms.Frame.HasShadowProperty, false);
                card.SetValue(global::Xamarin.Forms.Frame.CornerRadiusProperty, 10f);
                card.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, global::Xamarin.Forms.Color.White);
                // With zero padding the grid runs to the frame's edges, so the photo margin below
                // is the only inset.
                card.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness(0.0));
                var grid = new global::Xamarin.Forms.Grid();
                grid.SetValue(global::Xamarin.Forms.Grid.RowSpacingProperty, 0.0);
                // Star widths of 2* and 3* split the width 2:3. On a 300-unit card that gives a
                // 120-unit photo column and a 180-unit text column.
                var photoColumn = new global::Xamarin.Forms.ColumnDefinition();
                photoColumn.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("2*"));
                grid.ColumnDefinitions.Add(photoColumn);
                var textColumn = new global::Xamarin.Forms.ColumnDefinition();
                textColumn.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("3*"));
                grid.ColumnDefinitions.Add(textColumn);
                // Row stars are 0.5, 3, 3, 3 and 0.5, which total 10. The spacers each take 5% of
                // the height and each text row takes 30%. On a 100-unit card, rows 1 to 3 are 30
                // units tall.
                var topSpacerRow = new global::Xamarin.Forms.RowDefinition();
                topSpacerRow.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("0.5*"));
                grid.RowDefinitions.Add(topSpacerRow);
                var remarkRow = new global::Xamarin.Forms.RowDefinition();
                remarkRow.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("3*"));
                grid.RowDefinitions.Add(remarkRow);
                var phoneRow = new global::Xamarin.Forms.RowDefinition();
                phoneRow.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("3*"));
                grid.RowDefinitions.Add(phoneRow);
                var pointsRow = new global::Xamarin.Forms.RowDefinition();
                pointsRow.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("3*"));
                grid.RowDefinitions.Add(pointsRow);
                var bottomSpacerRow = new global::Xamarin.Forms.RowDefinition();
                bottomSpacerRow.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("0.5*"));
                grid.RowDefinitions.Add(bottomSpacerRow);
                var photo = new global::FFImageLoading.Forms.CachedImage();
                // Spanning all five rows places the photo in column 0 beside every text row,
                // spacers included.
                photo.SetValue(global::Xamarin.Forms.Grid.RowSpanProperty, 5);
                photo.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 0);
                photo.SetBinding(global::FFImageLoading.Forms.CachedImage.SourceProperty, new global::Xamarin.Forms.Binding("HeadImage"));
                // After this margin, the next step adds a CircleTransformation to the image's
                // transformation list. That step casts the property value to a List of
                // ITransformation, so it depends on the property already holding such a list.
                photo.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(5.0));
                ((global::System.Collections.Generic.List<global::FFImageLoading.Work.ITransformation>)photo.GetValue(global::FFImageLoading.Forms.CachedImage.TransformationsProperty)).Add(new global::FFImageLoading.Transformations.CircleTransformation());
                grid.Children.Add(photo);
                // Row 1 shows the bound Remark. Tail truncation keeps a long remark to one line
                // cut at the end.
                var remarkLabel = new global::Xamarin.Forms.Label();
                remarkLabel.SetValue(global::Xamarin.Forms.Label.FontProperty, new global::Xamarin.Forms.FontTypeConverter().ConvertFromInvariantString("Large,Bold"));
                remarkLabel.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
                remarkLabel.SetValue(global::Xamarin.Forms.Grid.RowProperty, 1);
                remarkLabel.SetValue(global::Xamarin.Forms.Label.TextColorProperty, global::Xamarin.Forms.Color.Black);
                remarkLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("Remark"));
                remarkLabel.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
                remarkLabel.SetValue(global::Xamarin.Forms.Label.LineBreakModeProperty, global::Xamarin.Forms.LineBreakMode.TailTruncation);
                grid.Children.Add(remarkLabel);
                var phoneLabel = new global::Xamarin.Forms.Label();
                phoneLabel.SetValue(global::Xamarin.Forms.Label.FontProperty, new global::Xamarin.Forms.FontTypeConverter().ConvertFromInvariantString("Medium"));
                phoneLabel.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
                phoneLabel.SetValue(global::Xamarin.Forms.Grid.RowProperty, 2);
                phoneLabel.SetValue(global::Xamarin.Forms.Label.TextColorProperty, global::Xamarin.Forms.Color.Black);
                // The converter is looked up once per card at load time. If neither resource
                // dictionary has the key, the cast of null yields null and the binding is created
                // with no converter, so the raw Username is shown.
                phoneLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("Username", converter: (global::Xamarin.Forms.IValueConverter)FindResource("phoneNumConverter")));
				phoneLabel.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
				phoneLabel.SetValue(global::Xamarin.Forms.Label.LineBreakModeProperty, global::Xamarin.Forms.LineBreakMode.TailTruncation);
				grid.Children.Add(phoneLabel);
				// Row 3 shows the bound PointsFormat in a fixed custom text color.
				var pointsLabel = new global::Xamarin.Forms.Label();
				pointsLabel.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
				pointsLabel.SetValue(global::Xamarin.Forms.Grid.RowProperty, 3);
				pointsLabel.SetValue(global::Xamarin.Forms.Label.FontProperty, new global::Xamarin.Forms.FontTypeConverter().ConvertFromInvariantString("Large,Bold"));
				pointsLabel.SetValue(global::Xamarin.Forms.Label.TextColorProperty, new global::Xamarin.Forms.Color(0.9607843160629272, 0.6980392336845398, 0.05098039284348488, 1.0));
				pointsLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("PointsFormat"));
				// Thickness(0, 2) sets 0 on the left and right and 2 on the top and bottom.
				pointsLabel.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0.0, 2.0));
				grid.Children.Add(pointsLabel);
				// The grid becomes the frame's single content child, so it has to be fully built
				// before it is attached.
				card.SetValue(global::Xamarin.Forms.ContentView.ContentProperty, grid);
				return card;
            }

            /// <summary>
            /// Page resources win over application resources when both hold the same key. A missing
            /// key returns null rather than throwing.
            /// </summary>
            object FindResource(string key)
            {
                // TryGetValue is used so that a missing key falls through to the next source
                // instead of raising an exception.
                if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out var value))
                    return value;
                // The null-conditional access keeps this safe when no Application instance exists.
                // The same out variable is reused.
                if (global::Xamarin.Forms.Application.Current?.Resources != null && global::Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out value))
                    return value;
                return null;
            }
        }

        /// <summary>
        /// Builds the green add tile that ends the student list.
        /// </summary>
        private sealed class AddButtonTemplateLoader
        {
            internal DetailedClassPage root;

            internal object[] parentValues;

            /// <summary>
            /// Returns a new Frame each call. Unlike the student card, it sets no bindings, so its
            /// look does not depend on the list item.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var tile = new global::Xamarin.Forms.Frame();
                tile.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, new global::Xamarin.Forms.Color(0.4000000059604645, 0.7960784435272217, 0.501960813999176, 1.0));
                tile.SetValue(global::Xamarin.Forms.Frame.HasShadowProperty, false);
                tile.SetValue(global::Xamarin.Forms.Frame.CornerRadiusProperty, 10f);
                var addLabel = new global::Xamarin.Forms.Label();
                addLabel.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
                addLabel.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
                // Centering the label in the frame and centering the text within the label keeps
                // the glyph in the middle of the tile.
                addLabel.SetValue(global::Xamarin.Forms.Label.VerticalTextAlignmentProperty, new global::Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center"));
                addLabel.SetValue(global::Xamarin.Forms.Label.TextColorProperty, global::Xamarin.Forms.Color.White);
                // A single character whose look depends on the font family set below.
                addLabel.SetValue(global::Xamarin.Forms.Label.TextProperty, "\uE109");
                // The string "30" goes through FontSizeConverter, so it is read as a plain numeric
                // size.
                addLabel.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("30"));
                // Only iOS and Android get a value here. iOS takes the family name, while Android
                // takes the font file plus a '#' and the family name.
                addLabel.SetValue(global::Xamarin.Forms.Label.FontFamilyProperty, (string)new global::Xamarin.Forms.OnPlatform<string>
				{
					iOS = "Segoe MDL2 Assets",
					Android = "Segoe MDL2 Assets.ttf#Segoe MDL2 Assets"
                });
				// The frame's padding is left at its default here, unlike the student card, which
				// sets it to zero.
				tile.SetValue(global::Xamarin.Forms.ContentView.ContentProperty, addLabel);
				return tile;
            }
        }

        private sealed partial class RightSwipeTemplateLoader
        {
            /// <summary>
            /// Owning page reference, declared like the other loaders' `root` field.
            /// </summary>
            internal DetailedClassPage root;

            internal object[] parentValues;
        }
    }
}
