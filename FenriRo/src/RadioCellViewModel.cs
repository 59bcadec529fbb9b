/*
 * View model for a selectable row with a title, a selected flag and a sort option id. The check
 * image is derived from the selected flag rather than stored.
 */
using System.Collections.Generic;

namespace FenriRo
{
    public class RadioCellViewModel : BaseViewModel
    {
        #region [ -- Properties -- ]

        private string _title;
        public string Title
        {
            get { return _title; }
            set { SetField(ref _title, value); }
        }

        private string CheckedImage = "checked.png";
        private string UncheckedImage = "unchecked.png";
        public string CheckImage
        {
            get
            {
                // Computed on every read, so it always matches IsSelected.
                return IsSelected ? CheckedImage : UncheckedImage;

            }
            // The empty setter discards any value assigned to CheckImage.
            set 
            {
            }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            // Passes "CheckImage" to SetField alongside the field, since that property depends on
            // this one.
            set { SetField(ref _isSelected, value, new List<string> { "CheckImage" }); }
        }

        public int SortOptionId { get; set; }

        #endregion [ -- Properties -- ]
    }
}
