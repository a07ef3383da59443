/*
 * Runs the activities calendar and the attendance screens as a parent, each test on its own
 * AppSession fed JSON rows, or none for an empty history. Choose ticks children in the title bar's
 * student list, Activity builds one activity row, and Day formats a date for the date pickers.
 * Rows carry a DayOffset from today and a StuRefNum, with 11 checked as Ida and 12 as Tom, so each
 * test can confirm that only the chosen children's rows show. The absence tests fill the report
 * form step by step and check the confirmation, the validation messages and what the history shows
 * afterwards.
 */
using System;
using System.Globalization;
using Xunit;

namespace WelviVan.Tests
{
    /// <summary>The activities calendar, the attendance history and reporting an absence, as a parent runs them.</summary>
    public class ActivitiesAttendanceTests
    {
        /// <summary>
        /// Hyphens in a custom format are literal, not culture separators, so the text stays
        /// yyyy-MM-dd under the fi-FI culture one test sets.
        /// </summary>
        static string Day(int offset) => DateTime.Today.AddDays(offset).ToString("yyyy-MM-dd");

        /// <summary>Ticks the children in the list the title bar's avatars open, then closes it.</summary>
        static string Choose(AppSession app, params string[] children)
        {
            // The avatar opens the list; each tap ticks a child, and View Students closes it and
            // returns the screen that results.
            app.Do("tap NoPhoto.png");
            foreach (var child in children)
            {
                app.Do("tap " + child);
            }
            return app.Do("tap View Students");
        }

