/*
 * Plain data shapes used by the app, with almost no behaviour of their own. Most response types
 * pair a statusCode string with a dt_Data array of row objects, so a caller checks statusCode and
 * then walks dt_Data. The only computed member is StudentsOfParent.imageSource, which turns a
 * base64 PictureData string into a Xamarin.Forms image, or into a bundled placeholder when the
 * string is empty. The same entity shows up in several shapes with different member types, such as
 * StudentID as string in StudentList but int in StuInfo, so values need converting when copied
 * between shapes. No type holds shared state or needs its members set in any order.
 */
using System;

namespace WelviVan.Models
{
    /// <summary>
    /// Flat record with no dt_Data wrapper. The lic_ prefixed names are kept as they stand. Each
    /// string stays null until assigned, and lic_ClientNum stays 0.
    /// </summary>
    public class ReturnSiteData
    {
        public string statusCode { get; set; }
        public int lic_ClientNum { get; set; }
        public string lic_Name { get; set; }
        public string lic_Address { get; set; }
        public string lic_CSZ { get; set;}
    }

    /// <summary>
    /// loggedIn is an int, not a bool, so callers test it against a number. AuthKey and AuthToken
    /// are two separate strings, and nothing here links them.
    /// </summary>
    public class LoginReturn
    {
        public int loggedIn { get; set; }
        public string message { get; set; }
        public string FamRefNum { get; set; }

        public string familyName { get; set; }
        /// <summary>
        /// Stays null until assigned, so code that loops over a family's students must check for
        /// null before iterating.
        /// </summary>
        public StudentsOfParent[]  dt_StudentsOfParent { get; set; }
        public string AuthKey { get; set; }

        public string AuthToken { get; set; }

    }

    /// <summary>
    /// Reference numbers and grade are held as long here, while StuInfo and StudentList use int for
    /// Grade. Keep this in mind when comparing values across the two shapes.
    /// </summary>
    public class StudentsOfParent
    {
        public long StuRefNum { get; set; }
        public string StudentID { get; set; }
        public long DbBuildingNumber { get; set; }
        public long Grade { get; set; }
        public string StuRefBuilding { get; set; }
        public string StuRefBuildingGrade { get; set; }
        public string FullName { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public bool IsMember { get; set; }
        public string PictureData { get; set; }
        /// <summary>
        /// Read-only and computed on every get, with no caching, so each read builds a new
        /// ImageSource object from the current PictureData.
        /// </summary>
        public Xamarin.Forms.ImageSource imageSource
        {
            get
            {
                // Both null and "" take the placeholder branch. A string of only spaces does not,
                // and it goes on to base64 decoding.
                if (string.IsNullOrEmpty(PictureData))
                {
                    // The asset is looked up by this exact file name, so renaming the image means
                    // changing this string too.
                    return Xamarin.Forms.ImageSource.FromFile("NoPhoto.png");
                }
                else
                {
                    // Decoding is deferred inside the lambda. Convert.FromBase64String runs only
                    // when the image loader calls the factory, and it runs again, with a fresh
                    // MemoryStream, each time the factory is called. Invalid base64 therefore
                    // throws a FormatException during image loading, not when this property is
                    // read. Every 4 base64 characters give at most 3 bytes.
                    return Xamarin.Forms.ImageSource.FromStream(() => new System.IO.MemoryStream(Convert.FromBase64String(PictureData)));
                }
            }
        }
    }



    /// <summary>
    /// Wrapper around a list of StudentList rows.
    /// </summary>
    public class Student
    {
        public string statusCode { get; set; }
        public StudentList[] dt_Data { get; set; }
    }
    

    /// <summary>
    /// A lighter student row. Here IsMember is an int rather than the bool used by StudentsOfParent
    /// and StuInfo. Grade (int) and DisplayGrade (string) are kept separately, and nothing in this
    /// file converts one into the other.
    /// </summary>
    public class StudentList
    {
        public string StudentID { get; set; }
        public long StuRefNum { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string FullName { get; set; }
        public string FullNameID { get; set; }
        public int IsMember { get; set; }
        public int Grade { get; set; }
        public string DisplayGrade { get; set; }
        /// <summary>
        /// Unlike StudentsOfParent, this class has no image helper, so any consumer of this
        /// PictureData must decode it itself.
        /// </summary>
        public string PictureData { get; set; }
     }
    
