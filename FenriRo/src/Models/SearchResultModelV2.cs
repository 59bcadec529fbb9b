/*
 * Holds one vendor search result for display, with a logo source, totals and a check image;
 * TitleInsuranceFee keeps a matching sentence in TitleInsuranceFeeText, and the backed properties
 * go through BaseViewModel.SetField.
 */
using System;
using Xamarin.Forms;
using static FenriRo.Models.SearchResultModelV2;

namespace FenriRo.Models
{
    public class SearchResultModelV2 : BaseViewModel
    {
        /// <summary>
        /// Image names meant for CheckImage; NoImage is null rather than an empty string.
        /// </summary>
        public const string CheckedImage = "checked.png";
        public const string UncheckedImage = "unchecked.png";
        public const string NoImage = null;

        public int CompanyID { get; set; }

        public AddressModelV2 Address { get; set; }

        public string Email { get; set; }

        public decimal FeesTotal { get; set; }

        public decimal TaxTotal { get; set; }

        public string Name { get; set; }

        public string Phone { get; set; }

        public string CompanyLogoPath { get; set; }

        public ImageSource CompanyLogoStream { get; set; }

        public Guid Token { get; set; }

        public decimal RatingAverage { get; set; }

        public string CompanySlogan { get; set; }


        private string _CheckImage;
        public string CheckImage
        {
            get { return _CheckImage; }
            set { SetField(ref _CheckImage, value); }
        }

        /// <summary>
        /// Plain auto-properties, so changing them raises no notification and leaves CheckImage
        /// alone; callers must set CheckImage themselves.
        /// </summary>
        public bool CompareMode { get; set; }
        public bool IsSelected { get; set; }

        private decimal _TitleInsuranceFee;
        public decimal TitleInsuranceFee
        {
            get
            {
                return _TitleInsuranceFee;
            }
            set
            {

               // The sentence is rebuilt only in the branch where SetField returns true; with a
               // false return, only a zero or negative value rewrites it. Example under en-US: 350
               // gives "for estimated $350.00", while 0 or -5 give the no-additional-cost
               // sentence.
               if(SetField(ref _TitleInsuranceFee, value))
                {
                    if (TitleInsuranceFee < 0 || TitleInsuranceFee == 0)
                    {
                        TitleInsuranceFeeText = "at no additional estimated cost to buyer. Seller may pay this cost.";
                    }
                    else
                    {
                        TitleInsuranceFeeText = "for estimated " + TitleInsuranceFee.ToString("C");
                    }
                }
               else if (TitleInsuranceFee < 0 || TitleInsuranceFee == 0)
                {
                    TitleInsuranceFeeText = "at no additional estimated cost to buyer. Seller may pay this cost.";
                } 
            }
        }
        private decimal _Total;
        public decimal Total
        {
            get
            {
                return _Total;
            }
            set
            {
               SetField(ref _Total, value);
            }
        }

        private string _TitleInsuranceFeeText;
        public string TitleInsuranceFeeText
        {
            get
            {
                return  _TitleInsuranceFeeText;
            }
            set
            {
                SetField(ref _TitleInsuranceFeeText, value);
            }
        }

        /// <summary>
        /// Holds the CheckImage property name as a string constant, reachable unqualified through
        /// the using static import above.
        /// </summary>
        public class Constants
        {
            public const string CheckImage = "CheckImage";
        }

    }
}
