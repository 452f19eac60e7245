/*
 * Builds the swipe content shown beside each student card in code rather than XAML. The factory
 * method hands the loader to a DataTemplate, and each time the template is used it lays a delete
 * button and a transfer button into one grid cell. Visibility of both buttons follows the CanEdit
 * flag on root's binding context, so at most one of them is meant to show at a time. Their
 * commands resolve against root's view model, while their parameters come from the student item.
 */
using System;

using Math.Shared.Control;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Math.Teacher
{
	public partial class DetailedClassPage : ContentPage
	{
        /// <summary>
        /// Builds the swipe view of a student card: delete, or transfer where the class can't be
        /// edited.
        /// </summary>
        private sealed partial class RightSwipeTemplateLoader
        {
            /// <summary>
            /// DataTemplate calls LoadDataTemplate each time it creates content, so each swipe item
            /// gets its own grid, buttons and bindings rather than sharing one instance.
            /// </summary>
            private DataTemplate build()
            {
                return new DataTemplate(LoadDataTemplate);
            }

            internal object LoadDataTemplate()
            {
                // Picks a per-platform font family for the icon glyphs; on any other platform it
                // stays null and the labels fall back to the default font.
                var iconFont = Device.RuntimePlatform == Device.Android
                    ? "Segoe MDL2 Assets.ttf#Segoe MDL2 Assets"
                    : Device.RuntimePlatform == Device.iOS ? "Segoe MDL2 Assets" : null;

                // Neither button is given a row or column, so both sit in the same cell and
                // overlap; visibility decides which one is seen.
                var grid = new Grid
                {
                    ColumnSpacing = 0d,
                    Margin = new Thickness(0d, 3d)
                };

                var deleteButton = new AnimateGridButton
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = Color.FromHex("#DC595F")
                };
                deleteButton.SetValue(Grid.RowSpacingProperty, 0d);
                // Binding with root as source makes the path resolve on root's view model rather
                // than on the student item that is this template's binding context.
                deleteButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.CanEdit", source: root));
                deleteButton.SetBinding(AnimateGridButton.CommandProperty, new Binding("BindingContext.DeleteCommand", source: root));
                // The path "." passes the whole student item to DeleteCommand, whereas the
                // transfer button passes only its Id.
                deleteButton.SetBinding(AnimateGridButton.CommandParameterProperty, new Binding("."));
                deleteButton.Tapped += root.Ring_Tapped;

                var deleteLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    Text = "\uE74D",
                    FontSize = 24d,
                    TextColor = Color.White,
                    FontFamily = iconFont
                };
                deleteButton.Children.Add(deleteLabel);
                grid.Children.Add(deleteButton);

                var transferButton = new AnimateGridButton
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = Color.FromHex("#009EDA"),
                    IsVisible = false
                };
                transferButton.SetValue(Grid.RowSpacingProperty, 0d);
                transferButton.SetBinding(AnimateGridButton.CommandProperty, new Binding("BindingContext.StudentTransferCommand", source: root));
                transferButton.SetBinding(AnimateGridButton.CommandParameterProperty, new Binding("Id"));
                transferButton.Tapped += root.Ring_Tapped;

                // Starts hidden and is shown only while CanEdit is false; when the condition stops
                // holding, the trigger's setter is undone and the button hides again.
                var readOnlyTrigger = new DataTrigger(typeof(AnimateGridButton))
                {
                    Binding = new Binding("BindingContext.CanEdit", source: root),
                    Value = "False"
                };
                readOnlyTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                transferButton.Triggers.Add(readOnlyTrigger);

                var transferLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    Text = "\uE748",
                    FontSize = 24d,
                    TextColor = Color.White,
                    FontFamily = iconFont
                };
                transferButton.Children.Add(transferLabel);
                grid.Children.Add(transferButton);

                // The returned grid becomes the content of one swipe view instance.
                return grid;
            }
        }
    }
}
