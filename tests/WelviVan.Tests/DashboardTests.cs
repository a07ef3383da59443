/*
 * Drives the logged-in app through dashboard scenarios and checks the screen text that each
 * command returns, plus App's static state where selection matters. Every test except the empty
 * one starts a session whose data adds Rows to the base data: one event of each alert type, a
 * lunch account, an assignment, an activity, a push message and an attendance record. Choose opens
 * the student picker and taps one child. That tap toggles the child, so choosing the same child
 * twice removes them again, and the selection is shared by every tab.
 */
using System;
using System.Linq;
using WelviVan.Helpers;
using WelviVan.Models;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace WelviVan.Tests
{
    /// <summary>The dashboard, its alert details, and choosing which children are shown.</summary>
    public class DashboardTests
    {
        // One event of each alert type: Ida (11) and Tom (12) have their own, the menu is for Ida's building 1, the news
        // for every building.
        const string Rows = @"{ 'Events': [
  { 'EventType': 1, 'StuRefNum': '11', 'BuildingNum': '1', 'Title': 'Low lunch balance', 'Detail': 'Ida has $2.00 left.' },
  { 'EventType': 2, 'StuRefNum': '12', 'BuildingNum': '2', 'Title': 'Absence recorded', 'Detail': 'Tom missed period 3.', 'StartDate': '2026-03-02T09:00:00' },
  { 'EventType': 3, 'StuRefNum': '11', 'BuildingNum': '1', 'Title': 'Missing score', 'Detail': 'Fractions quiz not turned in.', 'TeacherName': 'Ann Moss', 'TeacherEmail': 'amoss@example.com', 'CourseName': 'Math 4' },
  { 'EventType': 3, 'StuRefNum': '11', 'BuildingNum': '1', 'Title': 'Missing lab', 'Detail': 'Plant lab not turned in.', 'TeacherName': 'Ann Moss', 'TeacherEmail': 'amoss@example.com', 'CourseName': 'Science 4' },
  { 'EventType': 4, 'StuRefNum': '12', 'BuildingNum': '2', 'Title': 'Late score', 'Detail': 'Essay turned in late.', 'TeacherName': 'Ben Kent', 'TeacherEmail': 'bkent@example.com', 'CourseName': 'English 7' },
  { 'EventType': 5, 'StuRefNum': '12', 'BuildingNum': '2', 'Title': 'Grade alert', 'Detail': 'Science 7 is at 61%.', 'TeacherName': 'Cal Day', 'TeacherEmail': 'cday@example.com', 'CourseName': 'Science 7' },
  { 'EventType': 6, 'StuRefNum': '11', 'BuildingNum': '1', 'Title': 'Zoo trip', 'Detail': 'Bring a lunch.', 'Location': 'City Zoo, 5 Park Ave', 'ContactPhone': '555-0199', 'StartDate': '2026-03-04T09:00:00', 'EndDate': '2026-03-04T13:00:00' },
  { 'EventType': 7, 'StuRefNum': null, 'BuildingNum': '1', 'Title': 'Menu posted', 'Detail': 'The March menu is up.' },
  { 'EventType': 8, 'StuRefNum': null, 'BuildingNum': '0', 'Title': 'Picture day', 'Detail': 'Pictures on Friday.' } ],
  'LunchAccounts': [ { 'FamRefNum': '1', 'StuRefNum': '0', 'IsStudentAccount': 'False', 'LunchBalance': '2.00', 'IsAllowOnlinePayment': 'True', 'public_key': 'pk_lake', 'ConvenienceFeePecent': '0', 'ConvenienceFeeFlat': '0', 'MinDepositAmount': '500', 'MaxDepositAmount': '50000' } ],
  'Assignments': [ { 'DayOffset': 0, 'StuRefNum': '12', 'CourseInfo': 'English 7', 'AssignmentName': 'Read chapter 4', 'AssignmentPoints': '10', 'AssignmentDate': '2000-01-01T00:00:00' } ],
  'Activities': [ { 'DayOffset': 0, 'StuRefNum': '12', 'Title': 'Chess club', 'Detail': 'Room 12.', 'StartDate': '2000-01-01T15:00:00', 'EndDate': '2000-01-01T16:00:00', 'IsAllDay': false } ],
  'PushMessages': [ { 'FamRefNum': '1', 'title': 'Early dismissal', 'message': 'Schools close at 1 PM.', 'status': 0, 'UpdateDate': '2026-03-01T09:00:00' } ],
  'Attendance': [ { 'StuRefNum': '12', 'Date': '2026-03-02T09:00:00', 'EndDate': '2026-03-02T10:00:00', 'Attendance': 'Excused absence: dentist', 'IsPending': false, 'Duration': '1 Period' } ] }";

        /// <summary>
        /// Rows is written with single quotes so the verbatim string needs no doubled quotes. Every
        /// apostrophe becomes a double quote here, so no value in Rows may contain an apostrophe of
        /// its own.
        /// </summary>
        static AppSession Start() => new AppSession(Rows.Replace('\'', '"'));

        /// <summary>
        /// Taps the picture placeholder, then the child's name, then View Students. It returns the
        /// screen after the last tap, with that child's selection flipped.
        /// </summary>
        static string Choose(AppSession app, string child)
        {
            app.Do("tap NoPhoto.png");
            app.Do("tap " + child);
            return app.Do("tap View Students");
        }

        [Fact]
        public void DashboardListsSchoolEventsAndThoseOfTheChosenChildren()
        {
            using (var app = Start())
            {
                // Right after login no child is chosen, so only the events with a null StuRefNum
                // and the push message are listed. The activity belongs to student 11 and stays
                // hidden.
                var screen = app.LogIn();
                Assert.Contains("Menu posted", screen);
                Assert.Contains("Picture day", screen);
                Assert.Contains("Early dismissal", screen);
                Assert.DoesNotContain("Zoo trip", screen);

                screen = Choose(app, "Ida");
                // The selection lives in App.SelectedStudents, so after the first choice it holds
                // student 11 alone.
                Assert.Equal(new long[] { 11 }, App.SelectedStudents.Select(s => s.StuRefNum));
                Assert.Contains("Zoo trip", screen);
                Assert.Contains("Missing score", screen);
                Assert.Contains("Missing lab", screen);
                // The grade alert belongs to student 12, who is not chosen.
                Assert.DoesNotContain("Grade alert", screen);
            }
        }

        [Fact]
        public void PullToRefreshLoadsTheEventsAgain()
        {
            using (var app = Start())
            {
                app.LogIn();
                // The push message is marked read elsewhere; the dashboard drops it only when refreshed.
                Phone.Post(async () => await EventsCommon.UpdatePushNotificationStatus(new DateTime(2026, 3, 1, 9, 0, 0).ToString()));
                // Until a refresh, the list still shows the message from the earlier load.
                Assert.Contains("Early dismissal", app.Screen);
                var screen = app.Do("refresh");
                Assert.DoesNotContain("Early dismissal", screen);
                // Only the message marked read drops out; the other events come back from the
                // reload.
                Assert.Contains("Picture day", screen);
            }
        }

        [Fact]
        public void NothingToShowShowsTheNoDataView()
        {
            // The base data has no events or messages, so the dashboard has nothing to list.
            using (var app = new AppSession())
            {
                Assert.Contains("There is nothing to show for the selected students.", app.LogIn());
            }
        }

        [Fact]
        public void EachAlertOpensItsDetail()
        {
            using (var app = Start())
            {
                app.LogIn();
                // Choosing both children lists the alerts of students 11 and 12 together.
                Choose(app, "Ida");
                Choose(app, "Tom");
                // In each entry the first string is the title to tap and the rest are texts its
                // detail page must show. The dates come from StartDate: 2026-03-02 is a Monday.
                // The activity's 09:00–13:00 start and end show as one time range.
                var details = new[]
                {
                    new[] { "Low lunch balance", "Lunch Account", "Ida has $2.00 left." },
                    new[] { "Absence recorded", "Attendance Alert", "Monday, March 02" },
                    new[] { "Missing score", "Missing Score", "Math 4", "Ann Moss", "amoss@example.com" },
                    new[] { "Late score", "Late Score", "English 7", "Ben Kent", "Essay turned in late." },
                    new[] { "Grade alert", "Grade Alert", "Science 7", "Cal Day", "Science 7 is at 61%." },
                    new[] { "Zoo trip", "Activity Detail", "Wednesday, March 04", "9:00 AM - 1:00 PM", "City Zoo, 5 Park Ave", "555-0199" },
                    new[] { "Menu posted", "Menu Detail", "The March menu is up." },
                    new[] { "Picture day", "School News", "Pictures on Friday." },
                };
                foreach (var detail in details)
                {
                    var screen = app.Do("tap " + detail[0]);
                    // The detail page replaces the dashboard, and going back returns to it, so
                    // each pass through the loop starts from the dashboard.
                    Assert.DoesNotContain("== Dashboard ==", screen);
                    foreach (var text in detail.Skip(1))
                    {
                        Assert.Contains(text, screen);
                    }
                    Assert.Contains("== Dashboard ==", app.Do("back"));
                }
            }
        }

        [Fact]
        public void ScoreAndGradeAlertsEmailTheTeacher()
        {
            using (var app = Start())
            {
                app.LogIn();
                Choose(app, "Ida");
                Choose(app, "Tom");
                // Each "title:user" string splits into the alert to tap and the user part of its
                // teacher's address.
                foreach (var alert in new[] { "Missing score:amoss", "Late score:bkent", "Grade alert:cday" }.Select(a => a.Split(':')))
                {
                    app.Do("tap " + alert[0]);
                    Assert.Contains("[opened] chooser \"Send email\": send message/rfc822 to " + alert[1] + "@example.com", app.Do("tap " + alert[1] + "@example.com"));
                    app.Do("back");
                }
            }
        }

        [Fact]
        public void ActivityDetailOpensTheMapAndCallsTheContact()
        {
            using (var app = Start())
            {
                app.LogIn();
                Choose(app, "Ida");
                app.Do("tap Zoo trip");
                // The location goes into a geo: query with spaces as "+" and the comma escaped as
                // %2c.
                Assert.Contains("[opened] view geo:0,0?q=City+Zoo%2c+5+Park+Ave", app.Do("tap City Zoo, 5 Park Ave"));
                // Calling first asks for the call permission, and the call opens only once it is
                // allowed.
                app.Do("tap 555-0199");
                Assert.Contains("[opened] call tel:555-0199", app.Do("answer Allow"));
            }
        }

        [Fact]
        public void LunchDetailAddPaymentOpensTheDeposit()
        {
            using (var app = Start())
            {
                app.LogIn();
                Choose(app, "Ida");
                app.Do("tap Low lunch balance");
                // The lunch alert's detail links straight to the deposit page.
                Assert.Contains("== Deposit ==", app.Do("tap Deposit"));
            }
        }

        [Fact]
        public void ChildrenChosenOnAnyTabAreTheOnesEachTabShows()
        {
            using (var app = Start())
            {
                app.LogIn();
                // With no child chosen, student 12's assignment is missing. Choosing student 12
                // here also makes them the selection the other tabs see.
                Assert.DoesNotContain("Read chapter 4", app.Do("tap academics"));
                Assert.Contains("Read chapter 4", Choose(app, "Tom"));

                // The activities tab opens with student 12 still chosen from the academics tab.
                // Choosing them again deselects them and hides the activity.
                Assert.Contains("Chess club", app.Do("tap activities"));
                Assert.DoesNotContain("Chess club", Choose(app, "Tom"));

                // Student 12 is deselected again at this point, so their attendance record appears
                // only after choosing them once more.
                Assert.DoesNotContain("Excused absence: dentist", app.Do("tap attendance"));
                Assert.Contains("Excused absence: dentist", Choose(app, "Tom"));
            }
        }
    }
}
