/*
 * Sends order-related requests: starting an order for a search, completing it, saving fee
 * estimates and checking an address. All of these except ValidateAddress go through WebControl and
 * return its JsonPayload. ValidateAddress calls its endpoint with a fresh HttpClient and turns any
 * failure into an errored AddressJsonPayLoad.
 */
using System;
using System.Threading.Tasks;
using FenriRo.Models;
using FenriRo.PCL;
using System.Net.Http;
using RestSharp;
using RestSharp.Authenticators;
using Newtonsoft.Json;

namespace FenriRo
{
    public class OrderControl
    {
        public OrderControl()
        {

        }

        public static async Task<JsonPayload<CompanyUserModel>> StartOrder(Guid searchId, int companyId, int feeScheduleId)
        {
            // The format arguments follow the URL template, not the parameter order: feeScheduleId
            // fills {1} and companyId fills {2}.
            return await WebControl.GetAsync<CompanyUserModel>(string.Format(WebConstants.StartOrder, searchId, feeScheduleId, companyId), null);
        }


        public static async Task<JsonPayload<int>> CompleteOrder(ConsumerOrderModel model)
        {
            return await WebControl.PostAsync<int>(string.Format(WebConstants.CompleteOrderV1), model, true, null);
        }


        public static async Task<JsonPayload<FenriRoVendorFeeDetail>> SaveFeeEstimate(Guid searchId, FenriRoVendorFeeDetail feeDetail)
        {
            return await WebControl.PostAsync<FenriRoVendorFeeDetail>(string.Format(WebConstants.SaveFeeEstimateV1), feeDetail, true, null);
        }

        public static async Task<JsonPayload<FenriRoVendorFeeDetail>> SaveFeeEstimateV2(Guid token, FenriRoVendorFeeDetail feeDetail)
        {
            // Unlike SaveFeeEstimate, this endpoint puts the vendor's token in the URL and is sent
            // to RealAPI.
            return await WebControl.PostAsync<FenriRoVendorFeeDetail>(string.Format(WebConstants.SaveFeeEstimateV2, token), feeDetail, true, WebConstants.RealAPI);
        }

        public static async Task<AddressJsonPayLoad> ValidateAddress(string street, string city, string state, string zip)
        {
            var client = new HttpClient();
            // The model is created before the request so that the catch block has an object to
            // mark as failed.
            AddressJsonPayLoad model = new AddressJsonPayLoad();
            // Null parts become empty strings and each part is percent-escaped, so a street of "1
            // Main St" goes into the URL as "1%20Main%20St".
            var url = string.Format(WebConstants.ValidateAddress, Uri.EscapeDataString(street ?? ""), Uri.EscapeDataString(city ?? ""), Uri.EscapeDataString(state ?? ""), Uri.EscapeDataString(zip ?? ""));

            try
            {
                model = JsonConvert.DeserializeObject<AddressJsonPayLoad>(await client.GetStringAsync(url));

            } catch
            {
                // Any exception, whether from the network call or from parsing the JSON, ends up
                // here and is reported as an invalid address, whatever the real cause.
                model.Errored = true;
                model.Exception = "Invalid address";
            }


     

            return model;
        }
    }
}
