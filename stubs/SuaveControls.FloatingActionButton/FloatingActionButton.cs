// Stand-in for SuaveControls.FloatingActionButton (not served here): a round button filled with ButtonColor.
using Xamarin.Forms;

namespace SuaveControls.Views
{
    public class FloatingActionButton : Button
    {
        public static readonly BindableProperty ButtonColorProperty =
            BindableProperty.Create(nameof(ButtonColor), typeof(Color), typeof(FloatingActionButton), Color.Default,
                propertyChanged: (b, o, n) => ((FloatingActionButton)b).BackgroundColor = (Color)n);

        public Color ButtonColor
        {
            get => (Color)GetValue(ButtonColorProperty);
            set => SetValue(ButtonColorProperty, value);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            CornerRadius = (int)(System.Math.Min(width, height) / 2);
        }
    }
}
