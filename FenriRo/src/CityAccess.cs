/*
 * Static lookups over the app's shared SQLite connection for cities, city-county links, counties,
 * ZIP locations and states. Each class holds its own lock object, so calls within one class run
 * one at a time, but calls across classes are not serialized against each other.
 * GetCityIdsByCountyId returns the IDs that GetCityItems uses to filter a city-name prefix search.
 * Some methods change the case of the argument themselves, while others compare a lowercased or
 * uppercased column against the argument exactly as passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SQLite;

using FenriRo.Models;

namespace FenriRo
{
    public static class CityAccess
    {
        /// <summary>
        /// Shared only by the two methods of CityAccess.
        /// </summary>
        private static object locker = new object();

        /// <summary>
        /// The lowercased name is compared with cityName as passed, so cityName must already be
        /// lowercase to match. Returns null when no row matches.
        /// </summary>
        public static CityModel LookupCityByCityName(string cityName)
        {
            lock (locker)
            {
                return App.SqliteDB.Table<CityModel>()
                    .Where(x => x.Name.ToLower() == cityName)
                    .OrderBy(x => x.Name)
                    .FirstOrDefault();
            }
        }
        /// <summary>
        /// Case-insensitive prefix match on name, kept only for IDs in cityIds. Results stay in
        /// name order. A null cityText throws.
        /// </summary>
        public static List<CityModel> GetCityItems(List<int> cityIds, string cityText)
        {
            lock (locker)
            {
                cityText = cityText.ToUpper();
                var cityItems = App.SqliteDB.Table<CityModel>()
                    .Where(x=> x.Name.ToUpper().StartsWith(cityText))
                    .OrderBy(x => x.Name).ToList();
                
                var citiesInList = new List<CityModel>();
                foreach(var nameMatch in cityItems)
                {
                    // Filtering happens in memory after the query. An empty cityIds list always
                    // gives an empty result.
                    if (cityIds.Exists(x => x == nameMatch.CityID))
                    {
                        citiesInList.Add(nameMatch);
                    }
                }

                return citiesInList;
            }
        }
    }

    public static class CityCountyAccess
    {
        private static object locker = new object();
        /// <summary>
        /// Returns an empty list when the county has no links. A city linked twice to the same
        /// county appears twice.
        /// </summary>
        public static List<int> GetCityIdsByCountyId(int countyId)
        {
            lock(locker)
            {
                var cityCountyLinks = App.SqliteDB.Table<CityCountyModel>()
                    .Where(x => x.CountyID == countyId).ToList();
                var cityIds = new List<int>();
                foreach(var record in cityCountyLinks)
                {
                    cityIds.Add(record.CityID);
                }
                return cityIds;
            }
        }
    }

    public static class CountyAccess
    {
        private static object locker = new object();
        /// <summary>
        /// countyText is not uppercased here, so a prefix containing lowercase letters finds
        /// nothing. Results are limited to stateId and sorted by name.
        /// </summary>
        public static List<CountyModel> GetCountiesByStateId(int stateId, string countyText)
        {
            lock(locker)
            {
                return App.SqliteDB.Table<CountyModel>()
                    .Where(x => x.Name.ToUpper().StartsWith(countyText) && x.StateID == stateId)
                    .OrderBy(x => x.Name).ToList();
            }
        }

        /// <summary>
        /// As with cities, countyName must already be lowercase to match, and no match returns
        /// null.
        /// </summary>
        public static CountyModel LookupCountyByCountyName(string countyName)
        {
            lock (locker)
            {
                return App.SqliteDB.Table<CountyModel>()
                    .Where(x => x.Name.ToLower() == countyName)
                    .OrderBy(x => x.Name)
                    .FirstOrDefault();
            }
        }
    }

    public static class MasterLocationAccess
    {
        private static object locker = new object();

        /// <summary>
        /// Exact string match on ZipCode. Returns null when none matches.
        /// </summary>
        public static MasterLocationModel LookupByZip(string zipCode)
        {
            lock (locker)
            {
                return App.SqliteDB.Table<MasterLocationModel>()
                    .Where(x => x.ZipCode == zipCode )
                    .FirstOrDefault();
            }
        }
    }

    public static class StateAccess
    {
        private static object locker = new object();

        /// <summary>
        /// Exact, case-sensitive match on the abbreviation. Returns null when none matches.
        /// </summary>
        public static StateModel LookupStateByAbbreviation(string stateAbbrev)
        {
            lock (locker)
            {
                return App.SqliteDB.Table<StateModel>()
                    .Where(x => x.Abbreviation == stateAbbrev)
                    .OrderBy(x => x.Abbreviation)
                    .FirstOrDefault();
            }
        }
        /// <summary>
        /// Returns the alphabetically first state whose lowercased name begins with the lowercased
        /// argument. For example, "New" matches the first state name starting with "new". Null or
        /// blank input returns null before any query runs.
        /// </summary>
        public static StateModel LookupStateByStateName(string stateName)
        {
            lock(locker)
            {
                if(string.IsNullOrWhiteSpace(stateName))
                {
                    return null;
                }
                stateName = stateName.ToLower();
                return App.SqliteDB.Table<StateModel>()
                    .Where(x => x.Name.ToLower().StartsWith(stateName))
                    .OrderBy(x => x.Name)
                    .FirstOrDefault();
            }
        }
        /// <summary>
        /// Unlike LookupStateByStateName, this method neither checks nor lowercases the argument,
        /// so it must already be lowercase to match, and all matching states are returned in name
        /// order.
        /// </summary>
        public static List<StateModel> GetStatesByName(string stateName)
        {
            lock(locker)
            {
                return App.SqliteDB.Table<StateModel>()
                    .Where(x => x.Name.ToLower().StartsWith(stateName))
                    .OrderBy(x => x.Name).ToList();
            }
        }


    }
}