     /// <summary>
     /// Wrapper whose dt_Data holds StuInfo detail rows.
     /// </summary>
     public class StudentInfo
     {
        public string statusCode { get; set; }
        public StuInfo[] dt_Data  { get; set; }
     }
    
     /// <summary>
     /// Full student detail. Many members are typed object and accept a value of any type. The int
     /// and bool members default to 0 and false when unset, so an unset value cannot be told apart
     /// from a real zero.
     /// </summary>
     public class StuInfo
     {
        public int StudentID { get; set; }
        public long StuRefNum { get; set; }
        public string FullName { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string Gender { get; set; }
        public int DbBuildingNumber { get; set; }
        public int Grade { get; set; }
        public object AccountableBuilding { get; set; }
        public int Homeroom { get; set; }
        public string LockerNumber { get; set; }
        public object LockerCombination { get; set; }
        public string MarssAlternateID { get; set; }
        public object BusNumber { get; set; }
        public int KindergartenGroup { get; set; }
        public bool IsMember { get; set; }
        public int IncludeInAttendance { get; set; }
        /// <summary>
        /// Kept as a raw string. No date parsing happens in this class.
        /// </summary>
        public string DateOfBirth { get; set; }
        public object CurrentAge { get; set; }
        public string Comments { get; set; }
        public object ConfidentialComments { get; set; }
        public object TeacherComments { get; set; }
        public object Username { get; set; }
        public string Password { get; set; }
        public object EmailAddress { get; set; }
        public object EmailAddress2 { get; set; }
      }
    
      /// <summary>
      /// Wrapper whose dt_Data holds ContactDataMain rows.
      /// </summary>
      public class ContactData
      {
            public string statusCode { get; set; }
            public ContactDataMain[] dt_Data { get; set; }
      }

