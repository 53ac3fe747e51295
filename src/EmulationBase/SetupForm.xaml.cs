/*
 * A dialog for editing emulation settings. The constructor copies the caller's values into public
 * fields and the matching controls. Handlers then change only the controls, except the checkbox
 * handler, which writes Visualization directly. The OK and Cancel handlers both copy control
 * values back through SetValues and close with DialogResult true, so the caller reads the fields
 * after ShowDialog returns.
 */
using Microsoft.Win32;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace EmulationBase
{
    public partial class SetupForm : System.Windows.Window
    {
        public string selectedJSON;
        public bool Visualization;
        public int Starttime;
        public int Stoptime;
        public string Arrangement;
        public string MyIPAddress;

        /// <summary>
        /// Only ButtonCancel_Click sets this. Both closing handlers return DialogResult true, so
        /// this flag is the only thing that tells them apart.
        /// </summary>
        public bool want_RESET = false;

        public SetupForm(string selectedJSON_, bool Visualization_, int Starttime_, int Stoptime_,  string Arrangement_, string MyIPAddress_, bool allowRestart_, List<string> IPAddresses)
        {
            InitializeComponent();

            selectedJSON = selectedJSON_;
            Visualization = Visualization_;
            Starttime = Starttime_;
            Stoptime = Stoptime_;
            Arrangement = Arrangement_;
            MyIPAddress = MyIPAddress_;

            foreach (var ip in IPAddresses)
            {
                IPList.Items.Add(ip);
            }

            // When restart is not allowed, the button is both disabled and hidden. Hidden still
            // keeps the button's layout space, unlike Collapsed.
            if (allowRestart_ == true)
            {
                buttonRestart.IsEnabled = true;
            }
            else
            {
                buttonRestart.IsEnabled = false;
                buttonRestart.Visibility = System.Windows.Visibility.Hidden;
            }

            checkBoxVisualization.IsChecked = Visualization_;

            labelJSONFile.Text = selectedJSON;
            spinnerStartTime.NumValue = Starttime;
            spinnerStopTime.NumValue = Stoptime;
            // The combo box holds the arrangements as strings, so the stored one is selected by
            // its value.
            comboBoxArrangement.SelectedValue = Arrangement;
            SelectedIPAddress.Text = MyIPAddress;
        }

        private void ButtonChangeJSON_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog fileSelectWindow = new OpenFileDialog();

            fileSelectWindow.Title = "Show my .bmp and .png files";
            fileSelectWindow.Filter = "JSON Files (*.json)|*.json";
            // ShowDialog returns a nullable bool, so it is compared with true. A dismissed dialog
            // leaves selectedJSON and the label unchanged.
            if (fileSelectWindow.ShowDialog() == true)
            {
                selectedJSON = fileSelectWindow.FileName;
                labelJSONFile.Text = selectedJSON;
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            SetValues();

            want_RESET = true;

            this.DialogResult = true;
            this.Close();
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            SetValues();

            this.DialogResult = true;
            this.Close();
        }

        private void checkBoxVisualization_Check(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, and the indeterminate (null) state counts as false.
            // This handler keeps Visualization current, which is why SetValues never reads the
            // checkbox.
            Visualization = checkBoxVisualization.IsChecked ?? false;
        }

        private void SetValues()
        {
            // selectedJSON is read back from the label, which ButtonChangeJSON_Click updates
            // together with the field.
            selectedJSON = labelJSONFile.Text;
            Starttime = spinnerStartTime.NumValue;
            Stoptime = spinnerStopTime.NumValue;
            Arrangement = comboBoxArrangement.SelectedValue.ToString();
            MyIPAddress = SelectedIPAddress.Text;
        }

        private void IPList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click with nothing selected does nothing. Otherwise the chosen entry
            // replaces the address text, and SetValues copies it into MyIPAddress when the dialog
            // closes.
            if (IPList.SelectedValue != null)
            {
                SelectedIPAddress.Text = IPList.SelectedValue.ToString();
            }
        }

        private void addLocalHostIP(object sender, RoutedEventArgs e)
        {
            // Like a list pick, this only edits the text box until OK or Cancel runs SetValues.
            SelectedIPAddress.Text = "127.0.0.1";
        }
    }
}
