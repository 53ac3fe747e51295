/*
 * A WPF window that displays version text and a list of timed entries. Callers fill it through
 * write-only properties that each overwrite one text control, and its button closes it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace EmulationBase
{
    public partial class InfoForm : Window
    {
        public InfoForm()
        {
            InitializeComponent();
        }

        public string version { set { labelVersion.Text = "Simulator Ver: " + value; } }
        public string handoff { set { labelHandoff.Text = "Handoff Simulator Ver: " + value; } }

        public Dictionary<int, int[]> Libraries
        {
            set
            {
                // Clearing first makes each assignment replace the list rather than append to it.
                textBoxHandoffs.Text = "";
                foreach (var item in value)
                {
                    // Keys are ignored and each array needs at least two elements, so {3, 120}
                    // prints "3 (time: 120 ms)".
                    textBoxHandoffs.Text += (item.Value[0] + " (time: " + item.Value[1] + " ms)\r\n");
                }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