      /// <summary>
      /// Family contact record laid out flat. It has eight email members and eight numbered phone
      /// slots, and each slot has nine members (type, number, description, ID, SMS flag, gateway
      /// and three category flags). Code that reaches slot n must name that slot's property
      /// directly, and adding a ninth slot means adding nine new properties.
      /// </summary>
      public class ContactDataMain
      {
            /// <summary>
            /// The only strongly typed member. Every other member is object, so the caller must
            /// cast or call ToString before using those values as text or numbers.
            /// </summary>
            public long FamRefNum { get; set; }
            public object Title { get; set; }
            public object FirstName { get; set; }
            public object LastName { get; set; }
            public object ContactName { get; set; }
            public object Address { get; set; }
            public object Address2 { get; set; }
            public object City { get; set; }
            public object State { get; set; }
            public object Zip { get; set; }
            public object CSZ { get; set; }
            public object Email { get; set; }
            public object Email2 { get; set; }
            public object Email3 { get; set; }
            public object Email4 { get; set; }
            public object Email5 { get; set; }
            public object Email6 { get; set; }
            public object Email7 { get; set; }
            public object Email8 { get; set; }
            public object SupervisorPassword { get; set; }
            public object UpdateDate { get; set; }
            /// <summary>
            /// First of the numbered phone slots. Slots 2 to 8 repeat the same nine names with only
            /// the suffix changed.
            /// </summary>
            public object Phone_Type_1 { get; set; }
            public object Phone_Number_1 { get; set; }
            public object Phone_Description_1 { get; set; }
            public object Phone_ID_1 { get; set; }
            public object Phone_IsSMS_1 { get; set; }
            public object Phone_SMS_Gateway_1 { get; set; }
            public object Phone_IsEmergency_1 { get; set; }
            public object Phone_IsStudentRelated_1 { get; set; }
            public object Phone_IsGeneralInfo_1 { get; set; }
            public object Phone_Type_2 { get; set; }
            public object Phone_Number_2 { get; set; }
            public object Phone_Description_2 { get; set; }
            public object Phone_ID_2 { get; set; }
            public object Phone_IsSMS_2 { get; set; }
            public object Phone_SMS_Gateway_2 { get; set; }
            public object Phone_IsEmergency_2 { get; set; }
            public object Phone_IsStudentRelated_2 { get; set; }
            public object Phone_IsGeneralInfo_2 { get; set; }
            public object Phone_Type_3 { get; set; }
            public object Phone_Number_3 { get; set; }
            public object Phone_Description_3 { get; set; }
            public object Phone_ID_3 { get; set; }
            public object Phone_IsSMS_3 { get; set; }
            public object Phone_SMS_Gateway_3 { get; set; }
            public object Phone_IsEmergency_3 { get; set; }
            public object Phone_IsStudentRelated_3 { get; set; }
            public object Phone_IsGeneralInfo_3 { get; set; }
            public object Phone_Type_4 { get; set; }
            public object Phone_Number_4 { get; set; }
            public object Phone_Description_4 { get; set; }
            public object Phone_ID_4 { get; set; }
            public object Phone_IsSMS_4 { get; set; }
            public object Phone_SMS_Gateway_4 { get; set; }
            public object Phone_IsEmergency_4 { get; set; }
            public object Phone_IsStudentRelated_4 { get; set; }
            public object Phone_IsGeneralInfo_4 { get; set; }
            public object Phone_Type_5 { get; set; }
            public object Phone_Number_5 { get; set; }
            public object Phone_Description_5 { get; set; }
            public object Phone_ID_5 { get; set; }
            public object Phone_IsSMS_5 { get; set; }
            public object Phone_SMS_Gateway_5 { get; set; }
            public object Phone_IsEmergency_5 { get; set; }
            public object Phone_IsStudentRelated_5 { get; set; }
            public object Phone_IsGeneralInfo_5 { get; set; }
            public object Phone_Type_6 { get; set; }
            public object Phone_Number_6 { get; set; }
            public object Phone_Description_6 { get; set; }
            public object Phone_ID_6 { get; set; }
            public object Phone_IsSMS_6 { get; set; }
            public object Phone_SMS_Gateway_6 { get; set; }
            public object Phone_IsEmergency_6 { get; set; }
            public object Phone_IsStudentRelated_6 { get; set; }
            public object Phone_IsGeneralInfo_6 { get; set; }
            public object Phone_Type_7 { get; set; }
            public object Phone_Number_7 { get; set; }
            public object Phone_Description_7 { get; set; }
            public object Phone_ID_7 { get; set; }
            public object Phone_IsSMS_7 { get; set; }
            public object Phone_SMS_Gateway_7 { get; set; }
            public object Phone_IsEmergency_7 { get; set; }
            public object Phone_IsStudentRelated_7 { get; set; }
            public object Phone_IsGeneralInfo_7 { get; set; }
            public object Phone_Type_8 { get; set; }
            public object Phone_Number_8 { get; set; }
            public object Phone_Description_8 { get; set; }
            public object Phone_ID_8 { get; set; }
            public object Phone_IsSMS_8 { get; set; }
            public object Phone_SMS_Gateway_8 { get; set; }
            public object Phone_IsEmergency_8 { get; set; }
            public object Phone_IsStudentRelated_8 { get; set; }
            public object Phone_IsGeneralInfo_8 { get; set; }
        }

        /// <summary>
        /// Wrapper whose dt_Data holds ContactInfo rows.
        /// </summary>
        public class StuContactInfo
        {
            public string statusCode { get; set; }
            public ContactInfo[] dt_Data { get; set; }
        }

        /// <summary>
        /// Links a student (StuRefNum) to a family (FamRefNum, plus FamilyNumber as an int). Unlike
        /// ContactDataMain, it carries one Phone and one Email instead of numbered slots.
        /// </summary>
        public class ContactInfo
        {
            public long StuRefNum { get; set; }
            public int FamilyNumber { get; set; }
            public long FamRefNum { get; set; }
            public object Description { get; set; }
            public object FullDescription { get; set; }
            public object ContactName { get; set; }
            public object Address { get; set; }
            public object Address2 { get; set; }
            public object CSZ { get; set; }
            public object Email { get; set; }
            public object Phone { get; set; }
            public object SupervisorPassword { get; set; }
        }



