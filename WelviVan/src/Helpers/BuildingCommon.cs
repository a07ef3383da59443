/*
 * Fetches building records and a school calendar link from a REST service, and looks up one
 * building in the app-wide App.BuildingData cache. Each fetch gets the global RESTModel from the
 * DependencyService, calls a named endpoint, uses "Error" when statusCode is missing, and returns
 * null unless CheckStatus accepts the code and the payload is present. The lookups return the
 * first cached entry whose BuildingNum matches, or null, and rely on App.BuildingData being filled
 * beforehand.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WelviVan.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace WelviVan.Helpers
{
    class BuildingCommon
    {
        /// <summary>
        /// Response shape for the school site URL request: a status code and the URL it produced.
        /// </summary>
        public class ReturnFullUrlData
        {
            public string statusCode { get; set; }
            public string FullUrl { get; set; }
        }

        public static async Task<BuildingDataCommon[]> GetBuildingData()
        {
            RESTModel REST = DependencyService.Get<RESTModel>(DependencyFetchTarget.GlobalInstance);
            var paramsToSend = new List<KeyValuePair<string, string>>();

            // The request carries no parameters.
            var jsonResult = await REST.GetJSON<ReturnBuildingData>("LoadBuildingInfo", paramsToSend);
            var statusCode = "Error";
            if (jsonResult.statusCode != null)
            {
                statusCode = jsonResult.statusCode.ToString();
            }

            if (REST.CheckStatus(statusCode) && jsonResult.dt_Data != null)
            {
                return jsonResult.dt_Data;
            }
            else
            {
                return null;
            }
        }

        public static async Task<BuildingDataCommon> LoadStudentsBuildingData()
        {
            BuildingDataCommon bData = new BuildingDataCommon();
            // The current student comes from App.pStudentsOfParent at App.pStuIndex;
            // Convert.ToInt16 throws if the stored building number does not fit a short.
            short bldng = Convert.ToInt16(App.pStudentsOfParent[App.pStuIndex].DbBuildingNumber);
            if (App.BuildingData.Length > 0)
            {
                for (int i = 0; i < App.BuildingData.Length; i++)
                {
                    if (bldng == App.BuildingData[i].BuildingNum)
                    {
                        return App.BuildingData[i];
                    }
                }
            }
            return null;
        }

        public static BuildingDataCommon LoadStudentsBuildingData(short buildingNum)
        {
            BuildingDataCommon bData = new BuildingDataCommon();
            if (App.BuildingData.Length > 0)
            {
                for (int i = 0; i < App.BuildingData.Length; i++)
                {
                    if (buildingNum == App.BuildingData[i].BuildingNum)
                    {
                        return App.BuildingData[i];
                    }
                }
            }
            return null;
        }

        public async Task<BuildingCommon.ReturnFullUrlData> GetSchoolCal()
        {
            RESTModel REST = DependencyService.Get<RESTModel>(DependencyFetchTarget.GlobalInstance);
            string bldng = App.pStudentsOfParent[App.pStuIndex].DbBuildingNumber.ToString();
            var paramsToSend = new List<KeyValuePair<string, string>>();
            paramsToSend.Add(new KeyValuePair<string, string>("bldgNum", bldng));
            paramsToSend.Add(new KeyValuePair<string, string>("type", Convert.ToString(1)));

            var jsonResult = await REST.GetJSON<BuildingCommon.ReturnFullUrlData>("LoadSchoolSiteURLs", paramsToSend);
            var statusCode = "Error";
            if (jsonResult.statusCode != null)
            {
                statusCode = jsonResult.statusCode.ToString();
            }

            // A success status with a null FullUrl still yields null, so callers receive a result
            // only when a URL is present.
            if (REST.CheckStatus(statusCode) && jsonResult.FullUrl != null)
            {
                return jsonResult;
            }
            else
            {
                return null;
            }
        }
    }
}
