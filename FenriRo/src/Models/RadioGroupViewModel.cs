/*
 * Builds the party-type choices for a bindable radio group and tracks the selection. It raises
 * PropertyChanged only when SelectedIndex really changes or the list is replaced.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace FenriRo.Models
{
    public class RadioGroupViewModel : INotifyPropertyChanged
    { 
        Dictionary<int, string> myList;

        /// <summary>
        /// -1 marks no selection; because key 0 is a real choice, -1 cannot collide with it.
        /// </summary>
        int selectedIndex = -1;

        /// <summary>
        /// The flag goes straight to LoadData and defaults to false, which gives all four choices.
        /// </summary>
        public RadioGroupViewModel(bool isRefinanceOrHomeEquity = false)
        {
            myList = new Dictionary<int, string>();
            LoadData(isRefinanceOrHomeEquity);
        }

        void LoadData(bool isRefinanceOrHomeEquity = false)
        {
            MyList.Add(0, "Consumer");
            // Realtor is left out for refinance or home equity, leaving keys 0, 2 and 3. Keys
            // therefore act as stable identifiers, not positions.
            if (!isRefinanceOrHomeEquity) { MyList.Add(1, "Realtor"); }
            MyList.Add(2, "Lender");
            MyList.Add(3, "Mortgage Broker Other Parties");
        }

        public Dictionary<int, string> MyList 
        {
            get { return myList; }

            set
            {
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
