/*
 * Plain address holder pairing city, state, street and zip code with a distance value.
 */
namespace FenriRo.Models
{
    public class AddressModelV2
    {
        public string City { get; set; }
        public double Distance { get; set; }
        public string State { get; set; }
        public string Street { get; set; }
        public string ZipCode { get; set; }
    }
}
