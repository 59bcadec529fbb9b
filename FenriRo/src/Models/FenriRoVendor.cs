/*
 * Carries one vendor's address, contact details, fee total, token and average rating as plain
 * settable properties, and Preserve keeps all of these members from being stripped by the linker.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FenriRo.Models
{
    [Preserve(AllMembers = true)]
    public class FenriRoVendor 
    {
        public AddressModelV2 Address { get; set; }

        public string Email { get; set; }

        public decimal FeesTotal { get; set; }

        public string Name { get; set; }

        public string Phone { get; set; }

        public Guid Token { get; set; }

        public decimal RatingAverage { get; set; }

    }

}
