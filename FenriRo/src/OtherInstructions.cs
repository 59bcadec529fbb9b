namespace FenriRo
{
    /// <summary>
    /// Any other contact for the order, plus the customer's special instructions.
    /// </summary>
    public class OtherInstructions
    {
        public string CompanyName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public string Phone { get; set; }
        public string SpecialInstructions { get; set; }
    }
}
