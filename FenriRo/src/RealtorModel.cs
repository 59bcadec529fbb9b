namespace FenriRo
{
    /// <summary>
    /// The realtor contact, entered on the people-helping page and sent with the order.
    /// </summary>
    public class RealtorModel
    {
        public string CompanyName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public string Phone { get; set; }
    }
}
