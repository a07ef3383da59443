/*
 * Adds three bindable border settings to the Xamarin.Forms Entry so XAML, styles or bindings can
 * set them and a platform renderer can read them. Each CLR wrapper only reads or writes the
 * bindable store through GetValue and SetValue, so values set by a binding and values set in code
 * end up in the same place.
 */
using Xamarin.Forms;

namespace WelviVan.CustomControl
{
    /// <summary>
    /// Entry with a border of its own; platform renderers draw BorderColor, BorderWidth and the
    /// curved corners.
    /// </summary>
    public class CustomEntry : Entry
    {
        /// <summary>
        /// Defaults when nothing sets them: a gray border, width 1, curved corners on. The first
        /// argument must match the wrapper's name, and nameof keeps the two in step on a rename.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CustomEntry), Color.Gray);

        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(int), typeof(CustomEntry), 1);

        public static readonly BindableProperty IsCurvedCornersEnabledProperty = BindableProperty.Create(nameof(IsCurvedCornersEnabled), typeof(bool), typeof(CustomEntry), true);

        public Color BorderColor
        {
            // The cast depends on the declared type above; until SetValue or a binding runs,
            // GetValue returns that default.
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        public int BorderWidth
        {
            get { return (int)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }

        public bool IsCurvedCornersEnabled
        {
            get { return (bool)GetValue(IsCurvedCornersEnabledProperty); }
            set { SetValue(IsCurvedCornersEnabledProperty, value); }
        }
    }
}
