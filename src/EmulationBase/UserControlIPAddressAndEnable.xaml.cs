/*
 * Code-behind that only loads the control's XAML layout.
 */
using System.Windows;
using System.Windows.Controls;


namespace EmulationBase
{
	public partial class UserControlIPAddressAndEnable : UserControl
	{
		public UserControlIPAddressAndEnable()
		{
            InitializeComponent();

		}
	}
}
