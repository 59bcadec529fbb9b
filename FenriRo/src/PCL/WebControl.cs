/*
 * Wraps the app's HTTP calls. The GET and POST helpers use RestSharp to send a request to
 * WebConstants.Url, or a given root, plus a path, and deserialize a successful body into
 * JsonPayload<T>. A failed status leaves a newly constructed payload with Errored unset, and any
 * exception becomes Errored with its message instead of propagating. Multipart uploads take a
 * separate route: GetMultipartFormData assembles the body by hand, and PostForm sends it with
 * HttpWebRequest and the shared cookie, returning the raw response text and letting errors
 * propagate. DownloadFile fetches raw bytes from an absolute URL.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using Newtonsoft.Json;
using System.Threading.Tasks;
using RestSharp;
using System.IO;
using System.Net.Http;

namespace FenriRo.PCL
{
    public static class WebControl
    {
        public static async Task<JsonPayload<T>> GetAsyncV2<T>(string path, string rootUrl = null)
        {
            // path is appended to the root as is, with no separator added, so any slash must
            // already be at the end of the root or at the start of the path.
            string wholeUrl = rootUrl == null ? WebConstants.Url + path : rootUrl + path;

            JsonPayload<T> result = new JsonPayload<T>();
            try
            {
                var client = new RestClient(new RestClientOptions { MaxTimeout = -1 });
                var request = new RestRequest(wholeUrl, Method.Get);
                request.AddHeader("Accept", "application/json");
                request.AddHeader("FenriRo-Authentication", App.Configuration.GetValue("APIHeader"));
                RestResponse response = await client.ExecuteAsync(request);
                // A non-success status is not treated as an error: the method returns the newly
                // constructed payload with Errored unset, so Errored alone does not show that the
                // call failed.
                if (response.IsSuccessStatusCode)
                {
                    // A null Content, or a body that does not deserialize into JsonPayload<T>,
                    // throws here and ends in the catch below.
                    result = JsonConvert.DeserializeObject<JsonPayload<T>>(response.Content.ToString());
                }
            }
            catch (Exception ex)
            {
                // The returned payload keeps only the exception message; the exception's type and
                // stack trace are dropped.
                result.Errored = true;
                result.Exception = ex.Message;
            }
            return result;
        }
        /// <summary>
        /// Same flow as GetAsyncV2, but it sends no Accept header and adds a ContentType header
        /// that falls back to the form-encoded value when contentType is null, empty or whitespace.
        /// </summary>
        public static async Task<JsonPayload<T>> GetAsyncPayload<T>(string suffixUrl, string rootUrl = null, string contentType =null)
        {
            string wholeUrl = rootUrl == null ? WebConstants.Url + suffixUrl : rootUrl + suffixUrl; 
            JsonPayload<T> result = new JsonPayload<T>();
            try
            {
                var client = new RestClient(new RestClientOptions { MaxTimeout = -1 });
                var request = new RestRequest(wholeUrl, Method.Get);
                request.AddHeader("ContentType",string.IsNullOrWhiteSpace(contentType) ?"application/x-www-form-urlencoded; charset=UTF-8": contentType);
                request.AddHeader("FenriRo-Authentication", App.Configuration.GetValue("APIHeader"));
                RestResponse response = await client.ExecuteAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<JsonPayload<T>>(response.Content.ToString());
                }
            }
            catch (Exception ex)
            {
                result.Errored = true;
                result.Exception = ex.Message;
            }
            return result;
        }
        /// <summary>
        /// Same flow again, except that the FenriRo-Authentication header is added only when
        /// App.IsTitleAgent is true.
        /// </summary>
        public static async Task<JsonPayload<T>> GetAsync<T>(string suffixUrl, string rootUrl = null)
        {
            string wholeUrl = rootUrl == null ? WebConstants.Url + suffixUrl : rootUrl + suffixUrl;
            JsonPayload<T> result = new JsonPayload<T>();
            try
            {
                var client = new RestClient(new RestClientOptions { MaxTimeout = -1 });
                var request = new RestRequest(wholeUrl, Method.Get);
                request.AddHeader("ContentType", "application/x-www-form-urlencoded; charset=UTF-8");
                if (App.IsTitleAgent) {
                    request.AddHeader("FenriRo-Authentication", App.Configuration.GetValue("APIHeader"));
                }
                RestResponse response = await client.ExecuteAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<JsonPayload<T>>(response.Content.ToString());
                }
            }
            catch (Exception ex)
            {
                result.Errored = true;
                result.Exception = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// isJson changes only the ContentType header value; the body is always data serialized to
        /// a JSON string.
        /// </summary>
        public static async Task<JsonPayload<T>> PostAsync<T>(string path, object data, bool isJson = true, string rootUrl =null)
        {
            JsonPayload<T> result = new JsonPayload<T>();
            string wholeUrl = rootUrl == null ? WebConstants.Url + path : rootUrl + path;
            try
            {
                var client = new RestClient(new RestClientOptions { MaxTimeout = -1 });
                var request = new RestRequest(wholeUrl, Method.Post);
                request.AddHeader("Accept", "application/json");
                request.AddHeader("FenriRo-Authentication", App.Configuration.GetValue("APIHeader"));
                request.AddHeader("ContentType", isJson? "application/json; charset=UTF-8" : "application/x-www-form-urlencoded");
                request.AddBody(JsonConvert.SerializeObject(data));
                

                RestResponse response = await client.ExecuteAsync(request);
                if (response.IsSuccessStatusCode)
                {

                    result = JsonConvert.DeserializeObject<JsonPayload<T>>(response.Content.ToString());
                }
            }
            catch (Exception ex)
            {
                result.Errored = true;
                result.Exception = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Encodes every multipart header, value and footer; file bytes are written as given,
        /// without encoding.
        /// </summary>
        private static readonly Encoding encoding = Encoding.UTF8;

        /// <summary>
        /// Wraps one file for upload; GetMultipartFormData replaces a null FileName with the
        /// parameter's key and a null ContentType with application/octet-stream.
        /// </summary>
        public class FileParameter
        {
            public FileParameter(byte[] file) : this(file, null) { }
            public FileParameter(byte[] file, string filename) : this(file, filename, null) { }
            public FileParameter(byte[] file, string fileName, string contentType)
            {
                File = file;
                FileName = fileName;
                ContentType = contentType;
            }
            public byte[] File { get; set; }
            public string FileName { get; set; }
            public string ContentType { get; set; }
        }

        /// <summary>
        /// A fresh boundary is made on each call, ten dashes plus a Guid as 32 hex digits, and
        /// placed both in the Content-Type header and in the body so the server can split the
        /// parts; the root is always WebConstants.Url.
        /// </summary>
        public static async Task<string> PostMultipartAsync(string path, Dictionary<string, object> postParameters) {
            string formDataBoundary = String.Format("----------{0:N}", Guid.NewGuid());
            string contentType = "multipart/form-data; boundary=" + formDataBoundary;
            byte[] formData = GetMultipartFormData(postParameters, formDataBoundary);

            return await PostForm(WebConstants.Url + path, contentType, formData);
        }

        /// <summary>
        /// Throws NullReferenceException when the URL does not yield an HttpWebRequest; unlike the
        /// JSON helpers it catches nothing, so network errors and failed statuses reach the caller
        /// as exceptions.
        /// </summary>
        private static async Task<string> PostForm(string postUrl, string contentType, byte[] formData) {
            var request = WebRequest.Create(postUrl) as HttpWebRequest;

            if (request == null) {
                throw new NullReferenceException("Request is not an HTTP request");
            }
            request.Method = "POST";
            request.ContentType = contentType;
            // This path sends the shared cookie instead of the FenriRo-Authentication header used
            // by the REST calls.
            request.Headers["Cookie"] = WebConstants.Cookie;

            // The body must be fully written and the stream disposed before the response is
            // requested.
            using (Stream requestStream = await request.GetRequestStreamAsync()) {
                // Write the form data to the request
                requestStream.Write(formData, 0, formData.Length);
            }

            using (var response = await request.GetResponseAsync()) {
                using (Stream responseStream = response.GetResponseStream()) {
                    // The whole response body is returned as text, without parsing.
                    return new StreamReader(responseStream).ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Builds the whole body in memory. For parameters a = 1 and b = 2 with boundary B it
        /// writes --B, the header for a, a blank line and 1, then CRLF, --B, the header for b, a
        /// blank line and 2, and ends with CRLF --B-- CRLF.
        /// </summary>
        private static byte[] GetMultipartFormData(Dictionary<string, object> postParameters, string boundary) {
            using (Stream formDataStream = new MemoryStream()) {
                bool needsCRLF = false;

                foreach (var param in postParameters) {
                    // Add a CRLF to separate multiple parameters.
                    // Skip it on the first parameter, add it to subsequent parameters.
                    if (needsCRLF)
                        formDataStream.Write(encoding.GetBytes("\r\n"), 0, encoding.GetByteCount("\r\n"));

                    needsCRLF = true;

                    if (param.Value is FileParameter) {
                        FileParameter fileToUpload = (FileParameter)param.Value;

                        // Add just the first part of this param, since we will write the file data directly to the Stream
                        string header = string.Format("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"; filename=\"{2}\"\r\nContent-Type: {3}\r\n\r\n", boundary, param.Key, fileToUpload.FileName ?? param.Key, fileToUpload.ContentType ?? "application/octet-stream");

                        formDataStream.Write(encoding.GetBytes(header), 0, encoding.GetByteCount(header));

                        // Write the file data directly to the Stream, rather than serializing it to a string.
                        formDataStream.Write(fileToUpload.File, 0, fileToUpload.File.Length);
                    }
                    else {
                        // A non-file value is written through string.Format, so it appears as its
                        // ToString text, and a null value as an empty string.
                        string postData = string.Format("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"\r\n\r\n{2}", boundary, param.Key, param.Value);
                        formDataStream.Write(encoding.GetBytes(postData), 0, encoding.GetByteCount(postData));
                    }
                }

                // Add the end of the request.  Start with a newline
                string footer = "\r\n--" + boundary + "--\r\n";
                formDataStream.Write(encoding.GetBytes(footer), 0, encoding.GetByteCount(footer));

                // Dump the Stream into a byte[]
                formDataStream.Position = 0;
                // The position was reset to 0 and the array covers the stream's full length, so
                // this single Read copies the whole body.
                byte[] formData = new byte[formDataStream.Length];
                formDataStream.Read(formData, 0, formData.Length);

                return formData;
            }
        }

        /// <summary>
        /// Takes an absolute URL, not a path under WebConstants.Url, and sends no authentication
        /// header or cookie; a failed status makes GetByteArrayAsync throw.
        /// </summary>
        public static async Task<byte[]> DownloadFile(string url) {
            HttpClient client = new HttpClient();
            return await client.GetByteArrayAsync(url);
        }
    }
}
