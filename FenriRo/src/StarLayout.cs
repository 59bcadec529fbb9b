/*
 * A tappable five-star picker. LoadStars creates five white star buttons. Tapping the star at
 * index n turns stars 0 through n gold and the rest white, and sets Rating to n + 1. StarHeight
 * and StarWidth must be set before LoadStars, because the buttons read them when created. A second
 * call appends five more buttons to both the list and the layout.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace FenriRo
{
    public class StarLayout : StackLayout
    {
        public const int StarCount = 5;
        public const string StarWhitePath = "starwhite.png";
        public const string StarGoldPath = "stargold.png";
        List<Button> StarButtonList = new List<Button>();
        /// <summary>
        /// Stays 0 until the first tap. Assigning it does not change the star images.
        /// </summary>
        public int Rating { get; set; }

        public int StarHeight { get; set; }
        public int StarWidth { get; set; }

        public StarLayout()
        {
            BackgroundColor = UIConstants.LightPurple;
            Orientation = StackOrientation.Horizontal;
            HorizontalOptions = LayoutOptions.CenterAndExpand;
        }

        public void LoadStars()
        {
            for (var i = 0; i < StarCount; i++)
            {
                var button = new Button()
                {
                    BackgroundColor = UIConstants.LightPurple,
                    Image = Xamarin.Forms.ImageSource.FromFile(StarWhitePath) as FileImageSource,

                    HeightRequest = StarHeight,
                    WidthRequest = StarWidth
                };

                // A for loop shares one variable across iterations, so without this copy every
                // handler would capture the final value 5 instead of its own index.
                var starIndex = i;

                button.Clicked += (sender, e) =>
                {
                    // All stars are reset to white first, so a lower tap after a higher one clears
                    // the extra gold stars.
                    foreach (var item in StarButtonList)
                    {
                        item.Image = Xamarin.Forms.ImageSource.FromFile(StarWhitePath) as FileImageSource;
                    }

                    var stopTrigger = false;

                    // Example: tapping the third star (starIndex 2) makes indexes 0–2 gold, sets
                    // stopTrigger and Rating = 3 at index 2, and leaves indexes 3 and 4 white.
                    for (var ii = 0; ii < StarCount; ii++)
                    {
                        if (!stopTrigger)
                        {
                            StarButtonList[ii].Image = Xamarin.Forms.ImageSource.FromFile(StarGoldPath) as FileImageSource;
                        }

                        if (ii == starIndex)
                        {
                            stopTrigger = true;
                            Rating = (starIndex + 1);
                        }
                    }
                };

                StarButtonList.Add(button);
            }

            foreach(var item in StarButtonList)
            {
                this.Children.Add(item);
            }
        }
    }
}
