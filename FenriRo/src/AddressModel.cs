/*
 * Plain data holders for a postal address and for a wrapper that pairs one address with an error
 * flag and exception text. The wrapper starts with Errored false and an empty Exception, and
 * Payload stays null until it is set.
 */
using System;

namespace FenriRo
{
    public class AddressJsonPayLoad
    {
        public AddressJsonPayLoad()
        {
            Exception = "";
            Errored= false;
        }
        public bool Errored { get; set; }

        public string Exception { get; set; }

        public AddressModel Payload { get; set; }

    }
    public class AddressModel
    {
        public string id  { get; set; }
        public string street  { get; set; }
        public string city  { get; set; }
        public string state  { get; set; }
        public string state_id  { get; set; }
        public string state_abrv  { get; set; }
        public string zip  { get; set; }
        public string zip5  { get; set; }
        public string zip4  { get; set; }
        public string error  { get; set; }

        public AddressModel()
        {
            this.id = "0";
            this.error = "";
        }
        /// <summary>
        /// Copies zip into both zip and zip5. id, zip4, state_id and state_abrv stay null here,
        /// while the parameterless constructor sets id to "0".
        /// </summary>
        public AddressModel(string street, string city, string state, string zip, string error = "")
        {
            this.street = street;
            this.city = city;
            this.state = state;
            this.zip = zip;
            this.zip5 = zip;
            this.error = error;
        }

    }
}
