using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using SQLite;
using FenriRo.Droid.Core;
using FenriRo.Models;
using Plugin.CurrentActivity;
using Xamarin.Forms;

[assembly: Dependency(typeof(SQLiteDroid))]
namespace FenriRo.Droid.Core
{
    /// <summary>
    /// The app's database, FenriRo.db3 in the app's files folder. When the file is first created
    /// the location tables that CityAccess reads and the Language table of the results filter are
    /// filled from the seed shipped in this assembly; App creates its own cache tables.
    /// </summary>
    public class SQLiteDroid : ISQLite
    {
        public SQLiteConnection GetConnection()
        {
            var path = Path.Combine(CrossCurrentActivity.Current.Activity.FilesDir.AbsolutePath, "FenriRo.db3");
            bool isNew = !File.Exists(path);
            var connection = new SQLiteConnection(path);
            if (isNew)
            {
                FillLocations(connection);
            }
            return connection;
        }

        private static void FillLocations(SQLiteConnection connection)
        {
            JObject seed;
            using (var stream = typeof(SQLiteDroid).Assembly.GetManifestResourceStream("LocationSeed.json"))
            using (var reader = new StreamReader(stream))
            {
                seed = JObject.Parse(reader.ReadToEnd());
            }
            Fill<StateModel>(connection, seed);
            Fill<CountyModel>(connection, seed);
            Fill<CityModel>(connection, seed);
            Fill<CityCountyModel>(connection, seed);
            Fill<MasterLocationModel>(connection, seed);
            Fill<LanguageModel>(connection, seed);
        }

        /// <summary>
        /// The seed keeps each table's rows under the model class name.
        /// </summary>
        private static void Fill<T>(SQLiteConnection connection, JObject seed)
        {
            connection.CreateTable<T>();
            connection.InsertAll(seed[typeof(T).Name].ToObject<List<T>>());
        }
    }
}
