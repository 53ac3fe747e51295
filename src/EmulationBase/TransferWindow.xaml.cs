using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace EmulationBase
{
    /// <summary>
    /// Shows the node groups side by side: one column per group, headed by the group's key, with
    /// the names of its nodes beneath.
    /// </summary>
    public partial class TransferWindow : Window
    {
        public TransferWindow(Dictionary<string, List<Node>> theNodes_grouped)
        {
            InitializeComponent();

            foreach (var group in theNodes_grouped)
            {
                var column = new StackPanel { Orientation = Orientation.Vertical, Margin = new Thickness(5) };
                column.Children.Add(new Label { Content = group.Key, FontWeight = FontWeights.Bold });
                foreach (var node in group.Value)
                {
                    column.Children.Add(new Label { Content = node.name });
                }
                MainPanel.Children.Add(column);
            }
        }
    }
}