        /// <summary>
        /// Doubled braces are literal JSON braces in the interpolated string; Detail is the title
        /// plus " details", which the detail screen is checked for.
        /// </summary>
        static string Activity(int offset, int child, string title, string location, string phone) =>
            $@"{{ ""DayOffset"": {offset}, ""StuRefNum"": ""{child}"", ""Title"": ""{title}"", ""Detail"": ""{title} details"", ""Location"": ""{location}"",
                 ""ContactPhone"": ""{phone}"", ""StartDate"": ""2000-01-01T09:00:00"", ""EndDate"": ""2000-01-01T10:00:00"", ""IsAllDay"": false }}";

        [Fact]
        public void ActivitiesShowTheChosenChildsEventsByDayAndOpenTheirMapAndPhone()
        {
            // One day in today's week, one in another week of this month on another weekday.
            int near = DateTime.Today.DayOfWeek == DayOfWeek.Saturday ? -1 : 1;
            // near stays inside today's Sunday-to-Saturday week: +1, or -1 on a Saturday. far
            // moves 8 days toward the middle of the month, so it stays in this month but lands in
            // another week on another weekday: the 20th gives the 12th, the 3rd gives the 11th.
            int far = DateTime.Today.Day > 15 ? -8 : 8;
            // Chess club is Ida's for today and Band practice Tom's; the Field trip has a phone,
            // and the Book fair lies on the far day.
            string rows = "{ \"Activities\": [ " + Activity(0, 11, "Chess club", "Room 4", "") + ", " + Activity(0, 12, "Band practice", "Gym", "")
                + ", " + Activity(near, 11, "Field trip", "Zoo, 1 Park Road", "555-0150") + ", " + Activity(far, 11, "Book fair", "Library", "") + " ] }";
            using (var app = new AppSession(rows))
            {
                app.LogIn();
                app.Do("tap activities");
                var screen = Choose(app, "Ida");
                Assert.Contains("Chess club", screen);
                Assert.DoesNotContain("Band practice", screen);

                // Tapping the near day's number switches the list to that day.
                screen = app.Do("tap " + DateTime.Today.AddDays(near).Day);
                Assert.Contains("Field trip", screen);
                Assert.DoesNotContain("Chess club", screen);

                screen = app.Do("tap Field trip");
                Assert.Contains("Field trip details", screen);
                // The address is expected to open as a geo URI with the address URL-encoded in its
                // query.
                Assert.Contains("[opened] view geo:0,0?q=Zoo%2c+1+Park+Road", app.Do("tap Zoo, 1 Park Road"));
                // A phone tap asks for the call permission first; only after Allow is the call
                // opened.
                Assert.Contains("Allow CALL_PHONE?", app.Do("tap 555-0150"));
                Assert.Contains("[opened] call tel:555-0150", app.Do("answer Allow"));

                // The title opens the month calendar; a day marked there lists its events.
                app.Do("back");
                // Back on the list, the title text Activities opens the month calendar, where a
                // day with events shows its number followed by a dot.
                screen = app.Do("tap Activities");
                Assert.Contains(DateTime.Today.AddDays(far).Day + " •", screen);
                screen = app.Do("tap " + DateTime.Today.AddDays(far).Day + " •");
                Assert.Contains("Book fair", screen);
                Assert.DoesNotContain("Field trip", screen);
            }
        }

        [Fact]
        public void AttendanceListsTheChosenChildrensAbsencesByChildAndOpensOne()
        {
            string rows = @"{ ""Attendance"": [
                { ""DayOffset"": -3, ""StuRefNum"": ""11"", ""Date"": ""2000-01-01T00:00:00"", ""EndDate"": ""2000-01-01T23:59:00"", ""Attendance"": ""Excused: dentist"", ""IsPending"": false, ""SubmitDateTime"": null, ""Duration"": ""1 Day"" },
                { ""DayOffset"": -5, ""StuRefNum"": ""12"", ""Date"": ""2000-01-01T09:00:00"", ""EndDate"": ""2000-01-01T10:00:00"", ""Attendance"": ""Unexcused, period 1"", ""IsPending"": false, ""SubmitDateTime"": null, ""Duration"": ""1 Period"" } ] }";
            using (var app = new AppSession(rows))
            {
                app.LogIn();
                app.Do("tap attendance");
                var screen = Choose(app, "Ida", "Tom");
                // Tom's absences are expected above Ida's, each under its own heading.
                Assert.Matches("(?s)Tom's Absences.*Unexcused, period 1.*Ida's Absences.*Excused: dentist", screen);

                screen = app.Do("tap Excused: dentist");
                Assert.Contains("Absence Info", screen);
                Assert.Contains("1 Day", screen);
                // A DayOffset of -3 is expected to come out as the date three days ago, written as
                // weekday, month and day.
                Assert.Contains(DateTime.Today.AddDays(-3).ToString("dddd, MMMM dd"), screen);
            }
        }

        [Fact]
        public void AReportedAbsenceIsConfirmedAndShowsInTheHistory()
        {
            // A culture whose time separator is not a colon: the times are still sent as the service reads them.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("fi-FI");
            try
            {
                // No rows, so the history starts empty and only the submitted absence can appear
                // in it.
                using (var app = new AppSession())
                {
                    app.LogIn();
                    app.Do("tap attendance");
                    Choose(app, "Ida");
                    app.Do("tap plushyellocircle");
                    app.Do("tap Select Student");
                    app.Do("pick StudentPicker Ida Lake");
                    app.Do("toggle Full Day Absence");
                    app.Do("tap Start Date");
                    // Tomorrow to the day after counts both days, hence the 2 Days checked below.
                    app.Do("pick DatePicker " + Day(1));
                    app.Do("tap End Date");
                    app.Do("pick DatePicker " + Day(2));
                    app.Do("type Reason For Absence Flu");
                    Assert.Contains("Your absence has been successfully submitted.", app.Do("tap Submit"));

                    // Dismissing the confirmation returns to the history, where the new absence is
                    // listed as pending.
                    var screen = app.Do("answer OK");
                    Assert.Contains("Ida's Absences", screen);
                    Assert.Contains("Flu", screen);
                    Assert.Contains("2 Days", screen);
                    Assert.Contains("Pending", screen);
                }
            }
            finally
            {
                // Clearing the default culture in finally keeps fi-FI from reaching later tests
                // even when an assertion fails.
                CultureInfo.DefaultThreadCurrentCulture = null;
            }
        }

        [Fact]
        public void AnAbsenceWithoutStudentOrReasonOrWithTheEndBeforeTheStartIsNotSent()
        {
            using (var app = new AppSession())
            {
                app.LogIn();
                app.Do("tap attendance");
                Choose(app, "Ida");
                app.Do("tap plushyellocircle");
                // The empty form is refused first for its missing student.
                Assert.Contains("Please select a student.", app.Do("tap Submit"));
                app.Do("answer OK");

                app.Do("tap Select Student");
                app.Do("pick StudentPicker Ida Lake");
                app.Do("toggle Full Day Absence");
                app.Do("tap Start Date");
                app.Do("pick DatePicker " + Day(2));
                app.Do("tap End Date");
                // Picking an end date before the start is rejected at once, without waiting for
                // Submit.
                Assert.Contains("Please select an end date after the start date.", app.Do("pick DatePicker " + Day(1)));
                app.Do("answer OK");

                app.Do("tap End Date");
                app.Do("pick DatePicker " + Day(3));
                // With valid dates, the missing reason is now what blocks the send.
                Assert.Contains("Please enter a reason for the absence.", app.Do("tap Submit"));
                app.Do("answer OK");

                // NO ABSENCES in the history shows that none of the refused forms was sent.
                Assert.Contains("NO ABSENCES", app.Do("back"));
            }
        }
    }
}
