/*
 * SQLite row for the TitleAgentCustomizationSetting table holding one branding profile. It covers
 * main-screen colors, fonts and logo, text casing, and six chart colors with legend styling flags.
 */
using SQLite;

namespace FenriRo.Models
{
    [Table("TitleAgentCustomizationSetting")]
    public class CustomizationSettingsModel
    {
        [PrimaryKey]
        public int TASettingsId { get; set; }
        public bool ShowLogoMainScreen { get; set; }
        /// <summary>
        /// Colors are stored as strings, so their format is set by whatever code parses them.
        /// </summary>
        public string MainScreenButtonColor { get; set; }
        public string MainScreenButtonFontColor { get; set; }
        public string MainScreenBackgroundColor { get; set; }
        public string MainScreenBorderColor { get; set; }
        public bool ShowMainScreenFontRegular { get; set; }
        public string CustomFontFamily { get; set; }
        public string Logo { get; set; }
        public bool ShowAllTextUppercase { get; set; }
        public bool ShowLegendColorSameAsChart { get; set; }
        public bool ShowLegendValueBold { get; set; }
        /// <summary>
        /// Chart colors are six fixed slots rather than a list.
        /// </summary>
        public string ChartColor1 { get; set; }
        public string ChartColor2 { get; set; }
        public string ChartColor3 { get; set; }
        public string ChartColor4 { get; set; }
        public string ChartColor5 { get; set; }
        public string ChartColor6 { get; set; }

    }
}
