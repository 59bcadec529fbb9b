/*
 * Groups the vendor results returned for one search, with its Guid and the county and ZIP it
 * covered.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace FenriRo.Models
{
    public class SearchResultBase
    {
        public string County { get; set; }
         
        public string ZipCode { get; set; }
         
        public Guid SearchID { get; set; }
         
        public List<SearchResultModelV2> Vendors { get; set; }
    }
}
