// Stand-in for the school's web service (the parent service the app posts forms to) and the district directory:
// every answer is computed from the data file, kept in memory, and the request.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace SchoolService
{
    public partial class ParentService
    {
        static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
        static readonly string[] DateFormats = { "yyyy-MM-ddTHH:mm:ss", "MM/dd/yyyy" };

        readonly JsonObject data;
        readonly string folder;
        readonly Dictionary<string, string> sessions = new Dictionary<string, string>();   // key -> FamRefNum
        readonly object gate = new object();

        public ParentService(string dataFile)
        {
            folder = Path.GetDirectoryName(Path.GetFullPath(dataFile));
            data = JsonNode.Parse(File.ReadAllText(dataFile)).AsObject();
            PlaceDates(data);
        }

        #region Data

        /// <summary>
        /// A row with "DayOffset": n has its dates written on day 0 = 2000-01-01; they move to today + n.
        /// </summary>
        static void PlaceDates(JsonNode node)
        {
            if (node is JsonArray array)
            {
                foreach (JsonNode item in array)
                {
                    PlaceDates(item);
                }
            }
            else if (node is JsonObject row)
            {
                if (row["DayOffset"] != null)
                {
                    TimeSpan shift = DateTime.Today.AddDays(row["DayOffset"].GetValue<int>()) - new DateTime(2000, 1, 1);
                    row.Remove("DayOffset");
                    foreach (string key in row.Select(p => p.Key).ToList())
                    {
                        foreach (string format in DateFormats)
                        {
                            if (row[key] is JsonValue value && value.TryGetValue(out string text) && DateTime.TryParseExact(text, format, Invariant, DateTimeStyles.None, out DateTime date))
                            {
                                row[key] = (date + shift).ToString(format, Invariant);
                            }
                        }
                    }
                }
                foreach (JsonNode item in row.Select(p => p.Value).ToList())
                {
                    PlaceDates(item);
                }
            }
        }

        JsonArray Table(string name)
        {
            if (data[name] == null)
            {
                data[name] = new JsonArray();
            }
            return data[name].AsArray();
        }

        IEnumerable<JsonObject> Rows(string table)
        {
            return Table(table).Select(n => n.AsObject());
        }

        /// <summary>
        /// A value as text: strings as they are, numbers and booleans as written in JSON, null as null.
        /// </summary>
        static string Text(JsonNode node)
        {
            if (node is JsonValue value && value.TryGetValue(out string text))
            {
                return text;
            }
            return node?.ToJsonString();
        }

        static bool IsTrue(JsonNode node)
        {
            return string.Equals(Text(node), "True", StringComparison.OrdinalIgnoreCase);
        }

        static string Arg(Dictionary<string, string> form, string key)
        {
            return form.TryGetValue(key, out string value) ? value : "";
        }

        static JsonArray Copy(IEnumerable<JsonObject> rows)
        {
            return new JsonArray(rows.Select(r => r.DeepClone()).ToArray());
        }

        static JsonObject Reply(string status, string key = null, JsonNode value = null)
        {
            JsonObject reply = new JsonObject { ["statusCode"] = status };
            if (key != null)
            {
                reply[key] = value;
            }
            return reply;
        }

        static string NewId(string prefix)
        {
            return prefix + Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLowerInvariant();
        }

        static IEnumerable<JsonObject> Students(JsonObject family)
        {
            return family["Students"].AsArray().Select(n => n.AsObject());
        }

        static HashSet<string> Children(JsonObject family)
        {
            return Students(family).Select(s => Text(s["StuRefNum"])).ToHashSet();
        }

        static HashSet<string> Buildings(JsonObject family)
        {
            return Students(family).Select(s => Text(s["DbBuildingNumber"])).ToHashSet();
        }

        /// <summary>
        /// The family's child named by stuRefNum, in building bldgNum when the form gives one.
        /// </summary>
        static JsonObject Student(JsonObject family, Dictionary<string, string> form)
        {
            string building = Arg(form, "bldgNum");
            return Students(family).FirstOrDefault(s => Text(s["StuRefNum"]) == Arg(form, "stuRefNum") && (building == "" || Text(s["DbBuildingNumber"]) == building));
        }

        /// <summary>
        /// Rows of a per-student table for the family's child named in the form.
        /// </summary>
        IEnumerable<JsonObject> StudentRows(JsonObject family, Dictionary<string, string> form, string table)
        {
            string child = Text(Student(family, form)?["StuRefNum"]);
            return Rows(table).Where(r => child != null && Text(r["StuRefNum"]) == child);
        }

        JsonObject LunchAccount(JsonObject family, string stuRefNum)
        {
            string famRefNum = Text(family["FamRefNum"]);
            return Rows("LunchAccounts").FirstOrDefault(a => Text(a["FamRefNum"]) == famRefNum && IsTrue(a["IsStudentAccount"]) && Text(a["StuRefNum"]) == stuRefNum)
                ?? Rows("LunchAccounts").FirstOrDefault(a => Text(a["FamRefNum"]) == famRefNum && !IsTrue(a["IsStudentAccount"]));
        }

        JsonObject Customer(JsonObject family, string customerId)
        {
            return Rows("PaymentCustomers").FirstOrDefault(c => Text(c["FamRefNum"]) == Text(family["FamRefNum"]) && (customerId == "" || Text(c["CustomerPaymentID"]) == customerId));
        }

        #endregion

        public JsonObject FileReply(string id)
        {
            JsonObject file;
            lock (gate)
            {
                file = Rows("Files").FirstOrDefault(f => Text(f["Id"]) == id);
            }
            if (file == null)
            {
                return null;
            }
            string content = file["Path"] != null ? Convert.ToBase64String(File.ReadAllBytes(Path.Combine(folder, Text(file["Path"])))) : Text(file["data"]);
            return new JsonObject { ["status"] = "OK", ["datatype"] = Text(file["datatype"]), ["data"] = content };
        }

        public JsonObject Call(string method, Dictionary<string, string> form, string authorization)
        {
            lock (gate)
            {
                try
                {
                    return Answer(method, form, authorization);
                }
                catch (Exception e)
                {
                    Console.WriteLine(method + ": " + e.Message);
                    return Reply("Error");
                }
            }
        }

        JsonObject District(Dictionary<string, string> form)
        {
            return Rows("Districts").FirstOrDefault(d => Text(d["PIN"]) == Arg(form, "siteCode"));
        }

        JsonObject Answer(string method, Dictionary<string, string> form, string authorization)
        {
            switch (method)
            {
                case "ReturnSiteCodeData":
                {
                    JsonObject district = District(form);
                    JsonArray sites = new JsonArray();
                    if (district != null)
                    {
                        sites.Add(new JsonObject { ["ClientID"] = Text(district["lic_ClientNum"]), ["ClientName"] = Text(district["lic_Name"]), ["ClientURL"] = Text(district["ClientURL"]) });
                    }
                    return Reply(district == null ? "NoData" : "OK", "dt_Data", sites);
                }
                case "ReturnSiteData":
                {
                    JsonObject district = District(form);
                    if (district == null)
                    {
                        return Reply("NoData");
                    }
                    JsonObject reply = Reply("OK");
                    foreach (string key in new[] { "lic_ClientNum", "lic_Name", "lic_Address", "lic_CSZ" })
                    {
                        reply[key] = district[key].DeepClone();
                    }
                    return reply;
                }
                case "FamilyLogin":
                {
                    JsonObject family = Rows("Families").FirstOrDefault(f => string.Equals(Text(f["UserName"]), Arg(form, "userName"), StringComparison.OrdinalIgnoreCase));
                    if (family == null || Text(family["Password"]) != Arg(form, "password"))
                    {
                        return new JsonObject { ["statusCode"] = "OK", ["loggedIn"] = 0, ["message"] = "The user name or password is incorrect." };
                    }
                    string key = NewId("");
                    sessions[key] = Text(family["FamRefNum"]);
                    return new JsonObject
                    {
                        ["statusCode"] = "OK", ["loggedIn"] = 1, ["message"] = "", ["FamRefNum"] = Text(family["FamRefNum"]), ["familyName"] = Text(family["familyName"]),
                        ["AuthKey"] = key, ["AuthToken"] = key, ["dt_StudentsOfParent"] = family["Students"].DeepClone()
                    };
                }
                case "FamilyPasswordReset":
                {
                    string email = Arg(form, "emailAddress");
                    JsonObject family = Rows("Families").FirstOrDefault(f => string.Equals(Text(f["Email"]), email, StringComparison.OrdinalIgnoreCase)
                        && (Arg(form, "lastName") == "" || string.Equals(Text(f["familyName"]), Arg(form, "lastName"), StringComparison.OrdinalIgnoreCase)));
                    return new JsonObject
                    {
                        ["statusCode"] = family == null ? "NoData" : "OK",
                        ["Message"] = family == null ? "No family account uses the e-mail address " + email + "." : "Your user name and a link to reset your password have been sent to " + email + "."
                    };
                }
            }

            string session = authorization != null && authorization.StartsWith("Authorization ") ? authorization.Substring("Authorization ".Length).Trim() : "";
            JsonObject fam = sessions.TryGetValue(session, out string famRefNum) ? Rows("Families").FirstOrDefault(f => Text(f["FamRefNum"]) == famRefNum) : null;
            if (fam == null)
            {
                return Reply("LoggedOut");
            }
            return FamilyAnswer(method, form, fam);
        }
    }
}
