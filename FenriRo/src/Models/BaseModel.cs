/*
 * Shared change-notification base. OnPropertyChanged takes the caller's member name by default and
 * raises PropertyChanged only when a handler exists and the name is non-empty.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace FenriRo.Models
{
    public class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            if (PropertyChanged != null && !string.IsNullOrEmpty(propertyName))
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
