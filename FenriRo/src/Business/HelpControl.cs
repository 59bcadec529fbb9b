/*
 * Wraps two web calls. It posts a HelpRequestModel, serialized to JSON, to the help-submit route,
 * and it fetches version data from the version-check route. Both go through WebControl using route
 * paths from WebConstants.
 */
using System;
using System.Threading.Tasks;
using FenriRo.Models;
using FenriRo.PCL;

namespace FenriRo.Business
{
    public class HelpControl
    {
        public static async Task SubmitHelpRequest(HelpRequestModel model)
        {
            var url = string.Format(WebConstants.SubmitHelpRequest);
            var parms = Newtonsoft.Json.JsonConvert.SerializeObject(model);
            await WebControl.PostAsync<bool>(url, parms, true);
        }

        public static async Task<JsonPayload<VersionModel>> GetAppVersion()
        {
            var url = string.Format(WebConstants.GetAppVersion);
            return await WebControl.GetAsync<VersionModel>(url);
        }
    }
}
