using System;
using System.Collections.Generic;
using Xamarin.Forms;
using WelviVan.Models;


using Newtonsoft.Json;


using static WelviVan.Helpers.Styles;
using System.Threading.Tasks;
using System.Drawing;
using Xamarin.Essentials;
using Telerik.XamarinForms.Input;
using Telerik.XamarinForms.DataControls.Calendar;



namespace WelviVan.Views.MainApp.MainStudentPages.Academics
{
    class Academic_Common
    {

        /// <summary>
        /// Implements Telerik's IAppointment so an assignment can be placed on a calendar. With
        /// IsAllDay false and no RecurrenceRule, each item is one non-repeating entry.
        /// AssignmentDate is a string here, unlike the DateTime in AssignemntModel.
        /// </summary>
        public class IAssignmentEvents : IAppointment
        {
            public string Title { get; set; }
            public DateTime StartDate { get; set; }
            public DateTime EndDate { get; set; }
            public bool IsAllDay { get; set; } = false;
            public string Detail { get; set; }
            public string Location { get; set; }
            public IRecurrenceRule RecurrenceRule { get; set; } = null;
            public string ImageType { get; set; }
            public string CourseInfo { get; set; } // This is the SchdlMatrRectn, but there is no more SchdlMatrRectn data (Curric,Grd,CrsePrefx,CrseNum,CrseTitle,SchdlSectNum ), returned in the SP, so we need just this
            public string AssignmentName { get; set; }
            public string AssignmentPoints { get; set; }
            public string AssignmentDate { get; set; }
            public string ScoreDisplay { get; set; }
            public string ScoreNote { get; set; }
            public string TeacherName { get; set; }
            public string TeacherEmail { get; set; }

        }


        /// <summary>
        /// Response shapes for the service calls share statusCode plus dt_Data. Newtonsoft fills
        /// properties by matching the JSON keys, so renaming a property leaves it unset.
        /// </summary>
        public class AssignemntItems
        {
            public string statusCode { get; set; }
            public AssignemntModel[] dt_Data { get; set; }
        }



        public class ClassNewsEventsItems
        {
            public string statusCode { get; set; }
            public ClassNewsEvents[] dt_Data { get; set; }
        }
        public class ClassNewsEvents
        {
            public string CourseInfo { get; set; } // This is the SchdlMatrRectn, but there is no more SchdlMatrRectn data (Curric,Grd,CrsePrefx,CrseNum,CrseTitle,SchdlSectNum ), returned in the SP, so we need just this
            public string TeacherName { get; set; }
            public string TeacherEmail { get; set; }
            public string ClassNews { get; set; }
            public DateTime PublishDate { get; set; }
            public string ImageType { get; set; }
            public bool IsNew { get; set; }

        }


        public class ProgressGradesItems
        {
            public string statusCode { get; set; }
            public GradesModel[] dt_Data { get; set; }
        }




        public class TeacherItems
        {
            public string statusCode { get; set; }
            public Teachers[] dt_Data { get; set; }
        }
        public class Teachers
        {
            public string CourseInfo { get; set; } // This is the SchdlMatrRectn, but there is no more SchdlMatrRectn data (Curric,Grd,CrsePrefx,CrseNum,CrseTitle,SchdlSectNum ), returned in the SP, so we need just this
            public string TeacherName { get; set; }
            public string TeacherEmail { get; set; }
            public string TeacherPhoto { get; set; }
        }



        /// <summary>
        /// Returns null, not an empty array, when the status check fails or no rows came back, so
        /// callers must test for null. stuRefNum and bldgNum are sent as the parameter names.
        /// </summary>
        public static async Task<Teachers[]> GetStudentsTeachers(string sturefNum, string buildingNum)
        {

            // We have the input parameters that were passed to be sent to the SP!  
            var REST = DependencyService.Get<RESTModel>();

            // Making a parameters collection, so we can send them to GetJSON for class passing
            List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();
            parameters.Add(new KeyValuePair<string, string>("stuRefNum", sturefNum));
            parameters.Add(new KeyValuePair<string, string>("bldgNum", buildingNum));

            // Call out to the online SP, and get the items in JSON, return the JSON when done.
            TeacherItems result = await REST.GetJSON<TeacherItems>("GetStudentTeachers", parameters);

            // Defaults to "Error" so a response without a statusCode still hands CheckStatus a
            // non-null value.
            String errorVar = "Error";
            if (result.statusCode != null)
                errorVar = result.statusCode.ToString();

            if ((REST.CheckStatus(errorVar)) && (result.dt_Data != null))
                return result.dt_Data;
            else
                return null;

        }



