/*
 * Holds app-wide state as static fields on the partial App class, so any page or helper can read
 * or replace it without passing it around. It covers picker option lists, the current search, the
 * lender, realtor, settings and customization models, user-entered fees and control heights.
 */
using System.Collections.Generic;
using FenriRo.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenriRo
{
	public partial class App : Application, IApp
	{
        /// <summary>
        /// These lists are static and mutable, so every caller shares the same instance, and adding
        /// to one changes it for all readers.
        /// </summary>
        public static List<FenriRo.Models.ErnstResponseViewModel> ReturnedErnstQuestions = new List<FenriRo.Models.ErnstResponseViewModel>();

        public static List<FenriRo.Models.SearchNeedModel> searchNeeds = new List<FenriRo.Models.SearchNeedModel>();
        public static List<FenriRo.Models.LanguageModel> languages = new List<FenriRo.Models.LanguageModel>();
        public static List<PickerModel> residenceTypes = new List<PickerModel>();
        public static List<PickerModel> ownerOccupiedTypes = new List<PickerModel>();
        public static List<PickerModel> loanTypes = new List<PickerModel>();
        public static FenriRo.Models.SearchModel searchModel = new FenriRo.Models.SearchModel();

        public static Configuration Configuration = new Configuration();

        public static LenderModel Lender = new LenderModel();

        public static RealtorModel Realtor = new RealtorModel();

        public static OtherInstructions OtherInstructions = new OtherInstructions();
        /// <summary>
        /// User alone starts as null rather than as an empty model, so code that reads it must
        /// handle the case where no user has been set yet.
        /// </summary>
        public static UserModel User = null;

        public static FenriRo.Models.SettingsModel Settings = new FenriRo.Models.SettingsModel();
        public static FenriRo.Models.CustomizationSettingsModel CustomizationSettings = new FenriRo.Models.CustomizationSettingsModel();
        public static string AppName = "fenriro";
        public static bool IsManualShowPremium = false;
        public static bool IsManualHideGuestLogin = false;
        public static List<FenriRo.Models.UserInputFee> UserInputFees = new List<FenriRo.Models.UserInputFee>();
        public static int EntryHeight = 35;
        public static int PickerHeight = 35;
	}
}
