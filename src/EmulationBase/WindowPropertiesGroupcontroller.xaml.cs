/*
 * A window that builds five sample device entries and hands them to its item list for display. It
 * also implements property-change notification through a helper that raises the event by name.
 */
using System.Collections.Generic;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Threading;
using Newtonsoft.Json;

namespace EmulationBase
{
    public class data_DEVICE
    {
        public int Number { get; set; }
        public string descript { get; set; }
    }

    /// <summary>
    /// Interaction logic for WindowPropertiesGroupcontroller.xaml
    /// </summary>
    public partial class WindowPropertiesGroupcontroller : Window, INotifyPropertyChanged
    {
        public List<data_DEVICE> Items { get; set; }

        public WindowPropertiesGroupcontroller()
        {
            InitializeComponent();

            List<data_DEVICE> assign = new List<data_DEVICE>();
            // Entries get Number 10 to 14 and descript "Descriptione 0" to "Descriptione 4".
            for(int d=0; d<5; d++) { assign.Add(new data_DEVICE { Number = d + 10, descript = "Descriptione " + d.ToString() }); }

            Items = assign;
            // A plain List raises no collection-change events, so items added later will not
            // appear unless ItemsSource is refreshed.
            theItems.ItemsSource = Items;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when there are no subscribers.
        /// </summary>
        void OnPropertyChanged(string propertyName)
        {
            if(this.PropertyChanged != null) { this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); }
        }
    }
}
