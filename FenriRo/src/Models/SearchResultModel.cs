/*
 * Binds one search result row for display: the company and fee fields are plain properties, while
 * CompareMode and IsSelected set CheckImage, the only property whose change is announced.
 */
using System;
using System.ComponentModel;
using FenriRo.PCL;

namespace FenriRo.Models
{
    public class SearchResultModel : INotifyPropertyChanged
    {
        public Guid SearchId { get; set; }
        public int CompanyId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string FeeNotation { get; set; }
        public string ZipCode { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public int CompanyTitleFeeScheduleId { get; set; }
        public decimal H1400_FeeAmount { get; set; }
        public double MileProximity { get; set; }
        public bool PhysicalBranch { get; set; }
        public bool VirtualBranch { get; set; }
        public bool eCloseServices { get; set; }

        private bool _compareMode;

        /// <summary>
        /// Turning compare mode off also clears the selection through the field, so no IsSelected
        /// change is raised; turning it on shows the unchecked image even if IsSelected is true.
        /// </summary>
        public bool CompareMode
        {
            get
            {
                return _compareMode;
            }
            set
            {
                _compareMode = value;
                if (!value)
                {
                    _isSelected = value;
                }

                CheckImage = value ? "unchecked.png" : string.Empty;
                OnPropertyChanged(nameof(CheckImage));
            }
        }

        private bool _isSelected;

        /// <summary>
        /// Works whatever CompareMode holds, so setting it while compare mode is off still shows a
        /// checked or unchecked image.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                CheckImage = value ? "checked.png" : "unchecked.png";
                OnPropertyChanged(nameof(CheckImage));
            }
        }
        public string CompanyLogoAlternateText { get; set; }
        public string CompanyLogoPath { get; set; }
        public string CheckImage { get; set; }

        /// <summary>
        /// Formats with the current culture's currency pattern; for example, 1250.5 gives
        /// "$1,250.50" under en-US.
        /// </summary>
        public string CostFormatted
        {
            get
            {
                return H1400_FeeAmount.ToString("C");
            }
        }
        public int? ParentCompanyId { get; set; }
        public string ParentCompanyName { get; set; }
        /// <summary>
        /// Computed anew on each read by handing this whole model to
        /// PCL.Helper.FormatShortDescription; nothing is cached.
        /// </summary>
        public string ShortDescription
        {
            get
            {
                return PCL.Helper.FormatShortDescription(this);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
