namespace FenriRo
{
    /// <summary>
    /// One seller named on an order; SellerOrdinal continues the numbering after the buyers.
    /// </summary>
    public class ConsumerOrderSellerModel
    {
        public byte SellerOrdinal { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
    }
}
