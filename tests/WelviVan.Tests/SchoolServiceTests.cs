// Tests the stand-in for the school's web service on the test's own small data.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace WelviVan.Tests
{
    public class SchoolServiceTests
    {
        const string Data = @"{
  ""Districts"": [ { ""PIN"": ""4321"", ""ClientURL"": ""localhost"", ""lic_ClientNum"": 7, ""lic_Name"": ""Test District"", ""lic_Address"": """", ""lic_CSZ"": """" } ],
  ""Families"": [ { ""UserName"": ""ann"", ""Password"": ""pw"", ""Email"": ""ann@example.com"", ""FamRefNum"": ""1"", ""familyName"": ""Lake"",
    ""Students"": [ { ""StuRefNum"": 11, ""DbBuildingNumber"": 1, ""FirstName"": ""Ida"", ""PictureData"": """" }, { ""StuRefNum"": 12, ""DbBuildingNumber"": 2, ""FirstName"": ""Tom"", ""PictureData"": """" } ] } ],
  ""Assignments"": [
    { ""DayOffset"": 0, ""StuRefNum"": ""11"", ""AssignmentName"": ""Essay"", ""AssignmentDate"": ""2000-01-01T00:00:00"" },
    { ""DayOffset"": 1, ""StuRefNum"": ""12"", ""AssignmentName"": ""Poster"", ""AssignmentDate"": ""2000-01-01T00:00:00"" } ]
}";

        [Fact]
        public async Task LoginThenFilteredAnswerAndLoggedOutForBadKey()
        {
            string dataFile = Path.GetTempFileName();
            File.WriteAllText(dataFile, Data);
            int port = AppSession.FreePort();
            WebApplication service = SchoolService.Program.Start(dataFile, port);
            try
            {
                HttpClient client = new HttpClient();
                string url = "https://localhost:" + port + "/ZENRETIX/ZENRETIXMobileParentService.asmx/";

                JsonNode login = await Post(client, url + "FamilyLogin", null, "userName", "ANN", "password", "pw");
                Assert.Equal(1, (int)login["loggedIn"]);
                Assert.Equal(2, login["dt_StudentsOfParent"].AsArray().Count);

                JsonNode assignments = await Post(client, url + "LoadStudentAssignments", (string)login["AuthKey"], "StuRefNum", "11", "bldgNum", "1");
                Assert.Equal("OK", (string)assignments["statusCode"]);
                JsonNode essay = Assert.Single(assignments["dt_Data"].AsArray());
                Assert.Equal("Essay", (string)essay["AssignmentName"]);
                Assert.Equal(System.DateTime.Today, System.DateTime.Parse((string)essay["AssignmentDate"]));

                JsonNode loggedOut = await Post(client, url + "LoadStudentAssignments", "nokey", "stuRefNum", "11", "bldgNum", "1");
                Assert.Equal("LoggedOut", (string)loggedOut["statusCode"]);
            }
            finally
            {
                await service.StopAsync();
                File.Delete(dataFile);
            }
        }

        static async Task<JsonNode> Post(HttpClient client, string url, string key, params string[] form)
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
            request.Content = new FormUrlEncodedContent(Enumerable.Range(0, form.Length / 2).Select(i => new KeyValuePair<string, string>(form[2 * i], form[2 * i + 1])));
            if (key != null)
            {
                request.Headers.TryAddWithoutValidation("Authorization", "Authorization " + key);
            }
            HttpResponseMessage response = await client.SendAsync(request);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JsonNode.Parse(await response.Content.ReadAsStringAsync());
        }
    }
}
