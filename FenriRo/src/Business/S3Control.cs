/*
 * Downloads objects from Amazon S3, either as text or as raw bytes, blocking on the SDK's async
 * call. Both download methods share one client that GetS3Client builds on first use. The
 * credentials from that first call are kept, and keys passed later have no effect. Any exception
 * is caught and turned into an empty string or a null array.
 */
using System;
using System.IO;

using Amazon.S3;
using Amazon.S3.Model;
using Newtonsoft.Json;
using FenriRo.PCL;

namespace FenriRo.Business
{
    public class S3Control
    {
        /// <summary>
        /// Null until the first GetS3Client call, then reused for every request.
        /// </summary>
        private AmazonS3Client _client;

        public string DownloadConfigFile(string bucketName, string objectKey, string accessKey, string secretKey)
        {
            try
            {
                GetObjectRequest request = new GetObjectRequest
                {
                    BucketName = bucketName,
                    Key = objectKey
                };

                // GetResult blocks the calling thread until the S3 response arrives.
                var awaiter = GetS3Client(accessKey, secretKey).GetObjectAsync(request).GetAwaiter();

                using (StreamReader reader = new StreamReader(awaiter.GetResult().ResponseStream))
                {
                    return reader.ReadToEnd();
                }

            }
            catch
            {
                // A missing object, bad credentials or a network error all end here, so callers
                // cannot tell a failure from an empty file.
                return string.Empty;
            }
        }

        public byte[] DownloadLogo(string bucketName, string objectKey, string accessKey, string secretKey)
        {
            try
            {
                GetObjectRequest request = new GetObjectRequest
                {
                    BucketName = bucketName,
                    Key = objectKey
                };

                var result = GetS3Client(accessKey, secretKey).GetObjectAsync(request).GetAwaiter().GetResult();

                using (MemoryStream ms = new MemoryStream())
                {
                    // The whole response stream is buffered in memory before the bytes are
                    // returned.
                    result.ResponseStream.CopyTo(ms);
                    return ms.ToArray();
                }

            }
            catch
            {
                // Callers must check for null, which is the only sign of failure.
                return null;
            }
        }

        public AmazonS3Client GetS3Client(string accessKey, string secretKey)
        {
            // The region is fixed to USWest2, and once built the client is returned whatever keys
            // are passed.
            if (_client == null) { _client = new AmazonS3Client(accessKey, secretKey, Amazon.RegionEndpoint.USWest2); }
            return _client;
        }
    }
}
