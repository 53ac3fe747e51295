/*
 * Shows a live grid of cell states for each node group. There is one column per entry of
 * Nodes.theNodes_grouped, headed by a segment-number label and the group key, with 31 state images
 * below. The constructor builds all labels and images once and starts a one-second
 * DispatcherTimer. Each tick reads a packed overview array from the group's first matching
 * LoadshareNode, unpacks four-bit states into image sources, then refreshes the segment labels.
 * The state bitmaps and the zoom factor are static, so every instance shares them: the bitmaps
 * load on the first MainGrid load, and the zoom carries from one window to the next through the
 * slider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using LoadshareEmulation;

namespace EmulationBase
{
    public partial class GensetOverviewForm : Window
    {
        /// <summary>
        /// One bitmap per cell state value 0 to 8, filled in MainGrid_Loaded. The declaration order
        /// differs from the numbering, so match fields by their number.
        /// </summary>
        static BitmapImage stateImage0 = null;
        static BitmapImage stateImage1 = null;
        static BitmapImage stateImage2 = null;
        static BitmapImage stateImage3 = null;
        static BitmapImage stateImage4 = null;
        static BitmapImage stateImage7 = null;
        static BitmapImage stateImage6 = null;
        static BitmapImage stateImage8 = null;
        static BitmapImage stateImage5 = null;

        System.Windows.Media.Brush blackBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
        System.Windows.Media.Brush blueBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Blue);
        System.Windows.Media.Brush greenBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Green);
        System.Windows.Media.Brush lightGreenBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightGreen);
        System.Windows.Media.Brush lightGrayBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightGray);

        /// <summary>
        /// Outlives each window: Window_Loaded copies it back into the slider, and slider changes
        /// write it.
        /// </summary>
        static double uiScale = 1.0d;

        /// <summary>
        /// The outer index is the grid column minus one and the inner index is the cell number
        /// minus one; there are 32 columns of 31 images each.
        /// </summary>
        List<List<Image>> cellImages;
        /// <summary>
        /// One label per group, added in group order, so a label's index is its grid column minus
        /// one.
        /// </summary>
        List<Label> segmentLabels;

        public GensetOverviewForm(Dictionary<string, List<Node>> theNodes_grouped)
        {
            InitializeComponent();

            segmentLabels = new List<Label>();
            // Column 0 is left free; group columns start at 1.
            int iCol = 1;
            foreach (var kvp in Nodes.theNodes_grouped)
            {
                // Row 0 label for the segment number. Its "0/0" placeholder stays until a tick
                // finds a matching node for this group.
                System.Windows.Controls.Label label1 = new System.Windows.Controls.Label()
                {
                    Margin = new Thickness(0.0d, 0.0d, 0.0d, 0.0d),
                    Content = "0/0",
                    Height = 20.0d,
                    Padding = new Thickness(0.0d, 0.0d, 0.0d, 0.0d),
                    FontWeight = FontWeights.Bold,
                    FontSize = 18d

                };
                segmentLabels.Add(label1);
                System.Windows.Controls.Grid.SetRow(label1, 0);
                System.Windows.Controls.Grid.SetColumn(label1, iCol);
                MainGrid.Children.Add(label1);

                // Row 1 label showing the group key.
                System.Windows.Controls.Label label2 = new System.Windows.Controls.Label()
                {
                    Margin = new Thickness(0.0d, 0.0d, 0.0d, 0.0d),
                    Content = kvp.Key,
                    Height = 20.0d,
                    Padding = new Thickness(0.0d, 0.0d, 0.0d, 0.0d),
                    FontWeight = FontWeights.Bold
                };
                System.Windows.Controls.Grid.SetRow(label2, 1);
                System.Windows.Controls.Grid.SetColumn(label2, iCol);
                MainGrid.Children.Add(label2);
                iCol++;
            }

            cellImages = new List<List<Image>>();
            // Always 32 columns, however many groups exist; the tick picks them by group column.
            for (int col = 1; col <= 32; col++)
            {
                List<Image> columnImages = new List<Image>();
                // Two cells share each grid row. Odd cells sit at the left edge and even cells are
                // shifted 40 units right by the margin. For example, cells 5 and 6 both map to row
                // 2 + 4/2 = 4, and cell 31 sits alone in row 17.
                for (int iCell = 1; iCell < 32; iCell++)
                {
                    System.Windows.Controls.Image image1 = new System.Windows.Controls.Image
                    {
                        Source = stateImage0,
                        HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                        Margin = new Thickness(iCell % 2 == 1 ? 0 : 40, 0.0d, 0.0d, 0.0d),
                        Width = 40d,
                        Height = 40d
                    };
                    System.Windows.Controls.Grid.SetRow(image1, 2 + (iCell - 1) / 2);
                    System.Windows.Controls.Grid.SetColumn(image1, col);
                    MainGrid.Children.Add(image1);
                    columnImages.Add(image1);
                }
                cellImages.Add(columnImages);
            }

            System.Windows.Threading.DispatcherTimer dispatcherTimer1 = new System.Windows.Threading.DispatcherTimer();
            dispatcherTimer1.Tick += new EventHandler(DispatcherTimer_Tick);
            dispatcherTimer1.Interval = new TimeSpan(0, 0, 0, 1);
            dispatcherTimer1.Start();
            // Stopping the timer on Closed ends the ticks that would otherwise keep updating the
            // closed window's controls.
            Closed += (sender, args) => dispatcherTimer1.Stop();
        }

        void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            // The segment number of each group that has a matching node, by column.
            SortedDictionary<int, int> segmentNumbers = new SortedDictionary<int, int>();

            int iCol = 1;
            foreach (var kvp in Nodes.theNodes_grouped)
            {
                // Stays all zeros when the group has no matching node, so each of its cells shows
                // the state 0 image.
                int[] s =  new int[8];
                // Only the first node with this type name is read; the break leaves the loop after
                // it. Its column is recorded so the label pass below can find it.
                foreach (var node in kvp.Value.Where(p => p.typename == "Bv2uwpWRNcXDZNErUP"))
                {
                    s = (((LoadshareNode)node).GetLdssOverview());
                    segmentNumbers.Add(iCol, ((LoadshareNode)node).SegmentNumber.Value);
                    break;
                }

                // The row counter here is the cell number 1 to 31, matching the layout built in
                // the constructor.
                for (int iRow = 1; iRow < 32; iRow++)
                {
                    // Each int holds four cells in its low 16 bits, one nibble each, so the 31
                    // cells use words 0 to 7. For example, cell 6 gives word 1 and position 1, so
                    // its state is (s[1] >> 4) & 0xf.
                    int wordIndex = (iRow - 1) / 4;
                    int word = s[wordIndex];
                    int state = 0;
                    switch ((iRow - 1) % 4)
                    {
                        case 0:
                            state = word & 0xf;
                            break;
                        case 1:
                            state = (word >> 4) & 0xf;
                            break;
                        case 2:
                            state = (word >> 8) & 0xf;
                            break;
                        case 3:
                            state = (word >> 12) & 0xf;
                            break;
                    }

                    List<Image> columnImages = cellImages[iCol - 1];
                    // Nibble values 9 to 15 match no case and leave the image as it was on the
                    // previous tick.
                    switch (state)
                    {
                        case 0:
                            columnImages[iRow - 1].Source = stateImage0;
                            break;
                        case 1:
                            columnImages[iRow - 1].Source = stateImage1;
                            break;
                        case 2:
                            columnImages[iRow - 1].Source = stateImage2;
                            break;
                        case 3:
                            columnImages[iRow - 1].Source = stateImage3;
                            break;
                        case 4:
                            columnImages[iRow - 1].Source = stateImage4;
                            break;
                        case 5:
                            columnImages[iRow - 1].Source = stateImage5;
                            break;
                        case 6:
                            columnImages[iRow - 1].Source = stateImage6;
                            break;
                        case 7:
                            columnImages[iRow - 1].Source = stateImage7;
                            break;
                        case 8:
                            columnImages[iRow - 1].Source = stateImage8;
                            break;
                    }
                }

                iCol++;
            }

            //A segment number repeated from the previous group is shown greyed out:
            int previousSegmentNumber = -1;
            // Each number goes to the label of its group's column; a group without a matching
            // node keeps its label. A value equal to the last distinct number shown is greyed
            // out. For example, 3,3,4 shows green, grey, green.
            foreach (var columnNumber in segmentNumbers)
            {
                // Keys come out in ascending column order from the SortedDictionary, so the
                // comparison with the previous number follows the left-to-right order of the
                // columns.
                iCol = columnNumber.Key;
                int segmentNumber = columnNumber.Value;
                segmentLabels[iCol - 1].Content = segmentNumber.ToString();
                if (segmentNumber == previousSegmentNumber)
                {
                    segmentLabels[iCol - 1].Foreground = lightGrayBrush;
                }
                else
                {
                    previousSegmentNumber = segmentNumber;
                    segmentLabels[iCol - 1].Foreground = greenBrush;
                }
            }

            // Asks WPF to render the grid again after the image sources and labels have changed.
            MainGrid.InvalidateVisual();
        }

        private void MainGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // The null check loads the bitmaps once per process; later windows reuse the same
            // static instances.
            if (stateImage0 == null)
            {
                stateImage0 = new BitmapImage(new Uri("Media/icons8-cell-25.png", UriKind.Relative));
                stateImage1 = new BitmapImage(new Uri("Media/icons8-cell-red-25.png", UriKind.Relative));
                stateImage2 = new BitmapImage(new Uri("Media/icons8-cell-orange-25.png", UriKind.Relative));
                stateImage3 = new BitmapImage(new Uri("Media/icons8-cell-yellow-25.png", UriKind.Relative));
                stateImage4 = new BitmapImage(new Uri("Media/icons8-cell-green-25.png", UriKind.Relative));
                stateImage7 = new BitmapImage(new Uri("Media/icons8-cell-cyan-25.png", UriKind.Relative));
                stateImage6 = new BitmapImage(new Uri("Media/icons8-cell-blue-25.png", UriKind.Relative));
                stateImage8 = new BitmapImage(new Uri("Media/icons8-cell-purple-25.png", UriKind.Relative));
                stateImage5 = new BitmapImage(new Uri("Media/icons8-cell-pink-25.png", UriKind.Relative));
            }
        }

        private void UiScaleSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Only a real change is stored, so restoring the same value in Window_Loaded leaves
            // uiScale as it is.
            if (uiScaleSlider.Value != uiScale)
            {
                uiScale = uiScaleSlider.Value;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Restores the zoom last chosen in any earlier window of this form.
            uiScaleSlider.Value = uiScale;            
        }

        private void ScrollViewer_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // Ctrl plus the wheel changes the zoom by a fixed 0.1 per event, whatever the wheel
            // distance; the slider clamps the value to its own range.
            if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) || System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl))
            {
                // The event is not marked handled, so the ScrollViewer still receives the wheel
                // movement after the zoom changes.
                if (e.Delta > 0)
                {
                    uiScaleSlider.Value += 0.1;
                }
                else
                {
                    uiScaleSlider.Value -= 0.1;
                }
            }
        }
    }
}
