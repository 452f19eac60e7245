/*
 * Renders text as a math image. Setting Content converts the text to LaTeX, gives it to this
 * view's own painter and sets the image source to a PNG stream drawn by that painter. The
 * constructor sets aspect-fit, fill, a margin and no fade animation.
 */
using System.IO;
using CSharpMath.SkiaSharp;
using FFImageLoading.Forms;
using Math.Shared;
using SkiaSharp;
using Xamarin.Forms;

namespace Math.Teacher
{
	public class TitleView : CachedImage
	{
		MathPainter _painter = new MathPainter();
		public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(string), typeof(TitleView), "",
				propertyChanged: (BindableObject obj, object oldVal, object newVal) =>
				{
					if (obj as TitleView is TitleView view)
					{
						view._painter.LaTeX = CommonConstant.TextToLaTex(newVal as string);
						// The stream factory runs when the image loads, so it draws whatever LaTeX
						// the painter holds at that moment.
						view.Source = ImageSource.FromStream(
									   () => view._painter.DrawAsStream(1024, SKEncodedImageFormat.Png) as Stream);
					}
				});
		public string Content
		{
			get => (string)GetValue(ContentProperty);
			set
			{
				if (string.Equals(Content, value, System.StringComparison.Ordinal)) return;
				SetValue(ContentProperty, value);
				OnPropertyChanged(nameof(Content));
			}
		}
		public TitleView()
		{
			Aspect = Aspect.AspectFit;
			VerticalOptions = LayoutOptions.Fill;
			Margin = new Thickness(2, 4);
			FadeAnimationEnabled = false;
		}
	}
}
