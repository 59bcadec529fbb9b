/*
 * Builds a horizontal title bar for Xamarin.Forms pages, with a left slot of close, back and
 * left-menu images, a centered title label with an optional logo, and a right slot holding a menu
 * image. The constructor assembles these children and applies platform-specific height and
 * padding. It then chooses which images show from the modal, back-button and logo flags. Taps on
 * the back and close images both go through BackButton_Clicked, which runs CustomBackButtonAction
 * and pops the navigation stack when that action is absent or returns false; a menu tap presents
 * the root page.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FenriRo
{
    public class TitleLayout2 : StackLayout
    {
        internal TitleLabel TitleLabel = new TitleLabel()
        {
            FontSize = 20,
            TextColor = UIConstants.TitleBarTextColor,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            MinimumWidthRequest = 125
        };

        internal Image Logo = new Image
        {
            Source = "logo.png",
            IsVisible = false,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HeightRequest = 25,
            WidthRequest = 25,
        };

        internal StackLayout TitleContainer = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Color.Transparent,
            MinimumWidthRequest = 150,
            HeightRequest = 25
        };

        /// <summary>
        /// The icon path is read from GetCancelIcon once, when each instance is built, so later
        /// color-constant changes do not update this image; width is 25 on iOS and 30 elsewhere.
        /// </summary>
        public Image CloseButton = new Image()
        {
            Source = ImageSource.FromFile(GetCancelIcon) as FileImageSource,
            WidthRequest = Device.RuntimePlatform == Device.iOS ? 25 : 30,
            HeightRequest = 25,
            BackgroundColor = Color.Transparent,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            IsVisible = false
        };

        public Image BackButton = new Image()
        {
            VerticalOptions = LayoutOptions.CenterAndExpand,
            BackgroundColor = UIConstants.PrimaryColor,
            IsVisible = false,
            Source = ImageSource.FromFile(GetBackIcon) as FileImageSource,
            WidthRequest = Device.RuntimePlatform == Device.iOS ? 25 : 30,
            HeightRequest = 25
        };

        /// <summary>
        /// Starts hidden, and the constructor attaches no tap handler to it.
        /// </summary>
        public Image MenuButtonLeft = new Image()
        {
            Source = ImageSource.FromFile(GetMenuIcon) as FileImageSource,
            BackgroundColor = Color.Transparent,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            WidthRequest = 30,
            IsVisible = false
        };

        internal StackLayout ActionLeftContainer = new StackLayout()
        {
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Color.Transparent,
            WidthRequest = 30
        };

        /// <summary>
        /// Visible by default; only the modal branch of the constructor hides it.
        /// </summary>
        public Image MenuButton = new Image()
        {
            Source = ImageSource.FromFile(GetMenuIcon) as FileImageSource,
            BackgroundColor = Color.Transparent,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            WidthRequest = 30
        };

        internal StackLayout ActionRightContainer = new StackLayout
        {
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Color.Transparent,
            HeightRequest = 25,
            WidthRequest = 30
        };

        /// <summary>
        /// Set once from the constructor argument; besides picking the visible button, it decides
        /// whether NavigateBack pops a modal page or a regular page.
        /// </summary>
        private bool IsModal { get; set; }

        private bool ShowBackButton { get; set; }

        private bool ShowLogo { get; set; }

        /// <summary>
        /// Returning true means the action handled the tap and no navigation happens; returning
        /// false lets the default pop run.
        /// </summary>
        public Func<Task<bool>> CustomBackButtonAction { get; set; }

        public string Title { get
            {
                return TitleLabel.Text;
            }
            set
            {
                TitleLabel.Text = value;
            }
        }

        /// <summary>
        /// Write-only: true paints the left slot green and the right slot yellow, and false
        /// restores both to transparent.
        /// </summary>
        private bool HighlightBackgrounds
        {
            set
            {
                if (value)
                {
                    ActionLeftContainer.BackgroundColor = Color.Green;
                    ActionRightContainer.BackgroundColor = Color.Yellow;
                }
                else
                {
                    ActionLeftContainer.BackgroundColor = Color.Transparent;
                    ActionRightContainer.BackgroundColor = Color.Transparent;
                }
            }
        }

        /// <summary>
        /// The white variant is chosen whenever the title text color is anything other than
        /// TextColorDark. iOS gets a folder-qualified path under Images/Menu, while Android and
        /// every other platform use the bare file name.
        /// </summary>
        public static string GetMenuIcon
        {
            get
            {
                var white = UIConstants.TitleBarTextColor != UIConstants.TextColorDark;
                switch (Device.RuntimePlatform)
                {
                    case Device.Android: return white ? "menu.png" : "menublack.png";
                    case Device.iOS: return white ? "Images/Menu/menu.png" : "Images/Menu/menublack.png";
                    default: return white ? "menu.png" : "menublack.png";
                }
            }
        }

        /// <summary>
        /// Same selection rule as GetMenuIcon, with paths under Images/Back on iOS.
        /// </summary>
        public static string GetBackIcon
        {
            get
            {
                var white = UIConstants.TitleBarTextColor != UIConstants.TextColorDark;
                switch (Device.RuntimePlatform)
                {
                    case Device.Android: return white ? "back.png" : "backblack.png";
                    case Device.iOS: return white ? "Images/Back/back.png" : "Images/Back/backblack.png";
                    default: return white ? "back.png" : "backblack.png";
                }
            }
        }        

        /// <summary>
        /// Same selection rule as GetMenuIcon, with paths under Images/Cancel on iOS.
        /// </summary>
        public static string GetCancelIcon
        {
            get
            {
                var white = UIConstants.TitleBarTextColor != UIConstants.TextColorDark;
                switch (Device.RuntimePlatform)
                {
                    case Device.Android: return white ? "cancel.png" : "cancelblack.png";
                    case Device.iOS: return white ? "Images/Cancel/cancel.png" : "Images/Cancel/cancelblack.png";
                    default: return white ? "cancel.png" : "cancelblack.png";
                }
            }
        }

        /// <summary>
        /// Unlike the icon properties, this keys off MenuBackgroundColorText. It inserts "black"
        /// before the extension, so "home.png" becomes "homeblack.png".
        /// Path.GetFileNameWithoutExtension drops any directory, so "Images/Menu/menu.png" comes
        /// back as "menublack.png".
        /// </summary>
        public string SetIconColor(string icon)
        {
            if (UIConstants.MenuBackgroundColorText == UIConstants.TextColorDark)
            {
                return Path.GetFileNameWithoutExtension(icon) + "black" + Path.GetExtension(icon);
            }
            return icon;
        }

        public TitleLayout2(string title, bool showBackButton = false, bool isModal = false, bool showLogo = true)
        {
            IsModal = isModal;
            ShowBackButton = showBackButton;
            ShowLogo = showLogo;
            Title = title;
            
            TitleContainer.Children.Add(TitleLabel);
            TitleContainer.Children.Add(Logo);
            ActionLeftContainer.Children.Add(CloseButton);
            ActionLeftContainer.Children.Add(BackButton);
            ActionLeftContainer.Children.Add(MenuButtonLeft);
            ActionRightContainer.Children.Add(MenuButton);


            this.BackgroundColor = UIConstants.TitleBarColor;
            this.HeightRequest = Device.RuntimePlatform == Device.iOS ? 35 : 40;
            this.Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(5, 15, 5, 5) : 5;
            this.Orientation = StackOrientation.Horizontal;
            this.Children.Add(ActionLeftContainer);
            this.Children.Add(TitleContainer);
            this.Children.Add(ActionRightContainer);

            // The order of these three checks decides the result. The back-button block runs after
            // the modal block, so when both flags are true the back image shows, not the close
            // image. The logo block runs last, so with the default showLogo of true the logo shows
            // even though the back-button block hid it.
            if (IsModal)
            {
                // In modal mode the right-hand menu image is hidden; in back-button mode it stays
                // visible.
                MenuButton.IsVisible = false;
                BackButton.IsVisible = false;
                CloseButton.IsVisible = true;
            }

            if (ShowBackButton)
            {
                CloseButton.IsVisible = false;
                BackButton.IsVisible = true;
                Logo.IsVisible = false;
            }

            if (ShowLogo)
            {
                Logo.IsVisible = true;
            }

            var backButtonTapped = new TapGestureRecognizer();
            backButtonTapped.Tapped += BackButton_Clicked;
            BackButton.GestureRecognizers.Add(backButtonTapped);

            var menuButtonTapped = new TapGestureRecognizer();
            menuButtonTapped.Tapped += MenuButton_Clicked;
            MenuButton.GestureRecognizers.Add(menuButtonTapped);

            // The close image shares the back handler, so it also honors CustomBackButtonAction
            // and pops modally when IsModal is set.
            var closeButtonTapped = new TapGestureRecognizer();
            closeButtonTapped.Tapped += BackButton_Clicked;
            CloseButton.GestureRecognizers.Add(closeButtonTapped);
        }

        private void MenuButton_Clicked(object sender, EventArgs e)
        {
            // Taps do nothing until RootPageHelper.RootPage has been assigned.
            if (RootPageHelper.RootPage == null)
                return;

            RootPageHelper.RootPage.Present();
        }

        private async void BackButton_Clicked(object sender, EventArgs e)
        {
            if (CustomBackButtonAction != null)
            {
                // An action that returns true ends handling here; false falls through to the
                // default navigation.
                var completed = await CustomBackButtonAction.Invoke();
                if (!completed)
                    NavigateBack();
            }
            else
                NavigateBack();
        }

        private void NavigateBack()
        {
            if (IsModal)
            {
                // The returned pop task is not awaited, so the handler returns before the page
                // transition completes.
                Navigation.PopModalAsync();
            }
            else
            {
                Navigation.PopAsync();
            }
        }


    }
}