        /// <summary>
        /// Wrapper whose dt_Data holds StuPhoto rows.
        /// </summary>
        public class StudentPhoto
        {
            public string statusCode { get; set; }
            public StuPhoto[] dt_Data { get; set; }
        }
        /// <summary>
        /// PictureData comes with a FileType string. The decoder in StudentsOfParent takes no file
        /// type, so this value is not used by that path.
        /// </summary>
        public class StuPhoto
        {
            public string PictureData { get; set; }
            public string FileType { get; set; }

        }
    



        /// <summary>
        /// Wrapper whose dt_Data holds Buildings rows.
        /// </summary>
        public class BuildingData
        {
            public string statusCode { get; set; }
            public Buildings[] dt_Data { get; set; }
        }

        /// <summary>
        /// BuildingNumber is a string here, but BuildingDataCommon.BuildingNum and
        /// StuInfo.DbBuildingNumber are ints. Matching these values requires a conversion.
        /// </summary>
        public class Buildings
        {
            public string BuildingNumber { get; set; }
            public string BuildingName { get; set; }
            public int BuildingClientNumber { get; set; }
        }

        /// <summary>
        /// Wrapper whose dt_Data holds GradeLevels rows.
        /// </summary>
        public class GradeLevelData
        {
            public string statusCode { get; set; }
            public GradeLevels[] dt_Data { get; set; }
        }
        
        /// <summary>
        /// Grade and GradeNumber are strings, so ordering rows by them compares text, and "10"
        /// sorts before "2". SortOrder is the only numeric key for ordering.
        /// </summary>
        public class GradeLevels
        {
            public string Grade { get; set; }
            public string GradeNumber { get; set; }
            public int SortOrder { get; set; }
        }

        /// <summary>
        /// Wrapper whose dt_Data holds Courses rows.
        /// </summary>
        public class CourseData
        {
            public string statusCode { get; set; }
            public Courses[] dt_Data { get; set; }
        }
        
        /// <summary>
        /// CourseNum is an int, while SendMessageClass.course_number is a string, so the value has
        /// to be converted when a message is built.
        /// </summary>
        public class Courses
        {
            public int CourseNum { get; set; }
            public string CourseName { get; set; }
        }

        /// <summary>
        /// Wrapper whose dt_Data holds Activities rows.
        /// </summary>
        public class ActivityData
        {
            public string statusCode { get; set; }
            public Activities[] dt_Data { get; set; }
        }
        
        /// <summary>
        /// AutoSequenceID is an int. SendMessageClass.activity_sequence_id carries the same kind of
        /// id as a string.
        /// </summary>
        public class Activities
        {
            public int AutoSequenceID { get; set; }
            public string ActivityCode { get; set; }
            public string ActivityName { get; set; }
        }

        /// <summary>
        /// Wrapper whose dt_Data holds BusRoutes rows.
        /// </summary>
        public class BusData
        {
            public string statusCode { get; set; }
            public BusRoutes[] dt_Data { get; set; }
        }
       
        /// <summary>
        /// Single string member. SendMessageClass has a member with the same name, RouteBusNumber.
        /// </summary>
        public class BusRoutes
        {
            public string RouteBusNumber { get; set; }
        }

        /// <summary>
        /// Unlike the other wrappers, this one uses public fields instead of properties, so code
        /// that enumerates properties will not find these two members. Its dt_Data is a single
        /// object, not an array.
        /// </summary>
        public class MessageCenterSettingsData
        {
            public String statusCode;
            public PhoneSMSSettings dt_Data;
        }

            /// <summary>
            /// IsEnabled and IsSMSOnly are ints used as flags, so callers compare them against
            /// numbers rather than treating them as bools.
            /// </summary>
            public class PhoneSMSSettings
            {
                public int IsEnabled { get; set; }
                public int IsSMSOnly { get; set; }
                public string AccountSid { get; set; }
                public string AuthToken { get; set; }
                public string PhoneNumber { get; set; }
                public string AccessCode { get; set; }
                public string DefaultVoice { get; set; }
                public string CallerIDNum { get; set; }
                public string AppUrl { get; set; }
            }



