/*
 * Packs WPF controls, in list order, into rows of horizontal StackPanels stacked in one vertical
 * StackPanel, which is returned. The row width is chosen once, from the mode string and the total
 * count.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace EmulationBase
{
    public static class BoxArranger
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static StackPanel ArrangeUserControls(List<Control> controls, double xSeparator, double ySeparator,string mode)
        {
            StackPanel vbox = new StackPanel { Orientation = Orientation.Vertical, Margin = new Thickness(0, ySeparator, 0, 0) };

            int count = controls.Count();
            if (count > 0)
            {
                // We handle:
                // 36+   => 7/box
                // 25-35 => 6/box
                // 16-24 => 5/box
                // 9-15 => 4/box
                // 4-8   => 3/box
                // 1-3   => 2/box
                int nPerbox;
                // Mode is matched exactly, so anything but "premium" or "trial", null included,
                // takes the default ladder, which the table above does not describe. For example,
                // 20 controls give 8 per row, so the rows hold 8, 8 and 4.
                switch(mode)
                {
                    case "premium":
                        if (count >= 36) nPerbox = 7;
                        else if (count >= 25) nPerbox = 6;
                        else if (count >= 16) nPerbox = 5;
                        else if (count >= 9) nPerbox = 4;
                        else if (count >=4) nPerbox = 3;
                        else nPerbox = 2;
                        break;
                    case "trial":
                        nPerbox= 2;
                        break;
                    default:
                        if (count >= 32) nPerbox = 9;
                        else if (count >= 18) nPerbox = 8;
                        else if (count >= 8) nPerbox = 6;
                        else nPerbox = 4;
                        break;
                }

                int index=0;
                bool finished=false;
                // The loop ends only when a row runs out of controls. A count that is an exact
                // multiple of nPerbox therefore costs one extra pass, which starts a row and finds
                // nothing.
                while(!finished) 
                {
                    StackPanel hbox = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(xSeparator, 0, 0, 0) };

                    for (int i = 0; i < nPerbox; i++)
                    {
                        if(index>=controls.Count())
                        {
                            finished = true;
                            break;
                        }
                        hbox.Children.Add(controls[index++]);
                    }
                    // That empty row is dropped, so 4 controls in trial mode give exactly two rows
                    // of 2. An empty list never enters the loop and returns a panel with no rows.
                    if(hbox.Children.Count>0)
                    {
                        vbox.Children.Add(hbox);
                    }
                }
            }
            return vbox;
        }
    }
}
