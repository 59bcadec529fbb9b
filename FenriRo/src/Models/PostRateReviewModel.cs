/*
 * Review submission for a company: reviewer name and email, a reason, the chosen rating value id,
 * the review type and a token.
 */
using System;

namespace FenriRo.Models
{
    public class PostRateReviewModel
    {
        public string CompanyName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Reason { get; set; }
        public int CompanyRatingValueID { get; set; }
        public string ReviewType { get; set; }
        public Guid Token { get; set; }

    }
}
