/*
 * Shows a class card whose class name, school name, tap command and command parameter are bindable
 * properties. When the card's grid changes size, the handler recomputes both font sizes from the
 * grid's inner height and writes them into the two font-size properties, so the text scales with
 * the card. Each property setter returns early when the new value equals the current one.
 * Otherwise it stores the value and raises a change notification.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Math.Teacher
{
	public partial class ClassItemView : ContentView
	{
		public static readonly BindableProperty SchoolNameProperty = BindableProperty.Create(nameof(SchoolName), typeof(string), typeof(ClassItemView), string.Empty);
		public static new readonly BindableProperty CommandParameterProperty = BindableProperty.Create(
				nameof(CommandParameter),
				typeof(object),
				typeof(ClassItemView),
				null);

		public static readonly BindableProperty TapCommandProperty = BindableProperty.Create(
				nameof(TapCommand),
				typeof(ICommand),
				typeof(ClassItemView),
				null);

		public static readonly BindableProperty ClassNameProperty = BindableProperty.Create(nameof(ClassName), typeof(string), typeof(ClassItemView), string.Empty);

		public static readonly BindableProperty ClassNameFontSizeProperty = BindableProperty.Create(nameof(ClassNameFontSize), typeof(double), typeof(ClassItemView), null);

		public static readonly BindableProperty ClassSchoolFontSizeProperty = BindableProperty.Create(nameof(ClassSchoolFontSize), typeof(double), typeof(ClassItemView), null);

		public ClassItemView() => InitializeComponent();

		/// <summary>
		/// The class name fills half of its row and the school most of its own: the rows are 18 and
		/// 7.5 of the card's 88.5 parts inside the padding.
		/// </summary>
		internal static Tuple<double, double> FontSizes(Grid grid)
		{
			// Only the height between the top and bottom padding is shared out among the rows.
			var inner = grid.Height - grid.Padding.VerticalThickness;
			// Example: an inner height of 88.5 gives a class-name size of 18 × 0.5 = 9 and a
			// school size of 7.5 × 0.8 = 6, and both scale linearly with the inner height.
			return Tuple.Create(inner * 18 / 88.5 * 0.5, inner * 7.5 / 88.5 * 0.8);
		}

		private void ClassGrid_SizeChanged(object sender, EventArgs e)
		{
			// The sender must be the grid itself, because any other sender type makes this cast
			// throw.
			var sizes = FontSizes((Grid)sender);
			ClassNameFontSize = sizes.Item1;
			ClassSchoolFontSize = sizes.Item2;
		}
		public string SchoolName
		{
			get => (string)GetValue(SchoolNameProperty);
			set
			{
				// The comparison is ordinal, so names that differ only in letter case still count
				// as a change.
				if (string.Equals(SchoolName, value, StringComparison.Ordinal)) return;
				SetValue(SchoolNameProperty, value);
				OnPropertyChanged(nameof(SchoolName));
			}
		}

		public new object CommandParameter
		{
			get => GetValue(CommandParameterProperty);
			set
			{
				if (Equals(CommandParameter, value)) return;
				SetValue(CommandParameterProperty, value);
				OnPropertyChanged(nameof(CommandParameter));
			}
		}

		public ICommand TapCommand
		{
			get => (ICommand)GetValue(TapCommandProperty);
			set
			{
				if (Equals(TapCommand, value)) return;
				SetValue(TapCommandProperty, value);
				OnPropertyChanged(nameof(TapCommand));
			}
		}

		public string ClassName
		{
			get => (string)GetValue(ClassNameProperty);
			set
			{
				if (string.Equals(ClassName, value, StringComparison.Ordinal)) return;
				SetValue(ClassNameProperty, value);
				OnPropertyChanged(nameof(ClassName));
			}
		}
		[TypeConverter(typeof(FontSizeConverter))]
		public double ClassNameFontSize
		{
			get => (double)GetValue(ClassNameFontSizeProperty);
			set
			{
				// Equality is exact, so a resize that yields the same computed size writes
				// nothing.
				if (ClassNameFontSize == value) return;
				SetValue(ClassNameFontSizeProperty, value);
				OnPropertyChanged(nameof(ClassNameFontSize));
			}
		}
		[TypeConverter(typeof(FontSizeConverter))]
		public double ClassSchoolFontSize
		{
			get => (double)GetValue(ClassSchoolFontSizeProperty);
			set
			{
				if (ClassSchoolFontSize == value) return;
				SetValue(ClassSchoolFontSizeProperty, value);
				OnPropertyChanged(nameof(ClassSchoolFontSize));
			}
		}

	}
}
