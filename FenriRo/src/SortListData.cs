/*
 * Fixed list of five sort choices in display order: proximity, price ascending, price descending,
 * consumer rating ascending and consumer rating descending. Each entry has a title and an icon
 * name but no TargetType, so selecting one does not name a page.
 */
using System.Collections.Generic;

namespace FenriRo
{
    public class SortListData : List<MenuItem>
    {
        public SortListData()
        {
            Add(new MenuItem()
            {
                Title = "Proximity to My Property",
                IconSource = "shop.png"
            });

            Add(new MenuItem()
            {
                Title = "Lowest to Highest Price",
                IconSource = "starwhite.png"
            });

            Add(new MenuItem()
            {
                Title = "Highest to Lowest Price",
                IconSource = "Facebook.png"
            });

            Add(new MenuItem()
            {
                Title = "Lowest to Highest Consumer Rating",
                IconSource = "Twitter.png"
            });

            Add(new MenuItem()
            {
                Title = "Highest to Lowest Consumer Rating",
                IconSource = "LinkedIn.png"
            });
        }
    }
}
