/*
 * Order placement request: the search id, fee schedule, company and a virtual branch flag.
 */
using System;

namespace FenriRo.Models
{
    public class PlaceOrderViewModel
    {
        public Guid SearchId { get; set; }
        public int FeeScheduleId { get; set; }
        public int CompanyId { get; set; }
        public bool VirtualBranch { get; set; }
    }
}
