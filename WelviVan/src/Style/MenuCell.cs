/*
 * A menu list cell showing a small icon beside gray text on a white row. Text and ImageSrc read
 * and write the label and image directly, while the constructor also binds them to "Text" and
 * "ImageSrc" on the cell's binding context. A tap passes the label's current text to the host menu
 * page.
 */
using Xamarin.Forms;

namespace WelviVan.Style
{
    public class MenuCell : ViewCell
    {
        Label label;
        Image image;

        public string Text
        {
            get { return label.Text; }
            set { label.Text = value; }
        }
        public ImageSource ImageSrc
        {
            get { return image.Source; }
            set { image.Source = value; }
        }

        public Views.MenuPage Host { get; set; }

        public MenuCell()
        {
            image = new Image { HeightRequest = 20, WidthRequest = 20 };
            // The source comes from the ImageSrc property of whatever object is the cell's binding
            // context.
            image.SetBinding(Image.SourceProperty, "ImageSrc");
            label = new Label { TextColor= Helpers.Styles.ZENRETIX_Gray, VerticalTextAlignment = TextAlignment.Center };
            label.SetBinding(Label.TextProperty, "Text");

            var sl = new StackLayout
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(20, 0, 0, 0),
                Orientation = StackOrientation.Horizontal,
                Spacing = 20,
                Children = { image, label }
            };

            this.View = sl;

        }
       
        /// <summary>
        /// Host must be set before the first tap, because its Selected method is called with the
        /// label's text to say which item was chosen.
        /// </summary>
        protected override void OnTapped()
        {
            base.OnTapped();
            Host.Selected(label.Text);
        }
    }
}
