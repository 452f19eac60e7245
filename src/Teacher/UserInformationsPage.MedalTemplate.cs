/*
 * Builds the view for one medal: a centered, aspect-fit cached image inside a grid with a small
 * margin, whose picture and opacity are bound to the medal item it shows.
 */
using System;
using Math.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Math.Shared.Control;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;
using FFImageLoading.Forms;

namespace Math.Teacher
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserInformationsPage : CustomPopupPage
    {
        /// <summary>
        /// Builds one medal: its picture, faded until it is earned.
        /// </summary>
        private sealed class MedalTemplateLoader
        {
            internal object[] parentValues;

            internal UserInformationsPage root;

            /// <summary>
            /// Creates a new grid and image on each call, so every medal gets its own view.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var medalImage = new CachedImage
                {
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.Center
                };
                medalImage.SetBinding(CachedImage.SourceProperty, "MedalImage");

                var medalGrid = new Grid
                {
                    Margin = new Thickness(5)
                };
                // The opacity is set on the grid, and a parent's opacity applies to its children,
                // so the picture fades with it.
                medalGrid.SetBinding(VisualElement.OpacityProperty, "MedalOpacity");
                medalGrid.Children.Add(medalImage);

                return medalGrid;
            }
        }
    }
}
