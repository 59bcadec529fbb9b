namespace FenriRo
{
    /// <summary>
    /// One buyer named on an order; BuyerOrdinal is the buyer's place in the order's list of people.
    /// </summary>
    public class ConsumerOrderBuyerModel
    {
        public byte BuyerOrdinal { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
    }
}
