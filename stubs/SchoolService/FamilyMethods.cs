// Stand-in for the school's web service: the methods a logged-in family calls, answered from the family's rows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace SchoolService
{
    public partial class ParentService
    {
        JsonObject FamilyAnswer(string method, Dictionary<string, string> form, JsonObject family)
        {
            string famRefNum = Text(family["FamRefNum"]);
            switch (method)
            {
                case "UpdateDeviceToken":
                {
                    family["DeviceToken"] = Arg(form, "deviceToken");
                    foreach (JsonObject row in Rows("DeviceAlertSettings").Where(r => Text(r["FamRefNum"]) == famRefNum && Text(r["DeviceToken"]) == Arg(form, "oldDeviceToken")))
                    {
                        row["DeviceToken"] = Arg(form, "deviceToken");
                    }
                    return Reply("OK", "deviceToken", Arg(form, "deviceToken"));
                }
                case "ReturnVersion":
                {
                    JsonObject reply = data["Version"].DeepClone().AsObject();
                    reply["statusCode"] = "OK";
                    return reply;
                }

                #region Dashboard and school

                case "LoadBuildingInfo":
                    return Reply("OK", "dt_Data", Copy(Rows("Buildings").Where(b => Buildings(family).Contains(Text(b["BuildingNum"])))));
                case "LoadDashboardEvents":
                {
                    // A child's own events, and the school-wide ones (no StuRefNum) of all buildings ("0") or of a child's building.
                    HashSet<string> children = Children(family);
                    HashSet<string> buildings = Buildings(family);
                    JsonArray events = Copy(Rows("Events").Where(e => Text(e["StuRefNum"]) != null ? children.Contains(Text(e["StuRefNum"]))
                        : Text(e["BuildingNum"]) == "0" || buildings.Contains(Text(e["BuildingNum"]))));
                    // The family's unread push messages are listed too, as push notification events (type 9) for everyone.
                    foreach (JsonObject message in Unread(famRefNum))
                    {
                        events.Add(new JsonObject { ["EventType"] = 9, ["BuildingNum"] = "0", ["Title"] = Text(message["title"]), ["Detail"] = Text(message["message"]),
                            ["StartDate"] = Text(message["UpdateDate"]), ["EndDate"] = Text(message["UpdateDate"]) });
                    }
                    return Reply("OK", "dt_Data", events);
                }
                case "CheckUnReadPushNotifications":
                    return Reply("OK", "dt_Data", Copy(Unread(famRefNum)));
                case "UpdatePushNotificationStatus":
                {
                    // dateTime is the message's UpdateDate written in the phone's culture.
                    string sent = Arg(form, "dateTime");
                    if (DateTime.TryParse(sent, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime when) || DateTime.TryParse(sent, Invariant, DateTimeStyles.None, out when))
                    {
                        foreach (JsonObject message in Rows("PushMessages").Where(m => Text(m["FamRefNum"]) == famRefNum && DateTime.Parse(Text(m["UpdateDate"]), Invariant) == when))
                        {
                            message["status"] = 1;
                        }
                    }
                    return Reply("OK", "dt_Data", Copy(Unread(famRefNum)));
                }
                case "LoadDeviceAlertSettings":
                    return Reply("OK", "dt_Data", new JsonArray(DeviceAlerts(family, Arg(form, "DeviceToken")).DeepClone()));
                case "SaveDeviceAlertSettings":
                {
                    JsonObject row = DeviceAlerts(family, Arg(form, "DeviceToken"));
                    row["Email_Alerts"] = Arg(form, "Email_Alerts") == "1" ? 1 : 0;
                    row["PushNotifi_Alerts"] = Arg(form, "PushNotifi_Alerts") == "1" ? 1 : 0;
                    return Reply("OK", "dt_Data", row.DeepClone());
                }

                #endregion

                #region Academics and activities

                case "LoadGradeTerms":
                    return Reply("OK", "dt_Data", Copy(Rows("Terms").Where(t => Buildings(family).Contains(Arg(form, "bldgNum")) && Text(t["BuildingNum"]) == Arg(form, "bldgNum"))));
                case "LoadStudentProgressGrades":
                    return Reply("OK", "dt_Data", Copy(StudentRows(family, form, "Grades").Where(g => Text(g["TermCode"]) == Arg(form, "termCode"))));
                case "LoadStudentTermGPA":
                {
                    JsonObject gpa = StudentRows(family, form, "GPA").LastOrDefault(g => Arg(form, "termCode") == "" || Text(g["TermCode"]) == Arg(form, "termCode"));
                    if (gpa == null)
                    {
                        return Reply("NoData", "termGPA", "");
                    }
                    JsonObject reply = gpa.DeepClone().AsObject();
                    reply["statusCode"] = "OK";
                    return reply;
                }
                case "LoadStudentAssignments":
                    return Reply("OK", "dt_Data", Copy(StudentRows(family, form, "Assignments")));
                case "GetStudentClassNews":
                    return Reply("OK", "dt_Data", Copy(StudentRows(family, form, "ClassNews")));
                case "LoadStudentActivityEvents":
                    return Reply("OK", "dt_Data", Copy(StudentRows(family, form, "Activities")));
                case "GetStudentTeachers":
                {
                    // The child's teachers, each with the child's courses.
                    JsonObject student = Student(family, form);
                    string child = Text(student?["StuRefNum"]);
                    JsonArray teachers = new JsonArray();
                    foreach (JsonObject teacher in Rows("Teachers").Where(t => student != null && Text(t["BuildingNum"]) == Text(student["DbBuildingNumber"])))
                    {
                        List<JsonObject> courses = teacher["TeacherCourseInfo"].AsArray().Select(c => c.AsObject()).Where(c => c["StuRefNums"].AsArray().Any(s => Text(s["StuRefNum"]) == child)).ToList();
                        if (courses.Count > 0)
                        {
                            List<string> names = courses.Select(c => Text(c["CourseInfo"])).Distinct().ToList();
                            teachers.Add(new JsonObject
                            {
                                ["StuRefNum"] = child, ["TeacherName"] = Text(teacher["TeacherName"]), ["TeacherEmail"] = Text(teacher["TeacherEmail"]), ["TeacherPhoto"] = Text(teacher["TeacherPhoto"]),
                                ["CourseInfo"] = new JsonArray(courses.Select(c => (JsonNode)new JsonObject { ["CourseName"] = Text(c["CourseInfo"]), ["Term"] = Text(c["Term"]), ["Period"] = Text(c["Period"]) }).ToArray()),
                                ["Subject1"] = names[0], ["Subject2"] = names.Count > 1 ? names[1] : ""
                            });
                        }
                    }
                    return Reply("OK", "TeacherData", teachers);
                }
                case "FindTeachersExpanded":
                {
                    // Teachers of one of the family's buildings whose name or course contains the expression; each
                    // course lists only the family's children in it.
                    HashSet<string> children = Children(family);
                    string building = Arg(form, "bldgNum");
                    JsonArray found = new JsonArray();
                    foreach (JsonObject teacher in Rows("Teachers").Where(t => Buildings(family).Contains(building) && Text(t["BuildingNum"]) == building))
                    {
                        List<string> courses = teacher["TeacherCourseInfo"].AsArray().Select(c => Text(c["CourseInfo"])).Distinct().ToList();
                        if ((Text(teacher["TeacherName"]) + "\n" + string.Join("\n", courses)).Contains(Arg(form, "expression"), StringComparison.OrdinalIgnoreCase))
                        {
                            JsonObject row = teacher.DeepClone().AsObject();
                            foreach (JsonObject course in row["TeacherCourseInfo"].AsArray())
                            {
                                course["StuRefNums"] = new JsonArray(course["StuRefNums"].AsArray().Where(s => children.Contains(Text(s["StuRefNum"]))).Select(s => s.DeepClone()).ToArray());
                            }
                            row["CourseInfo"] = string.Join("\n", courses);
                            found.Add(row);
                        }
                    }
                    return Reply("OK", "TeacherData", found);
                }

                #endregion

                #region Attendance and alert settings

                case "LoadStudentAttendance":
                    return Reply("OK", "dt_Data", Copy(StudentRows(family, form, "Attendance").OrderByDescending(a => Text(a["Date"]))));
                case "SendStudentAttendanceHotlineData":
                {
                    JsonObject student = Student(family, form);
                    bool allDay = string.Equals(Arg(form, "AllDay"), "True", StringComparison.OrdinalIgnoreCase);
                    if (student == null || !DateTime.TryParse(Arg(form, "StartDateTime"), Invariant, DateTimeStyles.None, out DateTime start)
                        || !DateTime.TryParse(Arg(form, "EndDateTime"), Invariant, DateTimeStyles.None, out DateTime end) || end < start)
                    {
                        return Reply("Invalid");
                    }
                    int days = (end.Date - start.Date).Days + 1;
                    Table("Attendance").Add(new JsonObject
                    {
                        ["StuRefNum"] = Text(student["StuRefNum"]), ["Date"] = start.ToString(DateFormats[0], Invariant), ["EndDate"] = end.ToString(DateFormats[0], Invariant),
                        ["Attendance"] = Arg(form, "Reason"), ["IsPending"] = true, ["SubmitDateTime"] = DateTime.Now.ToString(DateFormats[0], Invariant),
                        ["Duration"] = allDay ? days + (days == 1 ? " Day" : " Days") : (end - start).TotalHours.ToString("0.#", Invariant) + " Hours"
                    });
                    return Reply("OK");
                }
                case "LoadFamilyAlertSettings":
                {
                    JsonObject student = Student(family, form);
                    return Reply("OK", "dt_Data", student == null ? new JsonArray() : new JsonArray(AlertSettings(family, student).DeepClone()));
                }
                case "SaveFamilyAlertSettings":
                {
                    JsonObject student = Student(family, form);
                    if (student == null)
                    {
                        return Reply("NoData");
                    }
                    JsonObject row = AlertSettings(family, student);
                    row["Low_lunch_balance_limit"] = Arg(form, "alert_lunch_balance");
                    foreach (string key in new[] { "IsAbsentCheck", "IsTardyCheck", "IsMissingScoresCheck", "IsSMSMissingScoresCheck", "IsLateScoresCheck", "IsSMSLateScoresCheck" })
                    {
                        row[key] = Arg(form, key);
                    }
                    return Reply("OK");
                }
                case "LoadFamilyGradeAlertSettings":
                    return Reply("OK", "dt_Data", Copy(StudentRows(family, form, "GradeAlerts")));
                case "SaveFamilyGradeAlerts":
                {
                    // data: the rows as the app holds them; only AlertPercentage changes.
                    List<JsonObject> rows = StudentRows(family, form, "GradeAlerts").ToList();
                    foreach (JsonNode item in JsonNode.Parse(Arg(form, "data")).AsArray())
                    {
                        JsonObject row = rows.FirstOrDefault(r => Text(r["AutoSequenceID"]) == Text(item["AutoSequenceID"]));
                        if (row != null)
                        {
                            row["AlertPercentage"] = Text(item["AlertPercentage"]);
                        }
                    }
                    return Reply("OK");
                }

                #endregion

                #region Lunch

                case "LoadFamilyLunchData":
                {
                    // The child's own account, or else the family's account.
                    JsonObject student = Student(family, form);
                    JsonObject account = student == null ? null : LunchAccount(family, Text(student["StuRefNum"]));
                    return Reply("OK", "dt_Data", account == null ? new JsonArray() : new JsonArray(account.DeepClone()));
                }
                case "LoadFoodServiceMenus":
                    return Reply("OK", "dt_Data", Copy(Rows("Menus").Where(m => Text(m["BuildingNum"]) == "0" || Buildings(family).Contains(Text(m["BuildingNum"])))));

                #endregion
            }
            return PaymentAnswer(method, form, family) ?? Reply("Error");
        }

        IEnumerable<JsonObject> Unread(string famRefNum)
        {
            return Rows("PushMessages").Where(m => Text(m["FamRefNum"]) == famRefNum && Text(m["status"]) == "0");
        }

        JsonObject DeviceAlerts(JsonObject family, string deviceToken)
        {
            JsonObject row = Rows("DeviceAlertSettings").FirstOrDefault(r => Text(r["FamRefNum"]) == Text(family["FamRefNum"]) && Text(r["DeviceToken"]) == deviceToken);
            if (row == null)
            {
                row = new JsonObject { ["FamRefNum"] = Text(family["FamRefNum"]), ["DeviceToken"] = deviceToken, ["Email_Alerts"] = 1, ["PushNotifi_Alerts"] = 1 };
                Table("DeviceAlertSettings").Add(row);
            }
            return row;
        }

        JsonObject AlertSettings(JsonObject family, JsonObject student)
        {
            JsonObject row = Rows("AlertSettings").FirstOrDefault(r => Text(r["FamRefNum"]) == Text(family["FamRefNum"]) && Text(r["StuRefNum"]) == Text(student["StuRefNum"]));
            if (row == null)
            {
                row = new JsonObject
                {
                    ["FamRefNum"] = Text(family["FamRefNum"]), ["StuRefNum"] = Text(student["StuRefNum"]), ["Low_lunch_balance_limit"] = "0.00", ["IsAbsentCheck"] = "False", ["IsTardyCheck"] = "False",
                    ["IsMissingScoresCheck"] = "False", ["IsSMSMissingScoresCheck"] = "False", ["IsLateScoresCheck"] = "False", ["IsSMSLateScoresCheck"] = "False"
                };
                Table("AlertSettings").Add(row);
            }
            return row;
        }
    }
}
