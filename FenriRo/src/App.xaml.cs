/*
 * Starts the app and applies its cached or fetched settings. The constructor opens the SQLite
 * connection, creates the cache tables, sets font sizes, the company id and the platform services,
 * shows a loading page, and then starts CheckIfTitleAgentSettingsInCache. That method loads
 * settings from the local tables or fetches them through InsertCache. It then applies the
 * customization and colors to static state and UIConstants, and DetermineLender swaps in the login
 * or root page. The static members hold the settings, user and flags that the rest of the app
 * reads. SetColors must run before DetermineLender because it sets NeedsLogin.
 */
using System;
using System.Linq;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FenriRo.Pages;
using FenriRo.Utility;
using FenriRo.Models;
using FenriRo.Business;
using System.Threading.Tasks;
using FenriRo.Interfaces;
using System.Collections.Generic;

namespace FenriRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application, IApp
    {
        /// <summary>
        /// The one shared connection, set in the constructor before any cache method reads or
        /// writes through it.
        /// </summary>
        public static SQLiteConnection SqliteDB;
        public static ICredentialsService CredentialService { get; set; }
        public static ILogger LoggerService { get; set; }
        /// <summary>
        /// Set in SetColors from SetOwnersPremiumAlwaysAs, so both flags start out with the same
        /// value.
        /// </summary>
        public static bool IncludeOP { get; set; }

        public static FenriRoVendorFeeDetail vendor;
        public static ConsumerHudFeeModel hudModel;
        public static bool IsAddressValidated { get; set; }
        public static bool IsLenderApp { get; set; }
        /// <summary>
        /// Copied from the settings in SetColors; DetermineLender reads it to choose between the
        /// login page and RootPage.
        /// </summary>
        public static bool NeedsLogin { get; set; }
        public static SearchResultModelV2 SelectedAgent { get; set; }
        public static int LabelFontSize;
        public static int LargerFont;
        public static bool HasSDCardAccess { get; set; }
        public static int EntryFontSize;
        public static int PickerFontSize;
        public static bool IsTitleAgent { get; set; }
        public static bool SetOwnersPremiumAlwaysAs { get; set; }

        public static decimal PayoffAmount { get; set; }
        public static string AppVersion { get; set; }

        public static string Title { get; set; }

        public static string ResourceFolder { get; set; }

        /// <summary>
        /// Stays 0 when the "CompanyID" config value is missing or not an integer, and 0 makes
        /// SetColors replace the branding with built-in defaults.
        /// </summary>
        public static int CompanyId { get; set; }

        public static decimal CommissionPercent { get; set; }

        /// <summary>
        /// Setter only: the value goes to the platform's IStatusBarDependency, and the
        /// null-conditional call does nothing when no implementation is registered.
        /// </summary>
        public static bool StatusBarHidden
        {
            set
            {
                DependencyService.Get<IStatusBarDependency>()?.Set(value);
            }
        }

        /// <summary>
        /// Stores the signed-in user and, when asked, persists the credentials so that
        /// DetermineLender can rebuild User from CredentialService on the next launch. If a vendor
        /// detail exists, it gets a fresh User copied from this user.
        /// </summary>
        public static void SetUserInfo(UserModel user, bool staySignedIn)
        {
            User = user;
            if (staySignedIn)
            {
                // Saves the user name, an empty string, the user id and the tenant identifier;
                // DetermineLender later reads back only the name, id and tenant.
                CredentialService.SaveCredentials(user.UserName, string.Empty, user.UserId, user.TenantIdentifier);
            }
            if (vendor != null)
            {
                vendor.User = new Models.User();
                vendor.User.UserID = User.UserId;
                vendor.User.UserName = User.UserName;
                // A user whose TenantIdentifier equals Guid.Empty is marked as a guest; any other
                // tenant marks a regular user.
                if (User.TenantIdentifier == Guid.Empty)
                {
                    vendor.User.IsGuest = true;
                }
                else
                {
                    vendor.User.IsGuest = false;
                }
            }
        }
        public App()
        {
            InitializeComponent();
            // The connection must exist before CreateSqliteDBTables and the cache reads in
            // CheckIfTitleAgentSettingsInCache.
            SqliteDB = DependencyService.Get<ISQLite>().GetConnection();
            // Ensures the cache tables exist, so the Table reads do not fail on a first launch.
            CreateSqliteDBTables();

            AppHelper.App = this;
                       

            LabelFontSize = 14;
            LargerFont = 6;
            // Entry and picker text is 14 on iOS and 7 on every other platform.
            EntryFontSize = Device.RuntimePlatform == Device.iOS ? 14 : 7;
            PickerFontSize = Device.RuntimePlatform == Device.iOS ? 14 : 7;
            int id = 0;

            // TryParse leaves id at 0 on failure, so a missing or non-numeric value gives
            // CompanyId 0.
            int.TryParse(Configuration.GetValue("CompanyID"), out id);
            CompanyId = id;

            // Both services must be resolved before the settings load, because DetermineLender
            // calls CredentialService.
            CredentialService = DependencyService.Get<ICredentialsService>();
            LoggerService = DependencyService.Get<ILogger>();
            // Convert.ToBoolean returns false for a null value and throws FormatException for text
            // other than "True" or "False" in any casing.
            IsManualShowPremium = Convert.ToBoolean(Configuration.GetValue("IsManualShowPremium"));
            IsManualHideGuestLogin = Convert.ToBoolean(Configuration.GetValue("IsManualHideGuestLogin"));
            // The loading page stays up until DetermineLender replaces MainPage.
            MainPage = new Pages.LoadingPage();
            // Not awaited: the constructor returns at the method's first await, and an exception
            // raised after that goes to the synchronization context, not to this caller.
            CheckIfTitleAgentSettingsInCache();
        }

        /// <summary>
        /// check cache values from TitleAgent table and CustomizationSetting table.
        /// If local db table does not exist, will insert Local cache to DB
        /// </summary>
        public async void CheckIfTitleAgentSettingsInCache()
        {
            // Only the first row is read; InsertCache clears the table before inserting, so one
            // row is expected.
            var settingsInCache = SqliteDB.Table<SettingsModel>().FirstOrDefault();

            SettingsModel settingsModel;

            if (settingsInCache != null)
            {
                settingsModel = settingsInCache;

                // The list properties are filled from their own tables because InsertCache stores
                // them there, apart from the settings row.
                List<SearchNeedModel> searchNeeds = SqliteDB.Table<SearchNeedModel>().ToList();
                if (searchNeeds != null)
                {
                    settingsModel.SearchNeeds = searchNeeds;
                }

                List<PropertyTypeModel> propertyTypes = SqliteDB.Table<PropertyTypeModel>().ToList();
                if (propertyTypes != null)
                {
                    // Rows are sorted by Value and mapped to PickerModel; for example, stored
                    // Values 3 and 1 come out as 1, then 3.
                    settingsModel.PropertyTypes = propertyTypes
                                                    .OrderBy(p => p.Value)
                                                    .Select(p => new PickerModel { Text = p.Text, Value = p.Value })
                                                    .ToList();
                }

                List<OwnerOccupiedTypeModel> livingHereList = SqliteDB.Table<OwnerOccupiedTypeModel>().ToList();
                if (livingHereList != null)
                {
                    settingsModel.LivingHere = livingHereList
                                                .OrderBy(p => p.Value)
                                                .Select(p => new PickerModel { Text = p.Text, Value = p.Value })
                                                .ToList();
                }
            }
            else
            {
                // Cache miss: the settings come from the network, and if InsertCache throws the
                // method stops here with only the loading page shown.
                settingsModel = await InsertCache();
            }
            // The loan options are built in code on every start and are never cached.
            settingsModel.OptionLoan = new List<PickerModel>();
            settingsModel.OptionLoan.Add(new PickerModel { Text = "Yes", Value = 1 });
            settingsModel.OptionLoan.Add(new PickerModel { Text = "No", Value = 0 });
            settingsModel.OptionLoan.Add(new PickerModel { Text = "I don't know", Value = 1 });

            // On a first launch this downloads the customization synchronously before the colors
            // are applied.
            SetCustomizationSettings();

            // Must precede DetermineLender because SetColors sets NeedsLogin from the loaded
            // settings.
            SetColors(settingsModel);

            // AppHelper.App was set to this instance in the constructor.
            AppHelper.App.DetermineLender();

            // With a cache hit the UI is already built from stale data; this refresh only rewrites
            // the local tables, so new server values appear on the next launch. Offline or on a
            // server error the cached tables stay as they are.
            if (settingsInCache != null)
            {
                try
                {
                    await InsertCache();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Uses the cached customization row, or downloads one when none exists. It then publishes
        /// the uppercase choice as the "showTextUppercase" application resource for XAML to use.
        /// </summary>
        private void SetCustomizationSettings()
        {
            var customization = SqliteDB.Table<CustomizationSettingsModel>().FirstOrDefault();
            if (customization == null)
            {
                customization = InsertCustomizationSettingToCache();
            }

            CustomizationSettings = customization;
            // A true flag maps to TextTransform.Uppercase; false maps to TextTransform.Default.
            Application.Current.Resources["showTextUppercase"] = CustomizationSettings.ShowAllTextUppercase ? TextTransform.Uppercase : TextTransform.Default;

        }

        /// <summary>
        /// Clears the user and the stored credentials and goes to the login page whatever
        /// NeedsLogin is; the cached settings stay in place.
        /// </summary>
        public void Logout()
        {
            User = null;

            CredentialService.DeleteCredentials();
            MainPage = new NavigationPage(new LoginPage());
        }

        /// <summary>
        /// Rebuilds User from the stored credentials, if any. The login page is shown only when
        /// NeedsLogin is true and no credentials exist. For example, with NeedsLogin false and no
        /// credentials, RootPage opens with User null.
        /// </summary>
        public void DetermineLender()
        {
            if (CredentialService.DoCredentialsExist())
            {
                User = new UserModel();
                User.UserId = CredentialService.UserId;
                User.UserName = CredentialService.UserName;
                User.TenantIdentifier = CredentialService.TenantIdentifier;
            }
            else
            {
                User = null;
            }

            if (NeedsLogin && User == null)
            {
                MainPage = new NavigationPage(new LoginPage());
            }
            else
            {
                MainPage = new RootPage();
            }
        }

        public void SetMainPage()
        {
            MainPage = new RootPage();
        } 
        
        private void CreateSqliteDBTables()
        {
            SqliteDB.CreateTable<SettingsModel>();
            SqliteDB.CreateTable<CustomizationSettingsModel>();
            SqliteDB.CreateTable<SearchNeedModel>();
            SqliteDB.CreateTable<PropertyTypeModel>();
            SqliteDB.CreateTable<OwnerOccupiedTypeModel>();
        }
        /// <summary>
        /// CustomizationSettingsModel is left out, so a settings refresh keeps the customization
        /// row; only InsertCustomizationSettingToCache clears that table.
        /// </summary>
        private void DeleteSqliteDBTables()
        {
            SqliteDB.DeleteAll<SettingsModel>();
            SqliteDB.DeleteAll<SearchNeedModel>();
            SqliteDB.DeleteAll<PropertyTypeModel>();
            SqliteDB.DeleteAll<OwnerOccupiedTypeModel>();
        }

        /// <summary>
        /// Fetches fresh settings, replaces the local cache rows with them and returns the fetched
        /// model.
        /// </summary>
        private async Task<SettingsModel> InsertCache()
        {
            // Fetched before the tables are cleared, so if the call throws the previous cache
            // stays intact. A failed call returns a model without lists (or none), which throws
            // here for the same reason.
            var settingsModel = await CompanyControl.GetConfigurationV2();
            if (settingsModel?.SearchNeeds == null)
                throw new InvalidOperationException("The app settings could not be loaded.");

            // Runs only after the fetched model has passed the check above, so the old cache is
            // cleared only when new data is in hand.
            DeleteSqliteDBTables();

            SqliteDB.Insert(settingsModel);
            // The second argument makes sqlite-net insert the whole list inside one transaction.
            SqliteDB.InsertAll(settingsModel.SearchNeeds, true);

            // PickerModel entries become PropertyTypeModel rows, the reverse of the mapping done
            // when the cache is read.
            List<PropertyTypeModel> propertyTypeRows = settingsModel.PropertyTypes.ConvertAll(p => new PropertyTypeModel { Text = p.Text, Value = p.Value });
            SqliteDB.InsertAll(propertyTypeRows, true);

            List<OwnerOccupiedTypeModel> livingHereRows = settingsModel.LivingHere.ConvertAll(p => new OwnerOccupiedTypeModel { Text = p.Text, Value = p.Value });
            SqliteDB.InsertAll(livingHereRows, true);

            return settingsModel;
        }
        /// <summary>
        /// Downloads the customization file text and deserializes it, plus the home screen logo
        /// when it is enabled. It replaces the cached row only when the download returned text.
        /// Otherwise it returns defaults without writing them, so the next launch tries again.
        /// </summary>
        private CustomizationSettingsModel InsertCustomizationSettingToCache()
        {
            S3Control s3Control = new S3Control();
            string configurationFile = s3Control.DownloadConfigFile(Configuration.GetValue("BucketName"), Configuration.GetValue("ConfigFile"), Configuration.GetValue("AccessKey"), Configuration.GetValue("SecretKey"));
            if (!string.IsNullOrWhiteSpace(configurationFile))
            {
                var customization = Newtonsoft.Json.JsonConvert.DeserializeObject<CustomizationSettingsModel>(configurationFile);
                if (customization.ShowLogoMainScreen)
                {
                    // The logo path keeps the first two segments of ConfigFile; for example,
                    // "a/b/config.json" gives "a/b/HomeScreenLogo.png".
                    var configFilePathParts = Configuration.GetValue("ConfigFile").Split('/');
                    var fileName = configFilePathParts[0] + "/" + configFilePathParts[1] + "/HomeScreenLogo.png";
                    byte[] imageAsBytes = s3Control.DownloadLogo(Configuration.GetValue("BucketName"), fileName, Configuration.GetValue("AccessKey"), Configuration.GetValue("SecretKey"));
                    if (imageAsBytes != null)
                    {
                        // The logo is kept as a Base64 string so it can be stored in the
                        // customization row.
                        customization.Logo = Convert.ToBase64String(imageAsBytes);
                    }
                }
                SqliteDB.DeleteAll<CustomizationSettingsModel>();
                SqliteDB.Insert(customization);

                return customization;
            }
            return new CustomizationSettingsModel() { ShowAllTextUppercase = false, ShowLogoMainScreen = false, ShowLegendColorSameAsChart = true, ShowLegendValueBold = false };
        }

        /// <summary>
        /// With CompanyId 0, the settings' branding is first overwritten with built-in defaults.
        /// The flags are then copied to static properties, and each hex string becomes a
        /// UIConstants color, with a fallback used when the string is null.
        /// </summary>
        private void SetColors(SettingsModel settingsModel)
        {
            if (CompanyId == 0)
            {
                settingsModel.CompanyID = 0;
                settingsModel.Title = "FenriRo";
                settingsModel.TitleBarColor = "ffffff";
                settingsModel.TitleBarTextColor = TextColor.Dark;
                settingsModel.SearchPageContainerColor = "d3d3d3";
                settingsModel.SearchPageContainerText = TextColor.Dark;
                settingsModel.MenuBackgroundColor = "ffffff";
                settingsModel.MenuBackgroundText = TextColor.Dark;
                settingsModel.PrimaryColor = "d3d3d3";
                settingsModel.SecondaryColor = "72279B";
                settingsModel.ThirdColor = "8dc63f";
                settingsModel.PrimaryButtonColor = "d3d3d3";
                settingsModel.PrimaryButtonColorText = TextColor.Dark;
                settingsModel.SecondaryButtonColor = "d3d3d3";
                settingsModel.SecondaryButtonColorText = TextColor.Dark;
                settingsModel.ContactUsBackgroundColor = "ffffff";
                settingsModel.PrimaryTextColor = "72279B";
                settingsModel.PrimaryBackgroundHintColor = "f5f5f5";
                settingsModel.HintColor = "#515151";
                settingsModel.PrimaryColorText = TextColor.Dark;
            }

            // Settings holds this same model object, including any defaults written above.
            Settings = settingsModel;
            NeedsLogin = settingsModel.NeedsLogin;
            IsTitleAgent = settingsModel.IsTitleAgent;
            Title = settingsModel.Title;
            IsLenderApp = settingsModel.IsLenderApp;
            SetOwnersPremiumAlwaysAs = settingsModel.SetOwnersPremiumAlwaysAs;
            IncludeOP = settingsModel.SetOwnersPremiumAlwaysAs;

            // Color.FromHex accepts hex with or without a leading '#', so "#515151" and "515151"
            // give the same color; for example, a null TitleBarColor becomes "ffffff", which is
            // white.
            UIConstants.TitleBarColor = Color.FromHex(settingsModel.TitleBarColor != null ? settingsModel.TitleBarColor : "ffffff");
            // TextColor.Light selects light text; any other value selects dark text.
            UIConstants.TitleBarTextColor = settingsModel.TitleBarTextColor == TextColor.Light ? UIConstants.TextColorLight : UIConstants.TextColorDark;
            UIConstants.MenuBackgroundColor = Color.FromHex(settingsModel.MenuBackgroundColor != null ? settingsModel.MenuBackgroundColor : "ffffff");
            UIConstants.MenuBackgroundColorText = settingsModel.MenuBackgroundText == TextColor.Light ? UIConstants.TextColorLight : UIConstants.TextColorDark;
            UIConstants.SearchPageContainerColor = Color.FromHex(settingsModel.SearchPageContainerColor != null ? settingsModel.SearchPageContainerColor : "d3d3d3");
            UIConstants.SearchPageContainerColorText = settingsModel.SearchPageContainerText == TextColor.Light ? UIConstants.TextColorLight : UIConstants.TextColorDark;
            UIConstants.PrimaryColor = Color.FromHex(settingsModel.PrimaryColor != null ? settingsModel.PrimaryColor : "d3d3d3");
            UIConstants.PrimaryColorText = settingsModel.PrimaryColorText == TextColor.Light ? UIConstants.TextColorLight : UIConstants.TextColorDark;
            UIConstants.SecondaryColor = Color.FromHex(settingsModel.SecondaryColor != null ? settingsModel.SecondaryColor : "72279B");
            UIConstants.SecondaryColorText = settingsModel.SecondaryColorText == TextColor.Light ? UIConstants.TextColorLight : UIConstants.TextColorDark;
            UIConstants.ThirdColor = Color.FromHex(settingsModel.ThirdColor != null ? settingsModel.ThirdColor : "8dc63f");
            UIConstants.ThirdColorText = settingsModel.ThirdColorText == TextColor.Light ? UIConstants.TextColorLight : UIConstants.TextColorDark;
            UIConstants.PrimaryButtonColor = Color.FromHex(settingsModel.PrimaryButtonColor != null ? settingsModel.PrimaryButtonColor : "d3d3d3");
            UIConstants.PrimaryButtonColorText = settingsModel.PrimaryButtonColorText == TextColor.Light ? UIConstants.TextColorLight : UIConstants.TextColorDark;
            UIConstants.SecondaryButtonColor = Color.FromHex(settingsModel.SecondaryButtonColor != null ? settingsModel.SecondaryButtonColor : "d3d3d3");
            UIConstants.SecondaryButtonColorText = settingsModel.SecondaryButtonColorText == TextColor.Light ? UIConstants.TextColorLight : UIConstants.TextColorDark;
            UIConstants.ContactUsBackgroundColor = Color.FromHex(settingsModel.ContactUsBackgroundColor != null ? settingsModel.ContactUsBackgroundColor : "ffffff");
            UIConstants.ContactUsBackgroundText = settingsModel.ContactUsBackgroundText == TextColor.Light ? UIConstants.TextColorLight : UIConstants.TextColorDark;
            UIConstants.PrimaryTextColor = Color.FromHex(settingsModel.PrimaryTextColor != null ? settingsModel.PrimaryTextColor : "72279B");
            UIConstants.PrimaryBackgroundHintColor = Color.FromHex(settingsModel.PrimaryBackgroundHintColor != null ? settingsModel.PrimaryBackgroundHintColor : "f5f5f5");
            UIConstants.HintColor = Color.FromHex(settingsModel.HintColor != null ? settingsModel.HintColor : "515151");
        }
    }
}
