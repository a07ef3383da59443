/*
 * Checks the side menu's school pages against the schools of the logged-in family and the school
 * picked under More. Rows adds a second family whose two children attend a school with PDF map,
 * bell schedule and calendar files and custom links, and a school with an image map, a calendar
 * web page, no bell file and no links. It also adds one teacher for building 1. Open taps the menu
 * entry and then the named page, returning that screen. The school chosen under More stays chosen
 * as the tests move from page to page.
 */
using System;
using System.Text;
using Xunit;

namespace WelviVan.Tests
{
    /// <summary>The side menu's school pages: information, map, bell schedule, calendar, teachers, quick links, the school picker.</summary>
    public class SchoolInformationTests
    {
        /// <summary>
        /// A short text holding two /Type /Page objects, base64-encoded like the other file rows.
        /// The viewer reports it as two pages.
        /// </summary>
        static readonly string Pdf = Convert.ToBase64String(Encoding.ASCII.GetBytes("%PDF-1.4\n<< /Type /Page >>\n<< /Type /Page >>\n%%EOF"));

        // Family cy: Cy in Hill High (building 3: PDF map, bell schedule and calendar; links), Di in Dale School (building 4: an
        // image map, no bell schedule, a calendar web page, no links).
        static readonly string Rows = @"{
  ""Families"": [ { ""UserName"": ""cy"", ""Password"": ""pw"", ""Email"": ""cy@example.com"", ""FamRefNum"": ""3"", ""familyName"": ""Hill"", ""DeviceToken"": """",
    ""Students"": [ { ""StuRefNum"": 13, ""DbBuildingNumber"": 3, ""Grade"": 9, ""FullName"": ""Cy Hill"", ""FirstName"": ""Cy"", ""LastName"": ""Hill"", ""PictureData"": """" },
                    { ""StuRefNum"": 14, ""DbBuildingNumber"": 4, ""Grade"": 2, ""FullName"": ""Di Hill"", ""FirstName"": ""Di"", ""LastName"": ""Hill"", ""PictureData"": """" } ] } ],
  ""Buildings"": [
    { ""BuildingNum"": 3, ""SchoolName"": ""Hill High"", ""Address"": ""4 Hill Road"", ""City"": ""Hill"", ""State"": ""MN"", ""Zip"": ""55003"", ""Phone"": ""555-0140"", ""Fax"": ""555-0141"", ""WebSite"": ""www.example.com/hill"",
      ""PhotoFileID"": ""0"", ""MapFileID"": ""5"", ""BellFileID"": ""5"", ""HandBookFileID"": ""0"", ""IsCalendarURL"": 0, ""SchoolCalendar"": ""5"", ""IsLunchMenuURL"": 0, ""LunchMenu"": ""0"", ""IsBreakfastMenuURL"": 0, ""BreakfastMenu"": ""0"",
      ""CustomLinkDescription1"": ""Bus routes"", ""CustomLinkURL1"": ""https://example.com/hill/buses"", ""CustomLinkDescription2"": ""Sports"", ""CustomLinkURL2"": """" },
    { ""BuildingNum"": 4, ""SchoolName"": ""Dale School"", ""Address"": ""5 Dale Road"", ""City"": ""Dale"", ""State"": ""MN"", ""Zip"": ""55004"", ""Phone"": ""555-0150"", ""Fax"": ""555-0151"", ""WebSite"": ""www.example.com/dale"",
      ""PhotoFileID"": ""0"", ""MapFileID"": ""6"", ""BellFileID"": ""0"", ""HandBookFileID"": ""0"", ""IsCalendarURL"": 1, ""SchoolCalendar"": ""https://{site}/dale-calendar"", ""IsLunchMenuURL"": 0, ""LunchMenu"": ""0"", ""IsBreakfastMenuURL"": 0, ""BreakfastMenu"": ""0"" } ],
  ""Files"": [ { ""Id"": ""5"", ""datatype"": ""application/pdf"", ""data"": """ + Pdf + @""" }, { ""Id"": ""6"", ""datatype"": ""image/png"", ""data"": ""iVBORw0KGgo="" } ],
  ""Teachers"": [ { ""BuildingNum"": ""1"", ""ID"": 1, ""TeacherName"": ""Eve Stone"", ""FirstName"": ""Eve"", ""LastName"": ""Stone"", ""TeacherEmail"": ""estone@example.com"", ""TeacherPhoto"": """",
    ""TeacherCourseInfo"": [ { ""Term"": ""Sem1"", ""Period"": ""3"", ""CourseInfo"": ""Art 4"", ""CourseInfoTruncated"": ""Art 4"", ""StuRefNums"": [ { ""StuRefNum"": ""11"" } ] } ] } ]
}";

        static string Open(AppSession app, string page)
        {
            app.Do("tap menu");
            return app.Do("tap " + page);
        }

        [Fact]
        public void SchoolInformationShowsTheSchoolAndCallsMapsAndBrowsesIt()
        {
            using (var app = new AppSession())
            {
                app.LogIn();
                var screen = Open(app, "School Information");
                Assert.Contains("Lake Elementary", screen);
                Assert.Contains("2 Shore Road", screen);
                Assert.Contains("Lake, MN 55002", screen);

                // The address becomes a geo: query, and the phone number needs the call permission
                // to be allowed first.
                Assert.Contains("[opened] view geo:0,0?q=2+Shore+Road", app.Do("tap 2 Shore Road"));
                app.Do("tap 555-0120");
                Assert.Contains("[opened] call tel:555-0120", app.Do("answer Allow"));
                Assert.Contains("[opened] view http://www.example.com/lake", app.Do("tap www.example.com/lake"));
            }
        }

        [Fact]
        public void MoreChoosesAnotherSchool()
        {
            using (var app = new AppSession(Rows))
            {
                app.LogIn();
                Open(app, "School Information");
                Assert.Contains("Select School", app.Do("tap More"));
                app.Do("tap Lake Middle");
                // After picking the second school and closing the picker, the page shows only that
                // school. Its tab is added next to the first.
                var screen = app.Do("tap close");
                Assert.Contains("3 Shore Road", screen);
                Assert.DoesNotContain("2 Shore Road", screen);
                // Both schools keep their tab, and the other pages open on the chosen one.
                Assert.Contains("2 Shore Road", app.Do("tap LAKE ELEMENTARY"));
                app.Do("tap LAKE MIDDLE");
                // The teachers page opens on the school last chosen, which has no teachers. The
                // building 1 teacher appears once that school's tab is tapped.
                Assert.DoesNotContain("Eve Stone", Open(app, "Teachers"));
                Assert.Contains("Eve Stone", app.Do("tap LAKE ELEMENTARY"));
            }
        }

        [Fact]
        public void MapBellScheduleAndCalendarShowTheSchoolsPdfImageWebPageOrNoFileView()
        {
            using (var app = new AppSession(Rows))
            {
                // This family's first school gives building 3, whose map is file 5, the PDF.
                app.LogIn("cy");
                var screen = Open(app, "School Map");
                Assert.Contains("PDF document: 2 pages", screen);
                app.Do("tap More");
                app.Do("tap Dale School");
                screen = app.Do("tap close");
                // Building 4's map is an image file, shown in a web view instead of the PDF
                // viewer.
                Assert.Contains("WebView: html", screen);
                Assert.DoesNotContain("PDF document", screen);

                // The bell schedule opens on building 4, still chosen from the map page, whose
                // BellFileID is 0.
                Assert.Contains("NO BELL SCHEDULE", Open(app, "School Bell Schedule"));
                app.Do("tap More");
                app.Do("tap Hill High");
                Assert.Contains("PDF document: 2 pages", app.Do("tap close"));

                Assert.Contains("PDF document: 2 pages", Open(app, "School Calendar"));
                app.Do("tap More");
                app.Do("tap Dale School");
                // Building 4 has IsCalendarURL set to 1, so its SchoolCalendar value is opened as
                // a web page and not looked up as a file.
                Assert.Contains("WebView: https://" + app.Site + "/dale-calendar", app.Do("tap close"));
            }
        }

        [Fact]
        public void TeachersListTheSchoolsTeachersAndATeacherIsEmailed()
        {
            using (var app = new AppSession(Rows))
            {
                app.LogIn();
                Open(app, "Teachers");
                // The teacher row belongs to building 1, the first child's school in the base
                // data. The course lists student 11.
                var screen = app.Do("tap LAKE ELEMENTARY");
                Assert.Contains("Eve Stone", screen);
                Assert.Contains("Art 4", screen);

                screen = app.Do("tap Eve Stone");
                Assert.Contains("== Teacher Info ==", screen);
                Assert.Contains("PERIOD: 3", screen);
                Assert.Contains("[opened] chooser \"Send email\": send message/rfc822 to estone@example.com", app.Do("tap estone@example.com"));
            }
        }

        [Fact]
        public void QuickLinksListLinksWithAUrlAndOpenThemInTheBrowser()
        {
            using (var app = new AppSession(Rows))
            {
                app.LogIn("cy");
                var screen = Open(app, "Quick Links");
                Assert.Contains("Bus routes", screen);
                // The second link has an empty URL and is left out of the list.
                Assert.DoesNotContain("Sports", screen);
                Assert.Contains("[opened] view https://example.com/hill/buses", app.Do("tap example.com/hill/buses"));

                app.Do("tap More");
                app.Do("tap Dale School");
                // Building 4 has no custom link fields at all.
                Assert.Contains("No quick links available", app.Do("tap close"));
            }
        }
    }
}