        // @bldgNum int,  @stuRefNum char(12)
        public static async Task<string> LoadStudentTermGPA()
        {

            // We have the input parameters that were passed to be sent to the SP!  
            var REST = DependencyService.Get<RESTModel>();
            // Any failure yields an empty string rather than null, unlike the other loaders here.
            String returnString = "";

            // Making a parameters collection, so we can send them to GetJSON for class passing
            List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();
            // Takes the student from App state, not from arguments, so pStuIndex must be a valid
            // index into pStudentsOfParent.
            parameters.Add(new KeyValuePair<string, string>("stuRefNum", App.pStudentsOfParent[App.pStuIndex].StuRefNum.ToString()));
            parameters.Add(new KeyValuePair<string, string>("bldgNum", App.pStudentsOfParent[App.pStuIndex].DbBuildingNumber.ToString()));

            // Call out to the online SP, and get the items in JSON, return the JSON when done.
            GPADataModel result = await REST.GetJSON<GPADataModel>("LoadStudentTermGPA", parameters);

            String errorVar = "Error";
            if (result.statusCode != null)
                errorVar = result.statusCode.ToString();

            // The length test trims, but Remove works on the untrimmed value and drops its final
            // character, so "3.456" becomes "3.45". A missing or blank value leaves the empty
            // string.
            if ((REST.CheckStatus(errorVar)) && (result.termGPA != null) && (result.termGPA.ToString().Trim().Length > 0))
                returnString = result.termGPA.Remove(result.termGPA.Length - 1);

            return returnString;

        }




        // @bldgNum int,  @stuRefNum char(12)
        public static async Task<AssignemntModel[]> GetStudentAssigments(string sturefNum, string buildingNum)
        {
            

            // We have the input parameters that were passed to be sent to the SP!  
            var REST = DependencyService.Get<RESTModel>();

            // Making a parameters collection, so we can send them to GetJSON for class passing
            List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();
            parameters.Add(new KeyValuePair<string, string>("stuRefNum", sturefNum));
            parameters.Add(new KeyValuePair<string, string>("bldgNum", buildingNum));

            // Call out to the online SP, and get the items in JSON, return the JSON when done.
            AssignemntItems result = await REST.GetJSON<AssignemntItems>("LoadStudentAssignments", parameters);

            String errorVar = "Error";
            if (result.statusCode != null)
                errorVar = result.statusCode.ToString();

            if ((REST.CheckStatus(errorVar)) && (result.dt_Data != null))
                return result.dt_Data;
            else
                return null;




        }


        // @bldgNum int, @stuRefNum char(12) 
        public static async Task<ClassNewsEvents[]> GetStudentClassNews(string sturefNum, string buildingNum)
        {
            

            // We have the input parameters that were passed to be sent to the SP!  
            var REST = DependencyService.Get<RESTModel>();

            // Making a parameters collection, so we can send them to GetJSON for class passing
            List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();
            parameters.Add(new KeyValuePair<string, string>("stuRefNum", sturefNum));
            parameters.Add(new KeyValuePair<string, string>("bldgNum", buildingNum));

            // Call out to the online SP, and get the items in JSON, return the JSON when done.
            ClassNewsEventsItems result = await REST.GetJSON<ClassNewsEventsItems>("GetStudentClassNews", parameters);

            String errorVar = "Error";
            if (result.statusCode != null)
                errorVar = result.statusCode.ToString();

            if ((REST.CheckStatus(errorVar)) && (result.dt_Data != null))
                return result.dt_Data;
            else
                return null;


        }



        // Returns the progress grades of the student for the selected term
        public static async Task<GradesModel[]> GetStudentProgress(string sturefNum, string buildingNum)
        {
            

            // We have the input parameters that were passed to be sent to the SP!  
            var REST = DependencyService.Get<RESTModel>();

            // Making a parameters collection, so we can send them to GetJSON for class passing
            List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();
            parameters.Add(new KeyValuePair<string, string>("stuRefNum", sturefNum));
            parameters.Add(new KeyValuePair<string, string>("bldgNum", buildingNum));
            // Only this call is scoped to a term. It reads the global App.SelectedTermCode at call
            // time, so the request follows whichever term is selected then.
            parameters.Add(new KeyValuePair<string, string>("termCode", App.SelectedTermCode.ToString()));


            // Call out to the online SP, and get the items in JSON, return the JSON when done.
            ProgressGradesItems result = await REST.GetJSON<ProgressGradesItems>("LoadStudentProgressGrades", parameters);

            String errorVar = "Error";
            if (result.statusCode != null)
                errorVar = result.statusCode.ToString();

            if ((REST.CheckStatus(errorVar)) && (result.dt_Data != null))
                return result.dt_Data;
            else
                return null;


        }




    }
}
