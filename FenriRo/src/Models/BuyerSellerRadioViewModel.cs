/*
 * Supplies a buyer/seller choice list for a bindable selector. The constructor fills a dictionary
 * keyed 1 and 2, and SelectedIndex raises PropertyChanged only on a real change.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace FenriRo.Models
{
    public class BuyerSellerRadioViewModel : INotifyPropertyChanged
    { 
        Dictionary<int, string> myList;

        /// <summary>
        /// -1 means nothing is chosen yet, and it does not clash with the dictionary keys 1 and 2.
        /// </summary>
        int selectedIndex = -1;

        public BuyerSellerRadioViewModel()
        {
            myList = new Dictionary<int, string>();
            LoadData();
        }

        void LoadData()
        {
            MyList.Add(1, "Buyer");
            MyList.Add(2, "Seller");
        }

        public Dictionary<int, string> MyList 
        {
            get { return myList; }

            set
            {
                // Replacing the list always notifies, even when the same instance is assigned
                // again.
                myList = value;
                NotifyPropertyChanged("MyList");
            }
        }

        public int SelectedIndex 
        {
            get { return selectedIndex; }
            set 
            {
                if (selectedIndex == value) return;

                selectedIndex = value;
                NotifyPropertyChanged("SelectedIndex");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            var onPropertyChanged = PropertyChanged;

            onPropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
