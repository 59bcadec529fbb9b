/*
 * Builds the side-menu entries once at construction and picks one of two sets based on
 * App.IsTitleAgent. The agent set adds Logout only when App.NeedsLogin is true and passes each
 * icon through SetIconColor. The other set uses icon names exactly as written. Items with a
 * TargetType name a page type, and the rest carry only a title and an icon.
 */
using System.Collections.Generic;
using System.IO;
using FenriRo.Pages;

namespace FenriRo
{
    public class MenuListData : List<MenuItem>
    {
        public MenuListData()
        {
            // Both flags are read only here, so later changes to them do not rebuild an existing
            // list.
            if(App.IsTitleAgent)
            {
                Add(new MenuItem()
                {
                    Title = "Contact us",
                    IconSource = SetIconColor("help.png"),
                    TargetType = typeof(ContactUsPage)
                });

                Add(new MenuItem()
                {
                    Title = "Call us",
                    IconSource = SetIconColor("phone.png")
                });

                Add(new MenuItem()
                {
                    Title = "Rate Us",
                    IconSource = SetIconColor("starwhite.png")
                });

                if(App.NeedsLogin)
                    Add(new MenuItem()
                    {
                        Title = "Logout",
                        IconSource = SetIconColor("logout.png")
                    });
            }
            else
            {
                Add(new MenuItem()
                {
                    Title = "Rate Us",
                    IconSource = "starwhite.png"
                });

                Add(new MenuItem()
                {
                    Title = "Learn More",
                    IconSource = "learnmore.png",
                    TargetType = typeof(LearnMorePage)
                });

                Add(new MenuItem()
                {
                    Title = "Help",
                    IconSource = "help.png"
                });

                Add(new MenuItem()
                {
                    Title = "Facebook",
                    IconSource = "Facebook.png"
                });

                Add(new MenuItem()
                {
                    Title = "Twitter",
                    IconSource = "Twitter.png"
                });

                Add(new MenuItem()
                {
                    Title = "LinkedIn",
                    IconSource = "LinkedIn.png"
                });
            }
        }

        /// <summary>
        /// When the menu text color equals the dark text color, switches to the black variant of
        /// the icon, so "phone.png" becomes "phoneblack.png". "starwhite.png" maps to
        /// "starblack.png" rather than "starwhiteblack.png". Otherwise the name is returned
        /// unchanged.
        /// </summary>
        public string SetIconColor(string icon)
        {
            if (UIConstants.MenuBackgroundColorText == UIConstants.TextColorDark)
            {
                if (icon == "starwhite.png")
                {
                    return "starblack.png";
                }

                return Path.GetFileNameWithoutExtension(icon) + "black" + Path.GetExtension(icon);
            }
            return icon;
        }
    }
}
