/*
 * Groups fee details under a fee type id and name.
 */
using System.Collections.Generic;

namespace FenriRo.Models
{
    public class Fee
    {
        public int Count { get; set; }

        public List<FeeDetail> Details { get; set; }

        public int FeeTypeId { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Marks each detail as populating while its children are wired, so attaching fires no
        /// child notifications. A null Details list throws.
        /// </summary>
        internal void AttachChildren()
        {
            foreach(var detail in Details)
            {
                detail.IsPopulating = true;
                detail.AttachChildren();
                detail.IsPopulating = false;
            }
        }
    }
}
