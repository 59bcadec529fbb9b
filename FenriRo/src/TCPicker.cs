/*
 * A Picker that fills its text Items from a bindable ItemsSource and exposes the chosen text
 * through a two-way SelectedItem. Setting ItemsSource clears Items and adds one display string per
 * element, with the string chosen by the list's exact runtime type. Picking an index pushes that
 * string into SelectedItem, and setting SelectedItem moves SelectedIndex to the matching text.
 * SelectedItem therefore holds the display string, not the model object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;

using FenriRo.Models;

namespace FenriRo
{
    public class TCPicker : Picker
    {
        public TCPicker()
        {
            SelectedIndexChanged += OnSelectedIndexChanged;
        }

        /// <summary>
        /// Two-way binding, with OnItemsSourceChanged rebuilding Items on each change.
        /// </summary>
        public static BindableProperty ItemsSourceProperty =
            BindableProperty.Create<TCPicker, IEnumerable>(o => o.ItemsSource, default(IEnumerable), BindingMode.TwoWay, propertyChanged: OnItemsSourceChanged);

        public IEnumerable ItemsSource
        {
            get
            {
                return ((IEnumerable)GetValue(ItemsSourceProperty));
            }
            set
            {
                SetValue(ItemsSourceProperty, value);
            }
        }
        public static BindableProperty SelectedItemProperty =
            BindableProperty.Create<TCPicker, object>(o => o.SelectedItem, default(Object), BindingMode.TwoWay, propertyChanged: OnSelectedItemChanged);

        public object SelectedItem
        {
            get
            {
                return GetValue(SelectedItemProperty);
            }
            set
            {
                SetValue(SelectedItemProperty, value);
            }
        }


        /// <summary>
        /// The runtime type is matched exactly with ==, so a subclass of List&lt;T&gt;, an array,
        /// or any other IEnumerable leaves Items empty. A null value also leaves Items empty after
        /// the clear.
        /// </summary>
        static void OnItemsSourceChanged(BindableObject bindable, IEnumerable oldvalue, IEnumerable newvalue)
        {
            TCPicker picker = bindable as TCPicker;

            // Clearing first keeps entries from a previous source out of the new list.
            picker.Items.Clear();

            if (newvalue != null)
            {
                var typeOfList = newvalue?.GetType();
                if (typeof(List<StateModel>) == typeOfList)
                {
                    // it is a List of <StateModels>
                    List<StateModel> stateModels = (List<StateModel>) newvalue;
                    foreach (StateModel stateModel in stateModels)
                    {
                        picker.Items.Add(stateModel.Name);
                    }            
                }
                // check if List<SearchNeedModel>
                else if (typeof(List<SearchNeedModel>) == typeOfList)
                {
                    // it is a List of <SearchNeedModel>
                    List<SearchNeedModel> searchNeedModels = (List<SearchNeedModel>)newvalue;
                    foreach (SearchNeedModel searchNeedModel in searchNeedModels)
                    {
                        picker.Items.Add(searchNeedModel.TitleProductName);
                    }
                }
                // check if List<CityModel>
                else if (typeof(List<CityModel>) == typeOfList)
                {
                    // it is a List of <CityModel>
                    List<CityModel> cityModels = (List<CityModel>)newvalue;
                    foreach (CityModel cityModel in cityModels)
                    {
                        picker.Items.Add(cityModel.Name);
                    }
                }
                // check if List<string>
                else if (typeof(List<string>) == typeOfList)
                {
                    foreach (string item in (List<string>)newvalue)
                    {
                        picker.Items.Add(item);
                    }
                }
                // PickerModels
                else if (typeof(List<PickerModel>) == typeOfList)
                {
                    foreach (PickerModel pickerModel in (List<PickerModel>)newvalue)
                    {
                        picker.Items.Add(pickerModel.Text);
                    }
                }
                else if(typeof(List<ErnstLocation>) == typeOfList)
                {
                    foreach (ErnstLocation ernstLocation in (List<ErnstLocation>) newvalue)
                    {
                        picker.Items.Add(ernstLocation.DisplayName);
                    }
                }else if(typeof(List<SelectListItem>) == typeOfList)
                {
                    foreach (SelectListItem selectListItem in (List<SelectListItem>)newvalue)
                    {
                        picker.Items.Add(selectListItem.Text);
                    }
                }
            }
        }
        /// <summary>
        /// An index outside 0..Items.Count-1, such as -1 when nothing is chosen, sets SelectedItem
        /// to null.
        /// </summary>
        void OnSelectedIndexChanged(object sender, EventArgs eventArgs)
        {
            if (SelectedIndex < 0 || SelectedIndex > this.Items.Count - 1)
            {
                SelectedItem = null;
                return;
            }
            // Stores the display text, for example a state's Name rather than the StateModel.
            SelectedItem = this.Items[SelectedIndex];
        }
        /// <summary>
        /// The new value is matched by its ToString against Items. An object whose ToString differs
        /// from its display text therefore gives an index of -1. A null value leaves SelectedIndex
        /// unchanged.
        /// </summary>
        static void OnSelectedItemChanged(BindableObject bindable, Object oldvalue, Object newvalue)
        {
            TCPicker picker = bindable as TCPicker;
            if (newvalue != null)
            {
                picker.SelectedIndex = picker.Items.IndexOf(newvalue.ToString());
            }
        }

        /// <summary>
        /// TextColor and FontSize are plain auto-properties, not bindable ones, and this class
        /// never reads them.
        /// </summary>
        public Color TextColor { get; set; }

        public int FontSize { get; set; }


    }
}
