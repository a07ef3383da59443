/*
 * Adds zoom and pan to the view's Content: a double tap toggles between MinScale and MaxScale, a
 * pinch scales around the pinch point, and a pan moves zoomed content. The handlers share
 * currentScale, startScale and the committed offsets xOffset and yOffset; each gesture starts from
 * those offsets and writes the final translation back into them when it completes. Any resize
 * resets scale and translation.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace WelviVan.Views.MainApp.Base
{
    public class BaseImagePDFContentView : BaseContentView
    {
        /// <summary>
        /// Accumulated scale across updates; startScale holds Content.Scale from the start of the
        /// current gesture.
        /// </summary>
        double currentScale = 1;
        double startScale = 1;
        double xOffset = 0;
        double yOffset = 0;

        public double MinScale { get; set; } = 1;
        public double MaxScale { get; set; } = 5;

        public BaseImagePDFContentView()
        {
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.NumberOfTapsRequired = 2;
            tapGestureRecognizer.Tapped += OnTapped;

            GestureRecognizers.Add(tapGestureRecognizer);

            var pinchGestureRecognizer = new PinchGestureRecognizer();
            pinchGestureRecognizer.PinchUpdated += PinchUpdated;

            GestureRecognizers.Add(pinchGestureRecognizer);

            var panGestureRecognizer = new PanGestureRecognizer();
            panGestureRecognizer.PanUpdated += OnPanUpdated;

            GestureRecognizers.Add(panGestureRecognizer);
        }

        /// <summary>
        /// Resetting on every size change discards offsets that were computed for the old
        /// dimensions.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            RestoreScaleValues();

            Content.AnchorX = 0.5;
            Content.AnchorY = 0.5;

            base.OnSizeAllocated(width, height);
        }

        void RestoreScaleValues()
        {
            Content.ScaleTo(MinScale, 250, Easing.CubicInOut);
            Content.TranslateTo(0, 0, 250, Easing.CubicInOut);

            currentScale = MinScale;
            xOffset = Content.TranslationX = 0;
            yOffset = Content.TranslationY = 0;
        }

        void OnTapped(object sender, System.EventArgs e)
        {
            // A double tap on zoomed content resets it; otherwise it zooms to MaxScale around the
            // view centre (0.5, 0.5) and commits the resulting offsets.
            if (Content.Scale > MinScale)
            {
                RestoreScaleValues();
                return;
            }

            StartScaling();

            ExecuteScaling(MaxScale, 0.5, 0.5);

            EndGesture();
        }

        void StartScaling()
        {
            startScale = Content.Scale;
            // A top-left anchor makes scaling grow the content right and down, so translation
            // alone keeps the focus point in place.
            Content.AnchorX = 0;
            Content.AnchorY = 0;
        }

        /// <summary>
        /// Adds (scale - 1) * startScale to currentScale and clamps the sum to MinScale..MaxScale;
        /// for example, starting from 1 with scale 5 gives 1 + 4 * 1 = 5. The x and y arguments are
        /// fractions of this view's size.
        /// </summary>
        void ExecuteScaling(double scale, double x, double y)
        {
            currentScale += (scale - 1) * startScale;

            currentScale = System.Math.Max(MinScale, currentScale);
            currentScale = System.Math.Min(MaxScale, currentScale);

            // Converts the focus point into a fraction of the content's own size: renderedX is the
            // content's left edge as a fraction of the view, and deltaX rescales for the starting
            // zoom. Content filling the view at scale 1 gives renderedX 0 and deltaX 1, so originX
            // equals x.
            double renderedX = (Content.X + xOffset) / Width;
            double deltaX = Width / (Content.Width * startScale);
            double originX = (x - renderedX) * deltaX;

            double renderedY = (Content.Y + yOffset) / Height;
            double deltaY = Height / (Content.Height * startScale);
            double originY = (y - renderedY) * deltaY;

            // Shifts the content so the focus point stays under the finger; with width 300,
            // originX 0.5 and scale going from 1 to 5, the result is 0 - 150 * 4 = -600.
            double targetX = xOffset - (originX * Content.Width) * (currentScale - startScale);
            double targetY = yOffset - (originY * Content.Height) * (currentScale - startScale);

            // Keeps the left and top edges from moving inward; at scale 5 with width 300 the
            // allowed range is -1200..0, so -600 is kept.
            Content.TranslationX =
                targetX.Clamp(-Content.Width * (currentScale - 1), 0);
            Content.TranslationY =
                targetY.Clamp(-Content.Height * (currentScale - 1), 0);

            Content.Scale = currentScale;
        }

        void EndGesture()
        {
            xOffset = Content.TranslationX;
            yOffset = Content.TranslationY;
        }

        void PinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (e.Status == GestureStatus.Started)
            {
                startScale = Content.Scale;
                Content.AnchorX = 0;
                Content.AnchorY = 0;
            }

            if (e.Status == GestureStatus.Running)
            {
                // Each pinch update reports only the change since the previous update, so its
                // excess over 1 is added; here the result is bounded below by 1.
                currentScale += (e.Scale - 1) * startScale;
                currentScale = System.Math.Max(1, currentScale);

                double renderedX = (Content.X + xOffset) / Width;
                double deltaX = Width / (Content.Width * startScale);
                // ScaleOrigin is already a fraction of the view's size, so it feeds the same
                // origin math used by ExecuteScaling.
                double originX = (e.ScaleOrigin.X - renderedX) * deltaX;

                double renderedY = (Content.Y + yOffset) / Height;
                double deltaY = Height / (Content.Height * startScale);
                double originY = (e.ScaleOrigin.Y - renderedY) * deltaY;

                double targetX = xOffset - (originX * Content.Width) * (currentScale - startScale);
                double targetY = yOffset - (originY * Content.Height) * (currentScale - startScale);

                Content.TranslationX =
                    System.Math.Min(0, System.Math.Max(targetX, -Content.Width * (currentScale - 1)));
                Content.TranslationY =
                    System.Math.Min(0, System.Math.Max(targetY, -Content.Height * (currentScale - 1)));

                Content.Scale = currentScale;
            }

            if (e.Status == GestureStatus.Completed)
            {
                xOffset = Content.TranslationX;
                yOffset = Content.TranslationY;
            }
        }

        public void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            if (Content.Scale == 1)
                return;

            switch (e.StatusType)
            {
                case GestureStatus.Running:
                    // Pan totals are measured from the start of the gesture, so they are added to
                    // the committed offset and not to the live translation.
                    double newX = e.TotalX * Scale + xOffset;
                    double newY = e.TotalY * Scale + yOffset;
                    var ObjWidth = Content.Width * Content.Scale;
                    var objHeight = Content.Height * Content.Scale;
                    var isObjWidthLarger = (ObjWidth > Application.Current.MainPage.Width);
                    var isObjHeightLarger = (objHeight > Application.Current.MainPage.Height);

                    // Horizontal panning happens only when the scaled width exceeds the main page
                    // width, and is limited to -(ObjWidth - pageWidth/2) through min(pageWidth/2,
                    // ObjWidth/2); a 400-wide page with 1500-wide content gives -1300..200.
                    // Otherwise X is pinned to 0.
                    if (isObjWidthLarger)
                    {
                        var maxXNegative = (ObjWidth - (Application.Current.MainPage.Width / 2)) * -1;
                        var maxXPositive = System.Math.Min((Application.Current.MainPage.Width / 2), ObjWidth / 2);
                        if (newX < maxXNegative)
                        {
                            newX = maxXNegative;
                        }
                        if (newX > maxXPositive)
                        {
                            newX = maxXPositive;
                        }
                    }
                    else
                    {
                        newX = 0;
                    }
                    if (isObjHeightLarger)
                    {
                        var maxYNegative = (objHeight - (Application.Current.MainPage.Height / 2)) * -1;
                        var maxYPositive = System.Math.Min((Application.Current.MainPage.Height / 2), objHeight / 2);
                        if (newY < maxYNegative)
                        {
                            newY = maxYNegative;
                        }
                        if (newY > maxYPositive)
                        {
                            newY = maxYPositive;
                        }
                    }
                    else
                    {
                        newY = 0;
                    }

                    Content.TranslationX = newX;
                    Content.TranslationY = newY;
                    break;
                // Storing the final translation lets the next pan or pinch start from where this
                // one left the content.
                case GestureStatus.Completed:
                    xOffset = Content.TranslationX;
                    yOffset = Content.TranslationY;
                    break;
            }
        }
    }
}
