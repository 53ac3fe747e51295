/*
 * Debug console control that buffers a typed command. Pressing Run or Enter moves the command box
 * text into a stored field and empties the box, while DEBUG_result reads and writes the result box
 * directly.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace EmulationBase
{
    /// <summary>
    /// Interaction logic for UserControlDebugConsole.xaml
    /// </summary>
    public partial class UserControlDebugConsole : UserControl
    {
        string _DEBUG_command;

        public UserControlDebugConsole()
        {
            _DEBUG_command = "";
            InitializeComponent();
        }

        public string DEBUG_command 
        {
            get { return _DEBUG_command; }
            set { _DEBUG_command = ""; }
        }

        public string DEBUG_result
        {
            get { return textBoxDEBUG_result.Text; }
            set { textBoxDEBUG_result.Text = value; }
        }

        private void buttonDEBUG_run_Click(object sender, RoutedEventArgs e)
        {
            // Capture the text before clearing the box; in the reverse order the stored command
            // would always be empty.
            _DEBUG_command = textBoxDEBUG_command.Text;
            textBoxDEBUG_command.Text = "";
        }

        private void textBoxDEBUG_command_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter reuses the click handler, which reads neither argument, so passing null for
            // both has no effect.
            if (e.Key == Key.Enter)
                buttonDEBUG_run_Click(null, null);   
        }
    }
}