        /// <summary>
        /// Wrapper whose dt_Data holds SavedRecordings rows.
        /// </summary>
        public class RecordingData
        {
            public string statusCode { get; set; }

            public SavedRecordings[] dt_Data { get; set; }
        }
        /// <summary>
        /// AutoSequenceID is an int, while SendMessageClass.recordingID is a string.
        /// </summary>
        public class SavedRecordings
        {
            public int AutoSequenceID { get; set; }
            public string RecordingName { get; set; }
            public string RecordUrl { get; set; }       
        }

        /// <summary>
        /// Used as the single dt_Data object of SentMessageData, not as an array element.
        /// </summary>
        public class SentMessage
        {
            public string status { get; set; }
            public string message { get; set; }
        }

        /// <summary>
        /// statusCode is typed Object here, unlike the string in every other wrapper, so a
        /// comparison with a string needs a cast or ToString first.
        /// </summary>
        public class LogMessageData
        {
            public Object statusCode { get; set; }
            public MessageLogs[] dt_Data { get; set; }
        }

        /// <summary>
        /// UpdateDate and Time are separate strings. Any combined timestamp has to be built by the
        /// caller.
        /// </summary>
        public class MessageLogs
        {
            public string FamName { get; set; }
            public string ToNumber { get; set; }
            public string Status { get; set; }
            public string ZENRETIXUser { get; set; }
            public string SendLocation { get; set; }
            public string UpdateDate { get; set; }
            public string Time { get; set; }
        }

        /// <summary>
        /// dt_Data holds one SentMessage, not an array.
        /// </summary>
        public class SentMessageData
        {
            public string statusCode { get; set; }

            public SentMessage dt_Data { get; set; }
        }

        /// <summary>
        /// Every member is a string, including numeric ids, the yes/no options and the scheduled
        /// time, so callers format all values as text. The grade, student and advisor from/to pairs
        /// each describe a range. Any member that is not set stays null.
        /// </summary>
        public class SendMessageClass
        {
            public string grade_from { get; set; }
            public string grade_to { get; set; }
            public string student_from { get; set; }
            public string student_to { get; set; }
            public string advisor_from { get; set; }
            public string advisor_to { get; set; }
            public string course_number { get; set; }
            public string activity_sequence_id { get; set; }
            public string RouteBusNumber { get; set; }
            public string buildingNum { get; set; }
            public string IsEmergency { get; set; }
            public string IsStudentRelated { get; set; }
            public string IsGeneralInfo { get; set; }
            public string email_primary_contact { get; set; }
            public string Contacts_Only { get; set; }
            public string Primary_Contacts_Only { get; set; }
            public string Message_Students { get; set; }
            public string email_Students { get; set; }
            public string sms_message { get; set; }
            public string phone_message { get; set; }
            public string recordingID { get; set; }
            public string reply_to_address { get; set; }
            public string subject { get; set; }
            public string email_message { get; set; }
            public string selectedMesgType { get; set; }
            public string selected { get; set; }
            /// <summary>
            /// current_school_year is free text here. Nothing in this class checks its format.
            /// </summary>
            public string current_school_year { get; set; }
            public string ZENRETIXUserName { get; set; }
            public string scheduledTime { get; set; }
            public string sendit { get; set; }
    }

    /// <summary>
    /// Wrapper whose dt_Data holds StudentAttendance rows.
    /// </summary>
    public class AttendanceData
    {
        public string statusCode { get; set; }
        public StudentAttendance[] dt_Data { get; set; }
    }

    /// <summary>
    /// Date and EndDate are non-nullable DateTime values, so when unset they hold
    /// default(DateTime), not null. SubmitDateTime is nullable, so a missing submit time can be
    /// told apart from a real one.
    /// </summary>
    public class StudentAttendance
    {
        public DateTime Date { get; set; }
        public string Attendance { get; set; }
        public bool IsPending { get; set; }
        public DateTime EndDate { get; set; }
        public DateTime? SubmitDateTime { get; set; }
        /// <summary>
        /// Duration is kept as text, not as a TimeSpan or a number.
        /// </summary>
        public string Duration { get; set; }
       
    }

