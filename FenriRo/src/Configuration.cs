using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;

namespace FenriRo
{
    /// <summary>
    /// The app's fixed settings (server addresses, company id, bucket, store links), read once from
    /// Settings.json, which is embedded in this assembly. A key the file does not have gives null.
    /// </summary>
    public class Configuration
    {
        private readonly Dictionary<string, string> values;

        public Configuration()
        {
            using (var stream = typeof(Configuration).GetTypeInfo().Assembly.GetManifestResourceStream("FenriRo.Settings.json"))
            using (var reader = new StreamReader(stream))
            {
                values = JsonConvert.DeserializeObject<Dictionary<string, string>>(reader.ReadToEnd());
            }
        }

        public string GetValue(string key)
        {
            values.TryGetValue(key, out var value);
            return value;
        }
    }
}
