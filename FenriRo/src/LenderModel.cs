namespace FenriRo
{
    /// <summary>
    /// The buyer's lender contact, entered on the people-helping page and sent with the order.
    /// </summary>
    public class LenderModel
    {
        public string CompanyName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public string Phone { get; set; }
    }
}
