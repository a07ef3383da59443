/*
 * Builds the visual tree for one row of a calendar list: a ViewCell holding a padded stack, with a
 * two-column grid and a divider label beneath it. LoadDataTemplate creates new controls on every
 * call. It binds the text labels and the image stack to properties of the row's binding context,
 * and pulls named styles through FindStyle. FindStyle searches parentValues in order, then the
 * application's resources, so parentValues must be set before LoadDataTemplate runs. Each cell
 * gets its own controls; only the resolved Style objects are shared between rows.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using WelviVan.CustomControl;

namespace WelviVan.Views.MainApp.Dashboard.Academics {
    public partial class CalendarView : global::Xamarin.Forms.ContentView {
        private sealed class WeekItemTemplateLoader
        {
            /// <summary>
            /// Elements searched for resources, in array order; the first one whose Resources holds
            /// the key wins, so nearer scopes should come first. This must be non-null before
            /// FindStyle runs, or the foreach throws.
            /// </summary>
            internal object[] parentValues;
            internal CalendarView root;

            /// <summary>
            /// Returns the finished ViewCell typed as object, with stBackground as its view.
            /// </summary>
            internal object LoadDataTemplate()
            {
                global::Xamarin.Forms.ViewCell cell = new global::Xamarin.Forms.ViewCell();
                global::Xamarin.Forms.StackLayout stBackground = new global::Xamarin.Forms.StackLayout();
                global::Xamarin.Forms.Grid detailGrd = new global::Xamarin.Forms.Grid();
                global::Xamarin.Forms.StackLayout acseInfoStk = new global::Xamarin.Forms.StackLayout();
                global::WelviVan.CustomControl.CustomMultiLineLabel courseLbl = new global::WelviVan.CustomControl.CustomMultiLineLabel();
                global::WelviVan.CustomControl.CustomMultiLineLabel assignmentLbl = new global::WelviVan.CustomControl.CustomMultiLineLabel();
                global::WelviVan.CustomControl.CustomMultiLineLabel assignmentPointsLbl = new global::WelviVan.CustomControl.CustomMultiLineLabel();
                global::WelviVan.CustomControl.CustomImageStack acseCompleteImg = new global::WelviVan.CustomControl.CustomImageStack();
                global::Xamarin.Forms.Label line = new global::Xamarin.Forms.Label();
                global::Xamarin.Forms.ColumnDefinition col;
                global::Xamarin.Forms.ColumnDefinition col2;
                global::Xamarin.Forms.FormattedString formattedString;
                global::Xamarin.Forms.Span span;
                global::Xamarin.Forms.Span span2;
                // Thickness order is left, top, right, bottom, so rows are inset 20 on three sides
                // with no bottom margin; the divider's top margin supplies the space below the
                // grid.
                stBackground.SetValue(global::Xamarin.Forms.StackLayout.MarginProperty, new global::Xamarin.Forms.Thickness(20, 20, 20, 0));
                detailGrd.SetValue(global::Xamarin.Forms.Grid.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.FillAndExpand);
                detailGrd.SetValue(global::Xamarin.Forms.Grid.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.FillAndExpand);
                col = new global::Xamarin.Forms.ColumnDefinition();
                // Star widths split the grid's width 8 to 2: on a grid 300 units wide, column 0
                // gets 240 and column 1 gets 60.
                col.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("8*"));
                detailGrd.ColumnDefinitions.Add(col);
                col2 = new global::Xamarin.Forms.ColumnDefinition();
                col2.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("2*"));
                detailGrd.ColumnDefinitions.Add(col2);
                // Grid.Column is an attached property that detailGrd reads once the stack is
                // added; column 0 holds the text and column 1 the image stack.
                acseInfoStk.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 0);
                acseInfoStk.SetValue(global::Xamarin.Forms.StackLayout.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.StartAndExpand);
                acseInfoStk.SetValue(global::Xamarin.Forms.StackLayout.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Start);
                acseInfoStk.SetValue(global::Xamarin.Forms.StackLayout.PaddingProperty, new global::Xamarin.Forms.Thickness(0));
                acseInfoStk.SetValue(global::Xamarin.Forms.StackLayout.SpacingProperty, 2d);
                // Bindings resolve against the cell's binding context, which is set per row; a
                // missing property leaves the label empty rather than throwing.
                courseLbl.SetBinding(global::Xamarin.Forms.Label.TextProperty, "CourseInfo");
                courseLbl.Style = FindStyle("CardTitleStyle");
                // Values set locally here override any matching setters in the style, so the order
                // of the Style assignment and these calls does not matter.
                courseLbl.SetValue(global::Xamarin.Forms.Label.LineBreakModeProperty, global::Xamarin.Forms.LineBreakMode.TailTruncation);
                courseLbl.SetValue(global::Xamarin.Forms.Label.MaxLinesProperty, 1);
                acseInfoStk.Children.Add(courseLbl);
                assignmentLbl.SetBinding(global::Xamarin.Forms.Label.TextProperty, "AssignmentName");
                assignmentLbl.Style = FindStyle("dashboarCardDetail");
                assignmentLbl.SetValue(global::Xamarin.Forms.Label.LineBreakModeProperty, global::Xamarin.Forms.LineBreakMode.TailTruncation);
                assignmentLbl.SetValue(global::Xamarin.Forms.Label.MaxLinesProperty, 1);
                acseInfoStk.Children.Add(assignmentLbl);
                // This label gets no Text binding; its content comes from the FormattedText built
                // below.
                assignmentPointsLbl.Style = FindStyle("dashboarCardDetail");
                assignmentPointsLbl.SetValue(global::Xamarin.Forms.Label.LineBreakModeProperty, global::Xamarin.Forms.LineBreakMode.TailTruncation);
                assignmentPointsLbl.SetValue(global::Xamarin.Forms.Label.MaxLinesProperty, 2);
                // The fixed span and the bound span join into one text. If AssignmentPoints is 50,
                // the label shows "Total Points: 50"; long values wrap to at most two lines and
                // then truncate at the end.
                span = new global::Xamarin.Forms.Span();
                span.SetValue(global::Xamarin.Forms.Span.TextProperty, "Total Points: ");
                formattedString = new global::Xamarin.Forms.FormattedString();
                formattedString.Spans.Add(span);
                span2 = new global::Xamarin.Forms.Span();
                span2.SetBinding(global::Xamarin.Forms.Span.TextProperty, "AssignmentPoints");
                formattedString.Spans.Add(span2);
                assignmentPointsLbl.SetValue(global::Xamarin.Forms.Label.FormattedTextProperty, formattedString);
                acseInfoStk.Children.Add(assignmentPointsLbl);
                detailGrd.Children.Add(acseInfoStk);
                acseCompleteImg.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
                // The image stack's ItemsSource comes from the row's StuRefNumModels property and
                // is laid out horizontally in column 1.
                acseCompleteImg.SetBinding(global::WelviVan.CustomControl.CustomImageStack.ItemsSourceProperty, "StuRefNumModels");
                acseCompleteImg.SetValue(global::Xamarin.Forms.StackLayout.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.CenterAndExpand);
                acseCompleteImg.SetValue(global::Xamarin.Forms.StackLayout.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.StartAndExpand);
                acseCompleteImg.SetValue(global::Xamarin.Forms.StackLayout.OrientationProperty, global::Xamarin.Forms.StackOrientation.Horizontal);
                detailGrd.Children.Add(acseCompleteImg);
                stBackground.Children.Add(detailGrd);
                // The divider sits below the grid inside stBackground, stretched across the width
                // and 20 units below the content.
                line.Style = FindStyle("AlertDetailDivideLine");
                line.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.FillAndExpand);
                line.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 20, 0, 0));
                stBackground.Children.Add(line);
                cell.View = stBackground;
                return cell;
            }

            private global::Xamarin.Forms.Style FindStyle(string key)
            {
                // Parent scopes are checked first; entries that are not VisualElements, or that
                // have no resources, are skipped.
                foreach (object value in parentValues)
                {
                    if (value is global::Xamarin.Forms.VisualElement element
                        && element.Resources != null
                        && element.Resources.TryGetValue(key, out object resource))
                    {
                        // The cast throws InvalidCastException if the key maps to something other
                        // than a Style.
                        return (global::Xamarin.Forms.Style)resource;
                    }
                }

                // Application-level resources are the fallback; with no current application, the
                // lookup goes straight to the exception.
                if (global::Xamarin.Forms.Application.Current != null
                    && global::Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out object appResource))
                {
                    return (global::Xamarin.Forms.Style)appResource;
                }

                // A missing key makes cell creation fail outright instead of leaving the control
                // unstyled.
                throw new KeyNotFoundException("StaticResource not found for key " + key);
            }
        }
    }
}
