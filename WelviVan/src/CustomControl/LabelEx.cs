/*
 * Label with a double LineSpacing property; its accessors read and write the inherited LineHeight
 * bindable value.
 */
using Xamarin.Forms;

namespace WelviVan.CustomControl
{
    public class LabelEx : Label
    {
        public LabelEx()
        {
        }
        public static readonly BindableProperty LineSpacingProperty =
       BindableProperty.Create("LineSpacing", typeof(double), typeof(LabelEx));
        public double LineSpacing
        {
            get { return (double)GetValue(LineHeightProperty); }
            set { SetValue(LineHeightProperty, value); }
        }
    }
}
