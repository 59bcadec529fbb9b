/*
 * Plain data holder pairing a search Guid with a fee schedule id and a company id.
 */
using System;

namespace FenriRo
{
    public class OrderModel
    {
        public OrderModel()
        {
        }

        public Guid SearchId { get; set; }
        public int FeeScheduleId { get; set; }
        public int CompanyId { get; set; }
    }
}
