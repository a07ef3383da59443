/*
 * Runs the Academics tab as a parent would, one test per area: the assignments calendar, grades
 * with GPA and reports, class news and teachers. Each test writes the service's rows as JSON,
 * opens an AppSession on them, logs in, narrows the view to Ida with OpenForIda, then searches the
 * text each Do command returns. Rows with StuRefNum 11 are expected on Ida's screens and rows with
 * 12 must stay hidden, which is how the child filter is checked. InOrder checks the order of whole
 * lines in that text, while Marked reads the calendar's dots from the live Xamarin.Forms element
 * tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xunit;

namespace WelviVan.Tests
{
    /// <summary>The Academics tab: assignments calendar, grades and progress reports, class news, teachers.</summary>
    public class AcademicsTests
    {
        /// <summary>
        /// JSON fields spliced into rows so every course has this teacher; the email steps expect a
        /// message/rfc822 send to this address.
        /// </summary>
        const string Teacher = @"""TeacherName"": ""Ann Reed"", ""TeacherEmail"": ""areed@example.com""";

        /// <summary>Opens Academics and chooses Ida alone in the student list of the title bar.</summary>
        static string OpenForIda(AppSession app)
        {
            app.Do("tap Academics");
            // NoPhoto.png opens the student list from the title bar; the list must be open before
            // Ida can be ticked, and View Students closes it and returns the filtered screen.
            app.Do("tap NoPhoto.png");
            app.Do("tap Ida");
            return app.Do("tap View Students");
        }

        /// <summary>Whether the screen has these lines, in this order (a row's leading "- " aside).</summary>
        static bool InOrder(string screen, params string[] lines) =>
            Regex.IsMatch(screen, "(?m)" + string.Join("[\\s\\S]*", lines.Select(l => "^[ -]*" + Regex.Escape(l) + "\r?$")));

        /// <summary>Whether the week strip marks the day (its dot under the date) as having assignments.</summary>
        static bool Marked(int day)
        {
            // Depth-first walk of the logical tree from the current main page; the first
            // StackLayout found that holds a Frame and a Label whose text is the day number is
            // taken as that day's cell.
            var stack = new Stack<Element>(new Element[] { Application.Current.MainPage });
            while (stack.Count > 0)
            {
                var element = stack.Pop();
                if (element is StackLayout layout && layout.Children.OfType<Frame>().Any() && layout.Children.OfType<Label>().Any(l => l.Text == day.ToString()))
                {
                    // Single() fails the test if the cell holds more than one Frame; that Frame's
                    // visibility is the dot.
                    return layout.Children.OfType<Frame>().Single().IsVisible;
                }
                // LogicalChildren is read for every element, so pages and content views are
                // descended into as well as layouts.
                foreach (var child in ((IElementController)element).LogicalChildren)
                {
                    stack.Push(child);
                }
            }
            // No matching cell means that day number is not on screen at all.
            throw new InvalidOperationException("no day " + day);
        }

        [Fact]
        public void CalendarMarksDaysListsTheChosenDayAndOpensAnAssignment()
        {
            // Two other days of this week: one with an assignment, one without.
            var week = Enumerable.Range(0, 7).Select(i => i - (int)DateTime.Today.DayOfWeek).Where(i => i != 0).ToList();
            // week holds this week's offsets from Sunday to Saturday without today; on a Wednesday
            // it is -3, -2, -1, 1, 2, 3, so other is Sunday's date and empty Monday's, while on a
            // Sunday it starts at 1.
            int offset = week[0];
            int other = DateTime.Today.AddDays(offset).Day;
            int empty = DateTime.Today.AddDays(week[1]).Day;
            // Ida has Poem recital today and Fractions quiz on the other day; Map project belongs
            // to StuRefNum 12 and must stay hidden. DayOffset is expected to place each row
            // relative to today.
            string rows = @"{ ""Assignments"": [
  { ""DayOffset"": 0, ""StuRefNum"": ""11"", ""CourseInfo"": ""Reading 4"", " + Teacher + @", ""AssignmentName"": ""Poem recital"", ""AssignmentPoints"": ""10"", ""ScoreDisplay"": """", ""ScoreNote"": """", ""AssignmentDate"": ""2000-01-01T00:00:00"" },
  { ""DayOffset"": " + offset + @", ""StuRefNum"": ""11"", ""CourseInfo"": ""Math 4"", " + Teacher + @", ""AssignmentName"": ""Fractions quiz"", ""AssignmentPoints"": ""20"", ""ScoreDisplay"": """", ""ScoreNote"": """", ""AssignmentDate"": ""2000-01-01T00:00:00"" },
  { ""DayOffset"": 0, ""StuRefNum"": ""12"", ""CourseInfo"": ""Art 7"", " + Teacher + @", ""AssignmentName"": ""Map project"", ""AssignmentPoints"": ""5"", ""ScoreDisplay"": """", ""ScoreNote"": """", ""AssignmentDate"": ""2000-01-01T00:00:00"" } ] }";
            using (var app = new AppSession(rows))
            {
                app.LogIn();
                var screen = OpenForIda(app);
                Assert.Contains("Poem recital", screen);
                Assert.DoesNotContain("Map project", screen);
                // Today and the other day should carry a dot; the empty day should not.
                Assert.True(Marked(DateTime.Today.Day) && Marked(other) && !Marked(empty));

                // Tapping a day number switches the list to that day's assignments only.
                screen = app.Do("tap " + other);
                Assert.Contains("Fractions quiz", screen);
                Assert.DoesNotContain("Poem recital", screen);

                // After a swipe on the other day, the white calendar icon is expected to bring
                // back today's list and today's dot.
                app.Do("swipe " + other);
                Assert.Contains("Poem recital", app.Do("tap whitecalendar.png"));
                Assert.True(Marked(DateTime.Today.Day));

                Assert.Contains("Assignment Info", app.Do("tap Poem recital"));
                // The teacher's email in Assignment Info is expected to start an email to that
                // address.
                Assert.Contains("send message/rfc822 to areed@example.com", app.Do("tap areed@example.com"));
            }
        }

        [Fact]
        public void GradesShowEachTermsGpaItsCourseGradesAndTheirReports()
        {
            // One selected term, two of Ida's courses in it (one with a report, one with an empty
            // report) and one GPA row with term 3.90, cumulative 3.50 and year 3.70.
            string rows = @"{ ""Terms"": [ { ""BuildingNum"": ""1"", ""TermCodeDesc"": ""Fall"", ""TermCodeValue"": ""1"", ""SelectedTerm"": ""True"" } ],
  ""Grades"": [
    { ""StuRefNum"": ""11"", ""TermCode"": ""1"", ""CourseInfo"": ""Reading 4"", " + Teacher + @", ""PresentGrade"": ""A-"", ""PresentPercentage"": ""91%"", ""PublishDate"": ""01/02/2030"", ""reportHTML"": ""<p>Reads with care.</p>"" },
    { ""StuRefNum"": ""11"", ""TermCode"": ""1"", ""CourseInfo"": ""Art 4"", " + Teacher + @", ""PresentGrade"": ""B"", ""PresentPercentage"": ""85%"", ""PublishDate"": ""01/02/2030"", ""reportHTML"": """" } ],
  ""GPA"": [ { ""StuRefNum"": ""11"", ""TermCode"": ""1"", ""termGPA"": ""3.90"", ""CumGPA"": ""3.50"", ""YearGPA"": ""3.70"", ""showTermGPA"": true, ""showCumGPA"": true, ""showYearGPA"": true } ] }";
            using (var app = new AppSession(rows))
            {
                app.LogIn();
                OpenForIda(app);
                var screen = app.Do("tap GRADES");
                Assert.Contains("Ida's GPA", screen);
                // The summary is expected to show the year GPA, 3.70; the term GPA, 3.90, is what
                // opens GPA Info with each course's grade and percentage.
                Assert.Contains("3.70", screen);

                screen = app.Do("tap 3.90");
                Assert.Contains("GPA Info", screen);
                Assert.Contains("A-", screen);
                Assert.Contains("85%", screen);

                // Reading 4's report HTML is expected as text in a WebView; back returns to GPA
                // Info so Art 4, whose reportHTML is empty, can be tapped and show NO REPORT.
                Assert.Contains("WebView: Reads with care.", app.Do("tap Reading 4"));
                app.Do("back");
                Assert.Contains("NO REPORT", app.Do("tap Art 4"));
            }
        }

        [Fact]
        public void NewsOpenedOrSwipedStaysReadAfterARestart()
        {
            // Both items are new and Ida's, one dated today and one a day earlier.
            string rows = @"{ ""ClassNews"": [
  { ""DayOffset"": 0, ""StuRefNum"": ""11"", ""CourseInfo"": ""Reading 4"", " + Teacher + @", ""ClassNews"": ""Bring rain boots."", ""ImageType"": """", ""PublishDate"": ""2000-01-01T08:00:00"", ""IsNew"": true },
  { ""DayOffset"": -1, ""StuRefNum"": ""11"", ""CourseInfo"": ""Music 4"", " + Teacher + @", ""ClassNews"": ""Choir sings at noon."", ""ImageType"": """", ""PublishDate"": ""2000-01-01T08:00:00"", ""IsNew"": true } ] }";
            using (var app = new AppSession(rows))
            {
                app.LogIn();
                OpenForIda(app);
                var screen = app.Do("tap NEWS");
                // InOrder matches whole lines, allowing only leading spaces or dashes, so "READ
                // NEWS" does not match inside "UNREAD NEWS"; the last check holds only while
                // nothing has been read.
                Assert.True(InOrder(screen, "UNREAD NEWS", "Bring rain boots.") && InOrder(screen, "UNREAD NEWS", "Choir sings at noon.") && !InOrder(screen, "READ NEWS"));

                Assert.Contains("Academic News", app.Do("tap Bring rain boots."));
                Assert.Contains("send message/rfc822 to areed@example.com", app.Do("tap areed@example.com"));
                // Opening an item moves it below READ NEWS while the other stays above as unread.
                Assert.True(InOrder(app.Do("back"), "Choir sings at noon.", "READ NEWS", "Bring rain boots."));

                // Swiping the remaining unread item is expected to mark it read without opening
                // it.
                app.Do("swipe Choir sings at noon.");

                // After Restart the login is typed by hand; both items must then sit under READ
                // NEWS, so the read marks have to outlive the restart.
                app.Restart();
                app.Do("type Username ann");
                app.Do("type Password pw");
                app.Do("tap VERIFY");
                OpenForIda(app);
                screen = app.Do("tap NEWS");
                Assert.True(!InOrder(screen, "UNREAD NEWS") && InOrder(screen, "READ NEWS", "Bring rain boots.") && InOrder(screen, "READ NEWS", "Choir sings at noon."));
            }
        }

        [Fact]
        public void TeachersOfTheChosenChildOpenTheirInfoAndEmail()
        {
            // Ann Reed teaches Ida in period 2; Max Stone teaches only StuRefNum 12, so he must
            // not be listed for Ida.
            string rows = @"{ ""Teachers"": [
  { ""BuildingNum"": ""1"", ""ID"": 1, " + Teacher + @", ""FirstName"": ""Ann"", ""LastName"": ""Reed"", ""TeacherPhoto"": """",
    ""TeacherCourseInfo"": [ { ""Term"": ""Fall"", ""Period"": ""2"", ""CourseInfo"": ""Reading 4"", ""CourseInfoTruncated"": ""Reading 4"", ""StuRefNums"": [ { ""StuRefNum"": ""11"" } ] } ] },
  { ""BuildingNum"": ""2"", ""ID"": 2, ""TeacherName"": ""Max Stone"", ""TeacherEmail"": ""mstone@example.com"", ""FirstName"": ""Max"", ""LastName"": ""Stone"", ""TeacherPhoto"": """",
    ""TeacherCourseInfo"": [ { ""Term"": ""Fall"", ""Period"": ""1"", ""CourseInfo"": ""Art 7"", ""CourseInfoTruncated"": ""Art 7"", ""StuRefNums"": [ { ""StuRefNum"": ""12"" } ] } ] } ] }";
            using (var app = new AppSession(rows))
            {
                app.LogIn();
                OpenForIda(app);
                var screen = app.Do("tap TEACHERS");
                Assert.Contains("Reading 4", screen);
                Assert.DoesNotContain("Max Stone", screen);

                screen = app.Do("tap Ann Reed");
                Assert.Contains("Teacher Info", screen);
                Assert.Contains("PERIOD: 2", screen);
                // Tapping email_blue on Teacher Info is expected to start an email to her address.
                Assert.Contains("send message/rfc822 to areed@example.com", app.Do("tap email_blue"));
            }
        }
    }
}
