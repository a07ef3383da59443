/*
 * Builds, in code, the row template for a list of per-course grade alerts, and keeps the alert
 * percentage typed into each row between 0 and 100. CreateCourseAlertTemplate returns a
 * DataTemplate whose factory builds a two-column grid for each item. The left column holds the
 * student image, course name, term and period; the right holds a numeric entry two-way bound to
 * AlertPercentage, with a divider row below. Every row's entry sends TextChanged to
 * txtGradeAlertbalance_TextChanged, which writes a cleaned value into the shared alertValue field
 * and then back into the entry. Styles and colors come from GetStaticResource, which checks page
 * resources before application resources.
 */
using System;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Essentials;
using WelviVan.Helpers;
using WelviVan.ViewModels;

using WelviVan.Models;
using Plugin.Settings;
using WelviVan.ViewModels.MainApp;
using Telerik.XamarinForms.DataControls.ListView;
using Acr.UserDialogs;
using WelviVan.Views.MainApp.Base;
using WelviVan.CustomControl;
using ImageCircle.Forms.Plugin.Abstractions;

namespace WelviVan.Views.MainApp.StudentSetting
{
    public partial class StudentSettingView : BaseContentPage
    {
        /// <summary>
        /// Cleans the typed text and then writes alertValue back into the sending entry. Traced:
        /// "150" becomes "100", "007" becomes "7", "" becomes "0", and "12x" falls back to the old
        /// text "12". After a rewrite, the event fires again with text that is already clean, and
        /// that text maps to itself. Because alertValue is one field shared by all rows, a null new
        /// text leaves the entry showing whatever value any row stored last.
        /// </summary>
        private void txtGradeAlertbalance_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A null new text skips all cleaning, so alertValue keeps its previous value.
            if (e.NewTextValue != null)
            {
                // A cleared field shows "0" instead of staying empty.
                if (e.NewTextValue == string.Empty)
                {
                    alertValue = "0";
                }
                else
                {
                    try
                    {
                        // Int32.Parse throws on non-digit text and on numbers beyond int range,
                        // and both cases land in the catch below.
                        int val = Int32.Parse(e.NewTextValue);
                        if (val > 100)
                        {
                            alertValue = "100";
                        }
                        else
                        {
                            alertValue = val.ToString();
                        }
                    }
                    catch
                    {
                        // Restores the previous text, or "0" when there was none, so one bad
                        // keystroke is undone.
                        alertValue = e.OldTextValue != null ? e.OldTextValue : "0";
                    }
                }

            }

            ((Entry)sender).Text = alertValue;
        }

        /// <summary>
        /// Page-level resources win over application-level ones that share the same key.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// The factory runs for each row the list realizes, so every control here is new per row
        /// and bound to that row's item.
        /// </summary>
        private DataTemplate CreateCourseAlertTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                // The 8:2 star split gives the course details 80% of the width and the alert entry
                // 20%.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                // The Auto-height second row holds only the divider that spans both columns.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var courseColumn = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetColumn(courseColumn, 0);
                Grid.SetRow(courseColumn, 0);

                var courseRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 20,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                var studentImage = new CircleImage
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 41,
                    WidthRequest = 41,
                    BorderColor = (Color)GetStaticResource("NavigationPrimary"),
                    Aspect = Aspect.AspectFill,
                    BorderThickness = 1f
                };
                // Binding paths resolve against each row's BindingContext item, so imageSource,
                // CourseName, termcodedesc, Period and AlertPercentage must match that item's
                // property names exactly.
                studentImage.SetBinding(Image.SourceProperty, "imageSource");
                courseRow.Children.Add(studentImage);

                var courseDetails = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Start,
                    Padding = new Thickness(0),
                    Spacing = 2
                };

                var courseNameLabel = new Label
                {
                    FontSize = 18,
                    Style = (Xamarin.Forms.Style)GetStaticResource("AlertDetailTitle")
                };
                courseNameLabel.SetBinding(Label.TextProperty, "CourseName");
                courseDetails.Children.Add(courseNameLabel);

                var termRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                var termLabel = new Label
                {
                    LineBreakMode = LineBreakMode.WordWrap,
                    Style = (Xamarin.Forms.Style)GetStaticResource("AlertDetailTitle"),
                    FontSize = 14
                };
                termLabel.SetBinding(Label.TextProperty, "termcodedesc");
                termRow.Children.Add(termLabel);

                var periodLabel = new Label
                {
                    LineBreakMode = LineBreakMode.WordWrap,
                    Style = (Xamarin.Forms.Style)GetStaticResource("AlertDetailTitle"),
                    FontSize = 14,
                    Margin = new Thickness(-4, 0, 0, 0)
                };
                // With Period 3 the label shows " PERIOD: 3"; the -4 left margin pulls it toward
                // the term label to offset the row spacing.
                periodLabel.SetBinding(Label.TextProperty, new Binding("Period", stringFormat: " PERIOD: {0}"));
                termRow.Children.Add(periodLabel);

                courseDetails.Children.Add(termRow);
                courseRow.Children.Add(courseDetails);
                courseColumn.Children.Add(courseRow);
                grid.Children.Add(courseColumn);

                var alertColumn = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetColumn(alertColumn, 1);
                Grid.SetRow(alertColumn, 0);

                var txtGradeAlertbalance = new CustomEntry
                {
                    StyleId = "txtGradeAlertbalance",
                    BackgroundColor = Color.White,
                    IsCurvedCornersEnabled = true,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    TextColor = (Color)GetStaticResource("TextColor"),
                    FontFamily = (string)GetStaticResource("Roboto400"),
                    FontSize = 18,
                    Keyboard = Keyboard.Numeric,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                // Two-way binding pushes each cleaned entry value back to the item's
                // AlertPercentage.
                txtGradeAlertbalance.SetBinding(Entry.TextProperty, "AlertPercentage", BindingMode.TwoWay);
                // SetValue runs after the object initializer, so curved corners end up disabled
                // even though the initializer enabled them.
                txtGradeAlertbalance.SetValue(CustomEntry.IsCurvedCornersEnabledProperty, false);
                txtGradeAlertbalance.SetValue(CustomEntry.BorderColorProperty, Color.White);
                txtGradeAlertbalance.SetValue(CustomEntry.BorderWidthProperty, 0);
                // The handler is attached once for each entry that the template creates.
                txtGradeAlertbalance.TextChanged += txtGradeAlertbalance_TextChanged;
                alertColumn.Children.Add(txtGradeAlertbalance);

                // A thin styled label drawn in TextColor acts as the underline beneath the entry.
                var entryUnderline = new Label
                {
                    Style = (Xamarin.Forms.Style)GetStaticResource("AlertDetailDivideLine"),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(0, 0),
                    BackgroundColor = (Color)GetStaticResource("TextColor")
                };
                alertColumn.Children.Add(entryUnderline);
                grid.Children.Add(alertColumn);

                var rowDivider = new Label
                {
                    Style = (Xamarin.Forms.Style)GetStaticResource("AlertDetailDivideLine"),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(0, 10)
                };
                // The divider sits in the Auto row and spans both columns, separating one course
                // row from the next.
                Grid.SetRow(rowDivider, 1);
                Grid.SetColumnSpan(rowDivider, 2);
                grid.Children.Add(rowDivider);

                return grid;
            });
        }
    }
}
