/*
 * Rebuilds a vertical set of CustomRadioButtons each time ItemsSource is set. Each button reports
 * its changes to OnRadioCheckedChanged, which unchecks the others when one becomes checked and
 * passes that button's position to CheckedChanged listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;

namespace FenriRo.CustomControls
{
    /// <summary>
    /// Vertical group of radio buttons, one for each item of ItemsSource (its ToString is the
    /// text, its position the PrimaryId). Checking one unchecks the others and raises
    /// CheckedChanged with the checked position.
    /// </summary>
    public class BindableRadioGroup : StackLayout
    {
        /// <summary>
        /// Kept in step with Children so that handlers can be detached and the other buttons
        /// unchecked. It is public, so outside code can reach the buttons too.
        /// </summary>
        public List<CustomRadioButton> rads;

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(BindableRadioGroup), null,
                propertyChanged: OnItemsSourceChanged);

        public event EventHandler<int> CheckedChanged;

        public BindableRadioGroup()
        {
            rads = new List<CustomRadioButton>();
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var group = (BindableRadioGroup)bindable;

            foreach (var rad in group.rads)
            {
                // Detaching before clearing stops dropped buttons from raising events into this
                // group.
                rad.CheckedChanged -= group.OnRadioCheckedChanged;
            }
            group.rads.Clear();
            group.Children.Clear();

            if (newValue == null)
                return;

            int index = 0;
            foreach (var item in (IEnumerable)newValue)
            {
                // Positions count from 0: three items give the ids 0, 1 and 2. A null item shows
                // only the empty circle.
                var rad = new CustomRadioButton
                {
                    Text = item?.ToString(),
                    PrimaryId = index++
                };
                rad.CheckedChanged += group.OnRadioCheckedChanged;
                group.rads.Add(rad);
                group.Children.Add(rad);
            }
        }

        void OnRadioCheckedChanged(object sender, EventArgs<bool> e)
        {
            // The unchecking done by the loop below comes back here as false and returns, so it
            // does not recurse or fire CheckedChanged.
            if (!e.Value)
                return;

            var selected = (CustomRadioButton)sender;
            foreach (var rad in rads)
            {
                if (rad != selected)
                    rad.Checked = false;
            }

            CheckedChanged?.Invoke(this, selected.PrimaryId);
        }
    }
}
