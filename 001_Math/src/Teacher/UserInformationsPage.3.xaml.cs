using System;
using Math.Shared;
using StudentMedalDto.Entity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Math.Shared.Control;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;
using TordeZo.Services;
using FFImageLoading.Forms;

namespace Math.Teacher
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserInformationsPage : CustomPopupPage
    {
        private static DataTemplate CreateMedalTemplate()
        {
            return new DataTemplate(() =>
            {
                var medalImage = new CachedImage
                {
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.Center
                };
                // Resolved by name on each item; a renamed MedalImage leaves the image blank.
                medalImage.SetBinding(CachedImage.SourceProperty, "MedalImage");

                var medalGrid = new Grid
                {
                    Margin = new Thickness(5)
                };
                // Fading applies to the whole cell; this string path must match the item's
                // MedalOpacity property, or every medal shows at full opacity.
                medalGrid.SetBinding(VisualElement.OpacityProperty, "MedalOpacity");
                medalGrid.Children.Add(medalImage);

                return medalGrid;
            });
        }
    }
}
