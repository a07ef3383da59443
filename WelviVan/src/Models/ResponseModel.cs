/*
 * Generic response wrappers that pair a string status code with typed payloads.
 * ResponseModelExtends drops dt_Data and keeps only TeacherData.
 */
namespace WelviVan.Models
{
    public class ResponseModel<T>
    {
        public string statusCode { get; set; }
        public T dt_Data { get; set; }
        public T TeacherData { get; set; }
    }
    public class ResponseModelExtends<T>
    {
        public string statusCode { get; set; }
        public T TeacherData { get; set; }
    }
}
