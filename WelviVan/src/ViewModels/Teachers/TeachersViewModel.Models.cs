/*
 * Fetches teachers that match a search expression from the FindTeachersExpanded service and fills
 * in display fields on each teacher before returning the array. While the view model is busy the
 * call is skipped and an empty array is returned. Otherwise IsBusy is set for the request and
 * cleared in finally. Each teacher's course entries are walked to collect distinct student
 * numbers, pick up to two distinct subjects and build a one-entry bindable course list. An
 * exception, a failed status check or missing TeacherData all give an empty array, never null.
 */
using WelviVan.Helpers;
using WelviVan.Models;
using WelviVan.Views.MainApp.Teachers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace WelviVan.ViewModels.Teachers
{
    public partial class TeachersViewModel : BaseViewModel
    {
        /// <summary>
        /// buildingRef defaults to null and is sent as the bldgNum parameter either way; the family
        /// reference always comes from App.pFamRefNum.
        /// </summary>
        async Task<TeacherModel[]> GetTeachers(string filterString, string buildingRef = null)
        {
            if (IsBusy)
            {
                var queue = new List<TeacherModel>();
                return queue.ToArray();
            }

            if (!IsBusy)
            {
                IsBusy = true;
            }

            try
            {
                    // The REST helper comes from the Xamarin.Forms DependencyService, so a
                    // RESTModel must be registered before this runs.
                    var rest = DependencyService.Resolve<RESTModel>();
                    var queryParameters = new List<KeyValuePair<string, string>>
                                     {
                                        new KeyValuePair<string, string>("expression", filterString),
                                        new KeyValuePair<string, string>("famRefNum", App.pFamRefNum),
                                        new KeyValuePair<string, string>("bldgNum", buildingRef),
                                     };

                    var result = await rest.GetJSON<TeacherItems>("FindTeachersExpanded", queryParameters);
                    // A response with no statusCode is passed to CheckStatus as "Error".
                    var status = "Error";

                    if (result.statusCode != null)
                        status = result.statusCode.ToString();

                    if (rest.CheckStatus(status) && result.TeacherData != null)
                    {
                        foreach (var item in result.TeacherData)
                        {
                            foreach (var item2 in item.TeacherCourseInfo)
                            {
                                if (item2.StuRefNums != null)
                                {
                                    foreach (var item3 in item2.StuRefNums)
                                    {
                                        // A student enrolled in two of the same teacher's courses
                                        // appears in both entries but is added only once to
                                        // stuImageSource and StuRefNumModels.
                                        if (!item.stuImageSource.Contains(item3.StuRefNum)) // used to prevent duplication
                                        {
                                            item.stuImageSource.Add(item3.StuRefNum);
                                            item.StuRefNumModels.Add(new StuRefNumModel() { StuRefNum = item3.StuRefNum });
                                        }
                                    }
                                }

                                // Groups the teacher's course entries by CourseInfo and keeps the
                                // first of each group, so courses A, B, A give A then B.
                                var query = item.TeacherCourseInfo.GroupBy(x => x.CourseInfo)
                                                                  .Select(y => y.First());

                                // With A and B, Subject1 is A and Subject2 is B. With only A, just
                                // Subject1 is set and Subject2 keeps its earlier value.
                                if(query.Count() > 1)
                                {
                                    item.Subject1 = query.ElementAt(0).CourseInfo;
                                    item.Subject2 = query.ElementAt(1).CourseInfo;
                                }
                                else if (query.Count() > 0)
                                {
                                    item.Subject1 = query.ElementAt(0).CourseInfo;
                                }

                                if (item2.CourseInfo != null)
                                {
                                    // The list is recreated for each course entry that has
                                    // CourseInfo, so after the loop it reflects the last such
                                    // entry.
                                    item.BindableTeacherCourseInfo = new List<TeacherCourseInfoModel>();
                                    int count = 0;

                                    foreach (var c in item2.CourseInfo)
                                    {
                                        // At most one entry is added per course.
                                        if (count == 1)
                                            break;

                                        count++;

                                        // The entry stores the whole CourseInfo of the course, not
                                        // the element that was enumerated.
                                        item.BindableTeacherCourseInfo.Add(new TeacherCourseInfoModel()
                                        {
                                            CourseInfo = item2.CourseInfo
                                        });
                                    }
                                }
                            }
                        }

                        return result.TeacherData;
                    }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            finally
            {
                IsBusy = false;
            }

            // Reached when the status check fails, TeacherData is null or an exception was caught.
            return new TeacherModel[0];
        }
    }
}
