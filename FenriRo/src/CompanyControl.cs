/*
 * Wraps company-level web calls: each method builds a URL from a WebConstants template, usually
 * with App.CompanyId or a token, and sends it through WebControl. Most methods hand back
 * WebControl's JsonPayload. GetConfigurationV2 instead unwraps it into a bare SettingsModel, and
 * IsLenderApp also stores its answer on App before returning.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RestSharp;
using FenriRo.Models;
using FenriRo.PCL;

namespace FenriRo
{
    public class CompanyControl
    {
        public static async Task<SettingsModel> GetConfigurationV2()
        {
            var url = string.Format(WebConstants.V2_Configuration, App.CompanyId);

            // When CompanyId is 0 the template is formatted with 1 instead, so the request always
            // names a nonzero company; a CompanyId of 7 stays 7.
            if(App.CompanyId == 0)
                url = string.Format(WebConstants.V2_Configuration, 1);

            var payload = await WebControl.GetAsyncV2<SettingsModel>(url, null);

            // Errors are swallowed here: callers get a default SettingsModel rather than null, and
            // they cannot tell a failure from empty settings.
            if (payload.Errored)
                return new SettingsModel();

            return payload.Payload;
        }



        public static async Task<JsonPayload<bool>> IsLenderApp()
        {
            var payload = await WebControl.GetAsyncPayload<bool>(string.Format(WebConstants.IsLenderApp, App.CompanyId), WebConstants.RealAPI, null);
            // The flag is written without checking Errored, so a failed call sets it to whatever
            // Payload holds, and DetermineLender then runs with that value in place.
            App.IsLenderApp = payload.Payload;
            AppHelper.App.DetermineLender();
            return payload;
        }

        public static async Task<JsonPayload<FenriRoVendorFeeDetail>> GetFeeDetailsV1(Guid token)
        {
            var payload = await WebControl.GetAsyncPayload<FenriRoVendorFeeDetail>(string.Format(WebConstants.GetFeeDetailsV1, token), null, null);

            // A failed request or an error answer is handed back as Errored, with no fees to
            // attach.
            if (payload.Errored || payload.Payload == null)
            {
                payload.Errored = true;
                return payload;
            }

            foreach (var fee in payload.Payload.Fees)
            {
                // AttachChildren is called on each fee before the detail is returned, so callers
                // receive fees that are already prepared.
                fee.AttachChildren();
            }

            return payload;
        }
        

        public static async Task<JsonPayload<CompanyDetailsModel>> GetCompanyDetailsV1(Guid token)
        {
            return await WebControl.GetAsync<CompanyDetailsModel>(string.Format(WebConstants.GetCompanyDetailsV1, token), null);
        }


        public static async Task<JsonPayload<List<CompanyUserModel>>> CompareFees(List<PlaceOrderViewModel> model)
        {
            var url = string.Format(WebConstants.CompareFees);
            // The list is serialized to a JSON string here, whereas RateAndReview hands its model
            // object straight to PostAsync.
            var data = JsonConvert.SerializeObject(model);
            return await WebControl.PostAsync<List<CompanyUserModel>>(url, data, true, null);
        }


        public static async Task<JsonPayload<PostRateReviewModel>> RateAndReview(PostRateReviewModel model)
        {
            return await WebControl.PostAsync<PostRateReviewModel>(string.Format(WebConstants.RateAndReviewV1), model, true, null);
        }
    }
}
