/*
 * Draws the navigation bar's title content from a NavControlViewModel. When student selection is
 * allowed, it fills the layout with one round image button per entry in Controls. Each button runs
 * that entry's command with its parameter. The buttons are stacked horizontally so that each
 * overlaps the one before it by half its width.
 */
using WelviVan.ViewModels.MainApp;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Telerik.XamarinForms.Input;
using WelviVan.Helpers;
using WelviVan.Views.MainApp.Base;

namespace WelviVan.Views.MainApp.CustomNavigationBar
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomNavigationView : BaseContentView
    {
        public CustomNavigationView()
        {
            InitializeComponent();
        }

        public NavControlViewModel NavControlViewModel { get; internal set; }

        /// <summary>
        /// The model is stored and set as the binding context before the buttons are built, because
        /// SetupStudentSelectionView reads Controls from it.
        /// </summary>
        public CustomNavigationView (NavControlViewModel navButtonViewModel) : this()
        {
            NavControlViewModel = navButtonViewModel;
            BindingContext = NavControlViewModel;

            if(NavControlViewModel.AllowStudentSelection)
            {
                SetupStudentSelectionView();
            }
        }

        /// <summary>
        /// Buttons are created in code, one per control in list order, rather than declared in
        /// XAML.
        /// </summary>
        private void SetupStudentSelectionView()
        {
            for(int i = 0; i < navButtonContainer.Children.Count; i++)
            {
                var child = navButtonContainer.Children[i];
                navButtonContainer.Children.Remove(child);
            }
            for (int i = 0; i < NavControlViewModel.Controls.Count; i++)
            {
                var control = NavControlViewModel.Controls[i];

                var button = new RadButton()
                {
                    WidthRequest = Styles.ImageWidth,
                    HeightRequest = Styles.ImageHeight,
                    CornerRadius = Convert.ToInt32(Styles.ImageWidth / 2),
                    Command = control.Action,
                    CommandParameter = control.ActionParam,
                    BackgroundImage = control.Image,
                    BorderWidth = 1,
                    BorderColor = Color.White
                };
                // The first button is pinned at the origin and sized to ImageWidth in both
                // directions.
                if (i == 0)
                {
                    navButtonContainer.Children.Add(
                        button,
                        xConstraint: Constraint.Constant(0),
                        yConstraint: Constraint.Constant(0),
                        widthConstraint: Constraint.Constant(Styles.ImageWidth),
                        heightConstraint: Constraint.Constant(Styles.ImageWidth)
                        );
                }
                else
                {
                    // This assumes the layout's child indices match the control indices, so the
                    // container must hold only the buttons added here.
                    var previousView = navButtonContainer.Children[i - 1];
                    // Each x is the previous button's X plus half of ImageWidth. For example, with
                    // an ImageWidth of 40, buttons sit at 0, 20 and 40, so each overlaps the last
                    // by half.
                    navButtonContainer.Children.Add(button,
                        xConstraint: Constraint.RelativeToView(previousView, (Parent, sibling) => { return sibling.X + (Styles.ImageWidth / 2); }));
                }
            }
        }
    }
}