    /// <summary>
    /// Wrapper whose dt_Data holds StudentSchedule rows.
    /// </summary>
    public class ScheduleData
    {
        public string statusCode { get; set; }
        public StudentSchedule[] dt_Data { get; set; }
    }

    /// <summary>
    /// Period is the only numeric member. Term, days, teacher and room are plain strings.
    /// </summary>
    public class StudentSchedule
    {
        public int Period { get; set; }
        public string CourseName { get; set; }
        public string TermName { get; set; }
        public string DaysGrid { get; set; }
        public string Teacher { get; set; }
        public string Room { get; set; }
    }

    /// <summary>
    /// Wrapper whose dt_Data holds AttendanceTotals rows.
    /// </summary>
    public class AttendanceTotalsData
    {
        public string statusCode { get; set; }
        public AttendanceTotals[] dt_Data { get; set; }
    }

    /// <summary>
    /// Count is an int, but the membership, attendance and absence figures are doubles, so they can
    /// hold fractional values. Date is a string.
    /// </summary>
    public class AttendanceTotals
    {
        public string Date { get; set; }
        public int Count { get; set; }
        public double Member { get; set; }
        public double Attend { get; set; }
        public double AbsE { get; set; }
        public double AbsU { get; set; }
        public double AbsT { get; set; }
        public double PercentAtt { get; set; }
        public double ADA { get; set; }
    }

    /// <summary>
    /// Wrapper whose dt_Data holds MealsServedTotals rows.
    /// </summary>
    public class MealsServedTotalsData
    {
        public string statusCode { get; set; }
        public MealsServedTotals[] dt_Data { get; set; }
    }

    /// <summary>
    /// Whole-number breakfast and lunch counts, keyed by a date string.
    /// </summary>
    public class MealsServedTotals
    {
        public string Date { get; set; }
        public int Breakfast { get; set; }
        public int Lunch { get; set; }
    }

    /// <summary>
    /// Wrapper whose dt_Data holds StudentCommunication rows.
    /// </summary>
    public class CommunicationData
    {
        public string statusCode { get; set; }
        public StudentCommunication[] dt_Data { get; set; }
    }

    /// <summary>
    /// dDate, dTime and UpdateDate are all strings. No date parsing happens here.
    /// </summary>
    public class StudentCommunication
    {
        public int AutoSequenceID { get; set; }
        public long StuRefNum { get; set; }
        public string dDate { get; set; }
        public string dTime { get; set; }
        public string ReportingPerson { get; set; }
        public string Reason { get; set; }
        public string Action { get; set; }
        public string Detail { get; set; }
        public string UpdateDate { get; set; }
    }


    /// <summary>
    /// Wrapper whose dt_Data holds PushMessages rows.
    /// </summary>
    public class PushMessageData
    {
        public string statusCode { get; set; }
        public PushMessages[] dt_Data { get; set; }
    }

    /// <summary>
    /// status is an int, while the wrappers' statusCode values are strings.
    /// </summary>
    public class PushMessages
    {
        public string title { get; set; }
        public string message { get; set; }
        public int status { get; set; }

        public string UpdateDate { get; set; }
    }

    /// <summary>
    /// Holds a Xamarin.Forms FormattedString, a UI text type, next to a bool. It has no statusCode.
    /// </summary>
    public class ReturnVersionData
    {
        public bool isUptodate { get; set; }
        public Xamarin.Forms.FormattedString Message { get; set; }
    }

    /// <summary>
    /// BuildDate and MobileVersion are strings, so comparing versions with them compares text.
    /// </summary>
    public class ReturnVersion
    {
        public string BuildDate { get; set; }
        public string MobileVersion { get; set; }
    }

    /// <summary>
    /// Wrapper whose dt_Data holds SiteData rows.
    /// </summary>
    public class ReturnSiteCodeData
    {
        public string statusCode { get; set; }
        public SiteData[] dt_Data { get; set; }
    }
    
