/*
 * Backs a single-option agreement choice for a bindable control. The constructor fills a
 * dictionary with one entry keyed 1, and SelectedIndex raises change notifications only when its
 * value really changes.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace FenriRo.Models
{
    public class AgreeViewModel : INotifyPropertyChanged
    { 
        Dictionary<int, string> myList;

        /// <summary>
        /// Starts at -1 so no option counts as selected until a binding sets one.
        /// </summary>
        int selectedIndex = -1;

        public AgreeViewModel()
        {
            myList = new Dictionary<int, string>();
            LoadData();
        }

        void LoadData()
        {
            MyList.Add(1, "I agree");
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
                // Returning early on an equal value keeps bindings from getting redundant change
                // events.
                if (selectedIndex == value) return;

                selectedIndex = value;
                NotifyPropertyChanged("SelectedIndex");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            // Taking a local copy means a handler detaching at the same moment cannot cause a null
            // call.
            var onPropertyChanged = PropertyChanged;

            onPropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
