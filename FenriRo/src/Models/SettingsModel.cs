/*
 * Maps one row of the SQLite table TitleAgentServiceSetting to the app's contact details, flags,
 * API header and theme colors; the four picker and need lists are kept out of the table and must
 * be filled apart from it.
 */
using SQLite;
using System.Collections.Generic;
using Xamarin.Essentials;

namespace FenriRo.Models
{
    /// <summary>
    /// sqlite-net reads and writes these properties through reflection, so Preserve keeps the
    /// linker from removing them.
    /// </summary>
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    [Table("TitleAgentServiceSetting")]
    public class SettingsModel
    {
        /// <summary>
        /// Row identity; a second insert with the same TASettingsId breaks the primary key's
        /// uniqueness in SQLite.
        /// </summary>
        [PrimaryKey]
        public int TASettingsId { get; set; }

        public string Title { get; set; }
        public string Phone { get; set; }
        public string Address { get; set; }
        public string CityStateZip { get; set; }
        public string OrderEmail { get; set; }
        public string OrderPhone { get; set; }
        public bool SetOwnersPremiumAlwaysAs { get; set; }
        public bool IsTitleAgent { get; set; }
        public int CompanyID { get; set; }
        public string APIHeader { get; set; }
        public bool NeedsLogin { get; set; }
        public bool IsLenderApp { get; set; }

        /// <summary>
        /// Each color is stored as a string, most of them paired with a TextColor for the text
        /// drawn on it.
        /// </summary>
        public string TitleBarColor { get; set; }

        public TextColor TitleBarTextColor { get; set; }

        public string PrimaryColor { get; set; }

        public TextColor PrimaryColorText { get; set; }

        public string SecondaryColor { get; set; }

        public TextColor SecondaryColorText { get; set; }

        public string ThirdColor { get; set; }

        public TextColor ThirdColorText { get; set; }

        public string PrimaryButtonColor { get; set; }

        public TextColor PrimaryButtonColorText { get; set; }

        public string SecondaryButtonColor { get; set; }

        public TextColor SecondaryButtonColorText { get; set; }

        public string PropertyYouAreBackgroundColor { get; set; }

        public string SearchPageContainerColor { get; set; }

        public TextColor SearchPageContainerText { get; set; }

        public string MenuBackgroundColor { get; set; }

        public TextColor MenuBackgroundText { get; set; }

        public string ContactUsBackgroundColor { get; set; }

        public TextColor ContactUsBackgroundText { get; set; }

        public string PrimaryBackgroundHintColor { get; set; }

        public string PrimaryTextColor { get; set; }

        public string HintColor { get; set; }


        /// <summary>
        /// Ignore leaves these lists out of the table, so a row loaded from SQLite has them null
        /// until they are set.
        /// </summary>
        [Ignore]
        public List<SearchNeedModel> SearchNeeds { get; set; }
        [Ignore]
        public List<PickerModel> PropertyTypes { get; set; }
        [Ignore]
        public List<PickerModel> LivingHere { get; set; }
        [Ignore]
        public List<PickerModel> OptionLoan { get; set; }
    }
}
