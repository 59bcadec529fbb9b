/*
 * Base for view models that notify bindings of property changes: subclasses route setters through
 * SetField, which stores the value and raises PropertyChanged under the calling property's name,
 * and can override Initialize for async setup, which by default returns an already-completed task.
 */
using System.Threading.Tasks;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace FenriRo
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Implementation

        public event PropertyChangedEventHandler PropertyChanged;

        internal virtual Task Initialize(params object[] args) => Task.FromResult(0);

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
        {
            // Equal values return false without raising the event, so no-op assignments don't
            // refresh bindings.
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;

            field = value;
            OnPropertyChanged(propertyName);

            return true;
        }

        protected void SetField<T>(ref T field, T value, List<string> dependentProperties, [CallerMemberName] string propertyName = null)
        {
            if ((object)field != (object)value)
            {
                field = value;
                OnPropertyChanged(propertyName);

                // Each listed name gets its own event, in list order, after the changed property's
                // own event.
                foreach (var prop in dependentProperties)
                    OnPropertyChanged(prop);
            }
        }

        #endregion
    }
}
