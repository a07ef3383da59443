using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Plugin.Settings;
using WelviVan.Models;
using WelviVan.Droid;
using Xamarin.Forms.Platform.Android;

namespace WelviVan.Tests
{
    /// <summary>
    /// The app as a user runs it: the school's web service stand-in on the test's own data, and the phone started with
    /// its preferences pointed at that service. Each test class adds the rows its jobs need to the base data.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        const string BaseData = @"{
  ""Districts"": [ { ""PIN"": ""4321"", ""ClientURL"": ""{site}"", ""lic_ClientNum"": 7, ""lic_Name"": ""Lake District"", ""lic_Address"": ""1 Shore Road"", ""lic_CSZ"": ""Lake, MN 55002"" } ],
  ""Families"": [
    { ""UserName"": ""ann"", ""Password"": ""pw"", ""Email"": ""ann@example.com"", ""FamRefNum"": ""1"", ""familyName"": ""Lake"", ""DeviceToken"": """",
      ""Students"": [ { ""StuRefNum"": 11, ""DbBuildingNumber"": 1, ""Grade"": 4, ""FullName"": ""Ida Lake"", ""FirstName"": ""Ida"", ""LastName"": ""Lake"", ""PictureData"": """" },
                      { ""StuRefNum"": 12, ""DbBuildingNumber"": 2, ""Grade"": 7, ""FullName"": ""Tom Lake"", ""FirstName"": ""Tom"", ""LastName"": ""Lake"", ""PictureData"": """" } ] },
    { ""UserName"": ""bob"", ""Password"": ""pw"", ""Email"": ""bob@example.com"", ""FamRefNum"": ""2"", ""familyName"": ""Reed"", ""DeviceToken"": """", ""Students"": [] } ],
  ""Buildings"": [
    { ""BuildingNum"": 1, ""SchoolName"": ""Lake Elementary"", ""Address"": ""2 Shore Road"", ""City"": ""Lake"", ""State"": ""MN"", ""Zip"": ""55002"", ""Phone"": ""555-0120"", ""Fax"": ""555-0121"", ""WebSite"": ""www.example.com/lake"", ""PhotoFileID"": ""0"", ""MapFileID"": ""0"", ""BellFileID"": ""0"", ""HandBookFileID"": ""0"", ""IsCalendarURL"": 0, ""SchoolCalendar"": ""0"", ""IsLunchMenuURL"": 0, ""LunchMenu"": ""0"", ""IsBreakfastMenuURL"": 0, ""BreakfastMenu"": ""0"" },
    { ""BuildingNum"": 2, ""SchoolName"": ""Lake Middle"", ""Address"": ""3 Shore Road"", ""City"": ""Lake"", ""State"": ""MN"", ""Zip"": ""55002"", ""Phone"": ""555-0130"", ""Fax"": ""555-0131"", ""WebSite"": ""www.example.com/lakemiddle"", ""PhotoFileID"": ""0"", ""MapFileID"": ""0"", ""BellFileID"": ""0"", ""HandBookFileID"": ""0"", ""IsCalendarURL"": 0, ""SchoolCalendar"": ""0"", ""IsLunchMenuURL"": 0, ""LunchMenu"": ""0"", ""IsBreakfastMenuURL"": 0, ""BreakfastMenu"": ""0"" } ]
}";

        readonly WebApplication service;
        readonly string dataFile = Path.GetTempFileName();

        public string Site { get; }

        /// <param name="rows">A JSON object of tables; each array is added to the base table of the same name.</param>
        public AppSession(string rows = "{}")
        {
            int port = FreePort();
            Site = "localhost:" + port;

            var data = JsonNode.Parse(BaseData.Replace("{site}", Site)).AsObject();
            foreach (var table in JsonNode.Parse(rows.Replace("{site}", Site)).AsObject())
            {
                if (data[table.Key] is JsonArray baseRows && table.Value is JsonArray more)
                {
                    foreach (var row in more)
                    {
                        baseRows.Add(row.DeepClone());
                    }
                }
                else
                {
                    data[table.Key] = table.Value.DeepClone();
                }
            }
            File.WriteAllText(dataFile, data.ToJsonString());
            service = SchoolService.Program.Start(dataFile, port);

            // A new phone: its own data folder, so no setting, permission or database of another test is seen.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "welvivan-" + Guid.NewGuid().ToString("N")));
            CrossSettings.Current.AddOrUpdateValue("DirectoryUrl_Key", Site);
            CrossSettings.Current.AddOrUpdateValue("PaymentGatewayUrl_Key", "https://" + Site + "/api/v1/tokens/jsonp");
            Restart();
            Phone.Do("answer Allow");
        }

        /// <summary>
        /// Starts the app again as a new process does: App's static fields hold what their initializers give, the
        /// others nothing.
        /// </summary>
        public string Restart()
        {
            foreach (var field in typeof(App).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
            {
                field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
            App.MainApp_Page = App.MessageTitle = App.MessageBody = "";
            App.Mobile_API_Ver = 1.0;
            App.DeviceToken = App.OldDeviceToken = Helpers.Settings.OrigDeviceIDToken;
            App.SelectedStudents = new StudentsOfParent[0];
            App.TeachersList = new ObservableCollection<TeacherData>();
            App.LunchList = new ObservableCollection<LunchModel>();
            App.LanguagePreference = "en";
            return Phone.Start(typeof(MainActivity).Assembly, false);
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public string Do(string command) => Phone.Do(command);

        public string Screen => Phone.Show();

        /// <summary>Enters the district's PIN on the school PIN screen.</summary>
        public string EnterPin(string pin = "4321")
        {
            Do("type FirstNumEntry " + pin[0]);
            Do("type SecondNumEntry " + pin[1]);
            Do("type ThirdNumEntry " + pin[2]);
            Do("type FourthNumEntry " + pin[3]);
            return Do("tap Verify");
        }

        /// <summary>From the start to the dashboard, declining the biometrics offer.</summary>
        public string LogIn(string user = "ann", string password = "pw")
        {
            EnterPin();
            Do("type Username " + user);
            Do("type Password " + password);
            Do("tap VERIFY");
            return Do("answer Cancel");
        }

        public void Dispose()
        {
            service.StopAsync().Wait();
            File.Delete(dataFile);
        }
    }
}
