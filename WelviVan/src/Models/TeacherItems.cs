/*
 * Response shape pairing a status code with an array of TeacherModel records.
 */
namespace WelviVan.Models
{
    public class TeacherItems
    {
        public string statusCode { get; set; }
        public TeacherModel[] TeacherData { get; set; }
    }
}