    /// <summary>
    /// ClientID is a string, while ReturnSiteData.lic_ClientNum is an int.
    /// </summary>
    public class SiteData
    {
        public string ClientID { get; set; }
        public string ClientName { get; set; }
        public string ClientURL { get; set; }
    }
    

    /// <summary>
    /// Wrapper whose dt_Data holds Events rows.
    /// </summary>
    public class EventData
    {
        public string statusCode { get; set; }
        public Events[] dt_Data { get; set; }
    }

    /// <summary>
    /// StuRefNum is a string here but a long in the student types. StartDate and EndDate are
    /// non-nullable DateTime values, and Location is an object.
    /// </summary>
    public class Events
    {
        public string StuRefNum { get; set; }
        public string Title { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string Detail { get; set; }
        public object Location { get; set; }
        public int EventType { get; set; }
        public string BuildingNum { get; set; }
        public string ContactPhone { get; set; }
        public string TeacherName { get; set; }
        public string TeacherEmail { get; set; }
        public string CourseName { get; set; }
    }

    /// <summary>
    /// Wrapper whose dt_Data holds TermData rows.
    /// </summary>
    public class TermItems
    {
        public string statusCode { get; set; }
        public TermData[] dt_Data { get; set; }
    }

    /// <summary>
    /// All three members are strings, including SelectedTerm.
    /// </summary>
    public class TermData
    {
        public string TermCodeDesc { get; set; }
        public string TermCodeValue { get; set; }
        public string SelectedTerm { get; set; }
    }

    /// <summary>
    /// Carries deviceToken next to statusCode, with no dt_Data.
    /// </summary>
    public class TokenUpdate
    {
        public string statusCode { get; set; }
        public string deviceToken { get; set; }

    }

    /// <summary>
    /// Carries a single Message string next to statusCode.
    /// </summary>
    public class ReturnGenericMessage
    {
        public string statusCode { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Carries only statusCode, the same shape as FaildedReturn.
    /// </summary>
    public class ReturnStatus
    {
        public string statusCode { get; set; }
    }

    /// <summary>
    /// Wrapper whose dt_Data holds BuildingDataCommon rows.
    /// </summary>
    public class ReturnBuildingData
    {
        
        public string statusCode { get; set; }

        public BuildingDataCommon[] dt_Data { get; set; }
    }
    /// <summary>
    /// Most Is*URL flags are Int16, but IsBreakfastMenuURL is an int. Each flag sits next to the
    /// string it describes. The four custom links are numbered description/URL pairs.
    /// </summary>
    public class BuildingDataCommon
    {
        public int BuildingNum { get; set; }
        public string SchoolName { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Phone { get; set; }
        public string Fax { get; set; }
        public Int16 IsPeriodAttendanceHotline { get; set; }
        public string PhotoFileID { get; set; }
        public string MapFileID { get; set; }
        public string BellFileID { get; set; }
        public string HandBookFileID { get; set; }
        public Int16 IsLunchMenuURL { get; set; }
        public string LunchMenu { get; set; }

        public Int16 IsCalendarURL { get; set; }
        public string SchoolCalendar { get; set; }
        public string WebSite { get; set; }
        public int IsBreakfastMenuURL { get; set; }
        public string BreakfastMenu { get; set; }
        public string CustomLinkDescription1 { get; set; }
        public string CustomLinkURL1 { get; set; }
        public string CustomLinkDescription2 { get; set; }
        public string CustomLinkURL2 { get; set; }
        public string CustomLinkDescription3 { get; set; }
        public string CustomLinkURL3 { get; set; }
        public string CustomLinkDescription4 { get; set; }
        public string CustomLinkURL4 { get; set; }
        /// <summary>
        /// Settable, unlike the computed imageSource in StudentsOfParent. Nothing in this class
        /// fills it, so it stays null until a caller assigns it.
        /// </summary>
        public Xamarin.Forms.ImageSource ImageSource{ get; set;}
    }

    /// <summary>
    /// Carries only statusCode. The class name is kept as it stands.
    /// </summary>
    public class FaildedReturn
    {
        public string statusCode { get; set; }
    }



}
