/*
 * Code-behind for a WPF control whose only property, name, reads and writes its label's content;
 * reading throws if that content is null.
 */
using System.Windows;
using System.Windows.Controls;

namespace EmulationBase
{
    /// <summary>
    /// Interaction logic for UserControlLoad.xaml
    /// </summary>
    public partial class UserControlLoad : UserControl
    {
        public UserControlLoad()
        {
            InitializeComponent();

        }
        public string name
        {
            get
            {
                return (this.labelName.Content.ToString());
            }
            set
            {
                this.labelName.Content = value;
            }

        }
    }
}
