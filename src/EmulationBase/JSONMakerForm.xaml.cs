/*
 * Builds a window in which the user picks, for each of Nodes.MAXGROUPS devices, which channel,
 * location, reference, FCReference, direction, description and port entries (up to 31) to include,
 * then writes them out as one configuration file through ConfigLines. The constructor creates one
 * tab per device whose controls are known only by string tags such as "chan2" or "fc2,7", and
 * fills them from the grouped nodes it receives. Every later lookup finds a control by rebuilding
 * its tag. Saving calls load_JSONOBJECT, which walks the tabs from the highest device down and
 * emits blocks with cross references for the checked entries. It also records which categories
 * each device used and collects validation messages, and any message blocks the save. The static
 * Rec_List maps each tag prefix to its node type names and its default label.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Win32;
using System.ComponentModel;
using System.Reflection;
using ConfigFiles;
using ConfigModel;


namespace EmulationBase
{
    /// <summary>
    /// Interaction logic for JSONMakerForm.xaml
    /// </summary>
    public partial class JSONMakerForm : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Channel names accepted so far during the current load_JSONOBJECT run. CheckChannelName
        /// adds to it, and load_JSONOBJECT clears it first, so duplicate checks span all categories
        /// of one save.
        /// </summary>
        private List<string> channelNames_;
        /// <summary>
        /// Node groups given to the constructor, where the k-th group in enumeration order fills
        /// tab k. buildDeviceObjects also uses its Count as the highest device to scan when
        /// otherType is non-empty.
        /// </summary>
        private Dictionary<string, List<Node>> theNodes_grouped;
        /// <summary>
        /// Keyed by tag prefix ("chan", "fc", ...). Rows[0] names the ConfigLines block and the
        /// node type matched when filling controls. Label starts the default description that
        /// TextBox_Checked writes into an empty box.
        /// </summary>
        private static Dictionary<string, ConfigBlock> Rec_List;
        /// <summary>
        /// Backing field for UseActualValues.
        /// </summary>
        private bool _useActualValues;

        /// <summary>
        /// Runs once, before the first window is created, so every instance shares the same table.
        /// </summary>
        static JSONMakerForm()
        {
            Rec_List = new Dictionary<string, ConfigBlock>
            {
                { "ref", new ConfigBlock(new List<string> { ResourceStrings.StringTable.enDajrhNLN(20968) }, ResourceStrings.StringTable.enDajrhNLN(20968)) },
                { "fc", new ConfigBlock(new List<string> { ResourceStrings.StringTable.enDajrhNLN(20982) }, ResourceStrings.StringTable.enDajrhNLN(20998)) },
                { "loc", new ConfigBlock(new List<string> { ResourceStrings.StringTable.enDajrhNLN(21008) }, ResourceStrings.StringTable.enDajrhNLN(21008)) },
                { "chan", new ConfigBlock(new List<string> { ResourceStrings.StringTable.enDajrhNLN(6502) }, "chan") },
                { "FCReference", new ConfigBlock(new List<string> { "uscBossSensor2", "uscBossFC2" }, ResourceStrings.StringTable.enDajrhNLN(21020)) },
                { "dir", new ConfigBlock(new List<string> { ResourceStrings.StringTable.enDajrhNLN(21030) }, ResourceStrings.StringTable.enDajrhNLN(21030)) },
                { "desc", new ConfigBlock(new List<string> { ResourceStrings.StringTable.enDajrhNLN(21046) }, ResourceStrings.StringTable.enDajrhNLN(21046)) }
            };
        }

        /// <summary>
        /// Builds all device tabs first, then fills them from theNodes_grouped_, because filling
        /// finds controls by tag inside the already built grids.
        /// </summary>
        public JSONMakerForm( Dictionary<string,List<Node>> theNodes_grouped_)
        {
            channelNames_ = new List<string>();
            // Must run before theTabcontrol, which is declared in the XAML, receives any tabs.
            InitializeComponent();
            // Points bindings at the window itself, so the UseActualValues and FreeSegmenting
            // properties can be bound from the XAML.
            this.DataContext = this;

            theNodes_grouped = theNodes_grouped_;
            // FreeSegmenting reads static state shared with Nodes, so raising the change lets
            // bindings show whatever value is already set there.
            RaisePropertyChanged("FreeSegmenting");
            // Tab i serves device i, and every tag built in this loop ends with i so lookups can
            // tell devices apart.
            for (int i = 1; i <= Nodes.MAXGROUPS; i++)
            {
                // Each tab is a 4 x 14 grid of 198 x 22 cells. Row 0 holds chan/dir and loc/desc,
                // and row 1 holds ref and FCReference. Row 2 has the segment combo in column 2,
                // row 3 stays empty, row 4 has the on/off buttons, and rows 5 to 12 hold the port
                // boxes.
                var grid = new Grid();
                grid.Background = Brushes.LightGray;
                for (int j = 0; j < 4; j++)
                {
                    var c = new ColumnDefinition();
                    c.Width = new GridLength(198);
                    grid.ColumnDefinitions.Add(c);
                }
                for (int j = 0; j < 14; j++)
                {
                    var c = new RowDefinition();
                    c.Height = new GridLength(22);
                    grid.RowDefinitions.Add(c);
                }
                int row = 0;
                int col = 0;

                // Each pair is a tag prefix and the text of the label beside it. The first pair
                // lands in columns 0 and 1, the second in columns 2 and 3.
                foreach (var name in new List<List<string>> { new List<string> { "chan", "dir" }, new List<string> { "loc", "desc" } })
                {
                    // For example, "chan3" on tab 3. TextBox_Checked later splits this back into
                    // "chan" and 3.
                    var type = name[0] + i.ToString();
                    var label = name[1];
                    // The check and uncheck callbacks fill or clear this control's description
                    // using its Tag.
                    var cb2 = new UserControlNameAndEnable
                    {
                        Tag = type,
                        Clicked_toCheck = TextBox_Checked,
                        Clicked_toUncheck = TextBox_Unchecked,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top,
                        Width = 180,
                        Margin = new Thickness(2, 2, 0, 0),
                    };
                    grid.Children.Add(cb2);
                    Grid.SetColumn(cb2, col);
                    Grid.SetRow(cb2, row);

                    var l = new Label
                    {
                        Content = label,                        
                        Foreground = Brushes.Black,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top,
                        Padding = new Thickness(0, 0, 0, 0),
                        Width = 180,
                        Margin = new Thickness(2, 0, 0, 0)
                    };
                    grid.Children.Add(l);
                    Grid.SetColumn(l, col+1);
                    Grid.SetRow(l, row);
                    // Moves past the control column and its label column to the next pair.
                    col= col+2;
                }

                // The ref and FCReference controls go on the second row.
                row++;
                col = 0;

                // The tag "ref" plus device number matches the "ref" entry of Rec_List, which
                // buildDeviceObjects turns into a block.
                var cb3 = new UserControlNameAndEnable
                {
                    Tag = "ref" + i.ToString(),
                    Clicked_toCheck = TextBox_Checked,
                    Clicked_toUncheck = TextBox_Unchecked,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    Width = 180,
                    Margin = new Thickness(2, 2, 0, 0),
                };
                grid.Children.Add(cb3);
                Grid.SetColumn(cb3, 0);
                Grid.SetRow(cb3, row);

                var l3 = new Label
                {
                    Content = "ChannelReference",
                    Foreground = Brushes.Black,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    Padding = new Thickness(0, 0, 0, 0),
                    Width = 180,
                    Margin = new Thickness(2, 0, 0, 0)
                };
                grid.Children.Add(l3);
                Grid.SetColumn(l3, 1);
                Grid.SetRow(l3, row);
                col = 2;

                // The FCReference control also gates setComboBox, which only adjusts the segment
                // combo when this box is checked.
                var cb4 = new UserControlNameAndEnable
                {
                    Tag = "FCReference" + i.ToString(),
                    Clicked_toCheck = TextBox_Checked,
                    Clicked_toUncheck = TextBox_Unchecked,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    Width = 180,
                    Margin = new Thickness(2, 2, 0, 0),
                };
                grid.Children.Add(cb4);
                Grid.SetColumn(cb4, col);
                Grid.SetRow(cb4, row);

                var l4 = new Label
                {
                    Content = "FCReference",
                    Foreground = Brushes.Black,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    Padding = new Thickness(0, 0, 0, 0),
                    Width = 180,
                    Margin = new Thickness(2, 0, 0, 0)
                };
                grid.Children.Add(l4);
                Grid.SetColumn(l4, col + 1);
                Grid.SetRow(l4, row);

                row++;

                // Index 0 ("Sensor") makes buildDeviceObjects use Rec_List["FCReference"].Rows[0],
                // and index 1 ("Director") uses Rows[1]. Validation under FreeSegmenting requires
                // index 1.
                var segmentComboBox = new ComboBox
                {
                    Tag = "segment" + i.ToString(),
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    Width = 180,
                    Margin = new Thickness(2, 2, 0, 0)
                };
                segmentComboBox.Items.Add( new ComboBoxItem{ Content = "Sensor" });
                segmentComboBox.Items.Add( new ComboBoxItem { Content = "Director" });
                segmentComboBox.SelectedIndex = 0;

                grid.Children.Add(segmentComboBox);
                Grid.SetColumn(segmentComboBox, col);
                Grid.SetRow(segmentComboBox, row);

                // Two increments leave row 3 empty and put the buttons on row 4.
                row++;
                row++;
                // One entry per port column, 0 to 3, with the text of the label that follows the
                // two buttons.
                var buttonName = new List<List<object>> { new List<object> { 0, "ON" }, new List<object> { 1, "ON" }, new List<object> { 2, "ON" }, new List<object> { 3, "ON" } };
                foreach (var o in buttonName)
                {
                    var thiscol = (int)o[0];
                    var label = (string)o[1];

                    // Each entry holds a button text, its click handler and its left margin. ON
                    // sits at 18 and OFF at 42 in the same cell, ahead of the label at 66.
                    var buttonsTurnOn = new List<List<object>> { new List<object> { "ON", new RoutedEventHandler(TurnOnAll), 18.0d }, new List<object> { "OFF", new RoutedEventHandler(TurnOffAll), 42d } };
                    foreach (var o2 in buttonsTurnOn)
                    {
                        var lbl = (string)o2[0];
                        var evt = (RoutedEventHandler)o2[1];
                        var xpos = (double)o2[2];

                        // The tag is the device number and the 1-based column. For example, "2,3"
                        // makes TurnOnAll check ports 17 to 24 of device 2.
                        var b = new System.Windows.Controls.Button
                        {
                            Tag = i.ToString() + "," + (thiscol + 1).ToString(),
                            Content = lbl,
                            HorizontalAlignment = HorizontalAlignment.Left,
                            VerticalAlignment = VerticalAlignment.Top,
                            Height = 20,
                            Width = 20,
                            Margin = new Thickness(xpos, 2, 0, 0),
                            
                        };
                        b.AddHandler(Button.ClickEvent, evt);
                        grid.Children.Add(b);
                        Grid.SetColumn(b, thiscol);
                        Grid.SetRow(b, row);
                    }
                    var ll = new Label
                    {
                        Content = label,
                        Foreground = Brushes.Black,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top,
                        Padding = new Thickness(0, 0, 0, 0),
                        Width = 180,
                        Margin = new Thickness(66, 2, 0, 0)
                    };
                    grid.Children.Add(ll);
                    Grid.SetColumn(ll, thiscol);
                    Grid.SetRow(ll, row);
                }
                row++;

                // Each entry holds a column, a first port and a last port, giving 8+8+8+7 = 31
                // ports. These ranges must match the switches in TurnOnAll and TurnOffAll.
                var ranges = new List<List<object>> { new List<object> { 0, 1, 8 }, new List<object> { 1, 9, 16 }, new List<object> { 2, 17, 24 }, new List<object> { 3, 25, 31 } };
                foreach (var range in ranges)
                {
                    var thiscol = (int)range[0];
                    var start = (int)range[1];
                    var end = (int)range[2];

                    var subrow = 0;
                    // Ports stack downward from row 5, one per row. For example, port 12 lands in
                    // column 1, row 5 + 3 = 8.
                    for (var j = start; j <= end; j++)
                    {
                        // The tag "fc3,12" means device 3, port 12. The comma suffix is what
                        // getUserControl rebuilds when thisIndex is 1 or more.
                        var cb5 = new UserControlNameAndEnable
                        {
                            Tag = "fc" + i.ToString() + "," + j.ToString(),
                            Clicked_toCheck = TextBox_Checked,
                            Clicked_toUncheck = TextBox_Unchecked,
                            HorizontalAlignment = HorizontalAlignment.Left,
                            VerticalAlignment = VerticalAlignment.Top,
                            Width = 180,
                            Margin = new Thickness(2, 2, 0, 0),
                        };
                        grid.Children.Add(cb5);
                        Grid.SetColumn(cb5, thiscol);
                        Grid.SetRow(cb5, row + subrow);
                        subrow++;
                    }
                }
                row = row + 8;
                // The tag "Tab"+i is the only way getGridInTabControl finds this grid again.
                theTabcontrol.Items.Add(new TabItem { Tag = "Tab" + i.ToString(), Header = "Device " + i.ToString(), Content = grid });
            }


            // Device number given to each node group in turn, starting at 1.
            var j2 = 1;

            foreach (var n in theNodes_grouped)
            {
                var theseNodes = n.Value;
                Grid theseTabs = getGridInTabControl(j2);

                // Each call looks for the first node in the group with that category's type and,
                // if found, writes its name into the tab's control and checks it.
                setUserControl("chan", theseNodes, theseTabs, j2);
                setUserControl("loc", theseNodes, theseTabs, j2);
                setUserControl("ref", theseNodes, theseTabs, j2);
                setUserControl("FCReference", theseNodes, theseTabs, j2);
                setUserControl("dir", theseNodes, theseTabs, j2);
                setUserControl("desc", theseNodes, theseTabs, j2);


                // Must follow the FCReference call above, because setComboBox does nothing unless
                // that control is already checked.
                setComboBox("segment", "FCReference", theseNodes, theseTabs, j2);

                // Port i3 gets the i3-th node of the port type in the group. For example, the
                // third such node fills "fc" port 3, and ports without a matching node stay empty.
                for (var i3 = 1; i3 < 32; i3++)
                    setUserControl("fc", theseNodes, theseTabs, j2, i3);

               
                j2 = j2 + 1;

            }
        }

        /// <summary>
        /// Builds the full configuration from the checked controls, in this order: FCReference,
        /// ref, chan, loc and port blocks. It then checks each device's mix of categories. It
        /// returns null with theMsg listing every problem, or the built ConfigLines with theMsg
        /// empty.
        /// </summary>
        private ConfigLines load_JSONOBJECT(out string theMsg)
        {
            // In debug mode the base path is a fixed development folder; otherwise it is the
            // folder of the running assembly.
            if (MainWindow.MYDEBUG)
                ConfigLines.BasePath = @"C:\Users\developer\Documents\Visual Studio 2015\Projects\Device Emulation2\EmulationBase";
            else
                ConfigLines.BasePath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

            ConfigLines jsons = new ConfigLines("jsons");

            // The shared FreeSegmenting flag is written into the top-level configuration.
            jsons.SetParameterValue("FreeSegmenting", this.FreeSegmenting);

            theMsg = "";

            // Resets duplicate detection so names from an earlier, rejected attempt are not
            // reported again.
            this.channelNames_.Clear();

            // Sized MAXGROUPS+1 so device numbers index it directly; slot 0 is never used. Each
            // list records the categories emitted for that device.
            List<string>[] deviceTypes = new List<string>[Nodes.MAXGROUPS + 1];

            for (var i2 = 1; i2 <= Nodes.MAXGROUPS; i2++)
                deviceTypes[i2] = new List<string>();


            Grid theseTabs;
            UserControlNameAndEnable theseControls;

            for (var tabIndex2 = Nodes.MAXGROUPS; tabIndex2 > 0; tabIndex2--)
            {
                theseTabs = getGridInTabControl(tabIndex2);
                theseControls = getUserControl("chan", tabIndex2, -1, theseTabs);
                if (theseControls.Active.IsChecked == true)
                    break;

            }

            // The first pass emits FCReference blocks. The segment combo picks the row, and each
            // block gets a reference to the same tab's checked channel.
            var thischan = "FCReference";
            var sourceType = "segment";

            var iter1 = new List<Tuple<string, string>> { new Tuple<string, string>("chan", ResourceStrings.StringTable.enDajrhNLN(338)) };
            foreach (var a2 in buildDeviceObjects(thischan, sourceType, iter1, "", ref theMsg, deviceTypes))
                jsons.ExpandBlocks("jsoncommand", a2);

            // The second pass emits ref blocks with a reference to the tab's channel, and no
            // segment lookup because sourceType is empty.
            string type = "ref";
            sourceType = "";

            var iter2 = new List<Tuple<string, string>> { new Tuple<string, string>("chan", ResourceStrings.StringTable.enDajrhNLN(18590)) };
            foreach (var a3 in buildDeviceObjects(type, sourceType, iter2, "", ref theMsg, deviceTypes))
                jsons.ExpandBlocks("jsoncommand", a3);

            // The channel pass runs from the highest device down, so blocks are added in
            // descending device order.
            for (var tabIndex = Nodes.MAXGROUPS; tabIndex > 0; tabIndex--)
            {
                theseTabs = getGridInTabControl(tabIndex);
                theseControls = getUserControl("chan", tabIndex, -1, theseTabs);
                if (IsTrue(theseControls.Active.IsChecked))
                {
                    var thisCat = "chan";
                    // Empty or repeated names add messages but do not stop this block from being
                    // built; the save is refused at the end instead.
                    CheckChannelName(theseControls.Descript.Text, tabIndex, ref theMsg);
                    deviceTypes[tabIndex].Add(thisCat);

                    // The block is named after the channel's node type, Rows[0] of the "chan"
                    // entry.
                    var thischannel = new ConfigLines(Rec_List[thisCat].Rows[0]);
                    thischannel.SetParameterValue("WriteIfNotExist", theseControls.Descript.Text);
                    thischannel.SetParameterValue("FCLocation", tabIndex);
                    thischannel.SetParameterValue("DeviceID", tabIndex);

                    // When set, this copies the parameters of an existing node with the same type
                    // and name, if one is found, onto the new block.
                    if (UseActualValues)
                    {
                        Node node = Nodes.getNode(Rec_List[thisCat].Rows[0], theseControls.Descript.Text);
                        if (node != null)
                        {
                            thischannel.ApplyParameters(node.Parameters);
                        }
                    }

                    // References every other checked channel. For example, with channels checked
                    // on devices 1, 2 and 3, device 2's block references device 3's channel, then
                    // device 1's.
                    for (var k = Nodes.MAXGROUPS; k > 0; k--)
                    {
                        var otherTabs = getGridInTabControl(k);
                        var otherControls = getUserControl(thisCat, k, -1, otherTabs);
                        if (k != tabIndex && IsTrue(otherControls.Active.IsChecked))
                        {
                            var channelReference = new ConfigLines("ChannelReference");
                            channelReference.SetParameterValue("WriteIfNotExist", otherControls.Descript.Text);
                            channelReference.SetParameterValue("type:", ResourceStrings.StringTable.enDajrhNLN(19622));
                            thischannel.ExpandBlocks("FieldController", channelReference);
                        }
                    }

                    // Then references every checked port of the same tab, from port 31 down to 1.
                    for (var j = 31; j > 0; j--)
                    {
                        var fcControls = getUserControl("fc", tabIndex, j, theseTabs);
                        if (fcControls != null && IsTrue(fcControls.Active.IsChecked))
                        {
                            var fcReference = new ConfigLines("ChannelReference");
                            fcReference.SetParameterValue("WriteIfNotExist", fcControls.Descript.Text);
                            fcReference.SetParameterValue("type:", ResourceStrings.StringTable.enDajrhNLN(19772));
                            thischannel.ExpandBlocks("FieldController", fcReference);
                        }
                    }

                    jsons.ExpandBlocks("jsoncommand", thischannel);
                }
            }

            // The location pass reuses buildDeviceObjects with a reference to the tab's channel.
            type = "loc";
            sourceType = "";

            var iter3 = new List<Tuple<string, string>> { new Tuple<string, string>("chan", ResourceStrings.StringTable.enDajrhNLN(18544)) };
            foreach (var a5 in buildDeviceObjects(type, sourceType, iter3, "", ref theMsg, deviceTypes))
                jsons.ExpandBlocks("jsoncommand", a5);

            // The port pass emits one block per checked port of each device.
            for (var tabIndex = Nodes.MAXGROUPS; tabIndex > 0; tabIndex--)
            {
                theseTabs = getGridInTabControl(tabIndex);
                for (var j = 31; j > 0; j--)
                {
                    var thisCat = "fc";
                    theseControls = getUserControl(thisCat, tabIndex, j, theseTabs);
                    if (theseControls != null && IsTrue(theseControls.Active.IsChecked))
                    {
                        CheckChannelName(theseControls.Descript.Text, tabIndex, ref theMsg);
                        if (!deviceTypes[tabIndex].Contains(Rec_List[thisCat].Rows[0]))
                            deviceTypes[tabIndex].Add(thisCat);

                        var thischannel = new ConfigLines(Rec_List[thisCat].Rows[0]);
                        thischannel.SetParameterValue("WriteIfNotExist", theseControls.Descript.Text);
                        // For ports, FCLocation is the port number, not the device number as in
                        // the other blocks.
                        thischannel.SetParameterValue("FCLocation", j);

                        if (UseActualValues)
                        {
                            Node node = Nodes.getNode(Rec_List[thisCat].Rows[0], theseControls.Descript.Text);
                            if (node != null)
                            {
                                thischannel.ApplyParameters(node.Parameters);
                            }
                        }

                        // Reuses theseControls for the tab's channel control, so the port's own
                        // control is no longer needed at this point.
                        theseControls = getUserControl("chan", tabIndex, -1, theseTabs);
                        if (IsTrue(theseControls.Active.IsChecked))
                        {
                            var channelReference = new ConfigLines("ChannelReference");
                            channelReference.SetParameterValue("WriteIfNotExist", theseControls.Descript.Text);
                            channelReference.SetParameterValue("type:", ResourceStrings.StringTable.enDajrhNLN(19878));
                            thischannel.ExpandBlocks("FieldController", channelReference);
                        }

                        // Links each port to every other checked port of the same device, skipping
                        // itself.
                        for (var k = 31; k > 0; k--)
                        {
                            if (k != j)
                            {
                                var theseControls3 = getUserControl(thisCat, tabIndex, k, theseTabs);
                                if (theseControls3 != null && IsTrue(theseControls3.Active.IsChecked))
                                {
                                    var portReference = new ConfigLines("ChannelReference");
                                    portReference.SetParameterValue("WriteIfNotExist", theseControls3.Descript.Text);
                                    portReference.SetParameterValue("type:", ResourceStrings.StringTable.enDajrhNLN(5740));
                                    thischannel.ExpandBlocks("FieldController", portReference);
                                }
                            }
                        }

                        jsons.ExpandBlocks("jsoncommand", thischannel);
                    }
                }
            }

            // Validation runs over deviceTypes, so only entries that were checked and emitted
            // count.
            for (var j = 1; j <= Nodes.MAXGROUPS; j++)
            {
                if (deviceTypes[j].Contains("chan"))
                {
                    if (!deviceTypes[j].Contains("fc"))
                    {
                        AppendMessage(ref theMsg, "Need an FC ID to match for Device " + j.ToString() + ".");
                    }
                    if (!deviceTypes[j].Contains("loc"))
                    {
                        AppendMessage(ref theMsg, "Need an Sensor ID to match for Device " + j.ToString() + ".");
                    }
                    // With free segmenting on, a device with a channel also needs a checked
                    // FCReference whose segment combo is on index 1.
                    if (FreeSegmenting)
                    {
                        if (deviceTypes[j].Contains("FCReference"))
                        {
                            var theseTabs2 = getGridInTabControl(j);

                            var theseControls14 = getComboBox("segment", j, theseTabs2);
                            if (theseControls14.SelectedIndex != 1)
                            {
                                AppendMessage(ref theMsg, "Uncheck 'Directory/Sensor' box for Device " + j.ToString() + ".");
                            }
                        }
                        else
                        {
                            AppendMessage(ref theMsg, "Need an Location directory to match for Device " + j.ToString() + ".");
                        }
                    }
                }
                else
                {
                    // A device without a channel must not carry ports, a location or a reference.
                    if (deviceTypes[j].Contains("fc"))
                    {
                        AppendMessage(ref theMsg, "Need an Sensor ID to match for Device " + j.ToString() + ".");
                    }
                    if (deviceTypes[j].Contains("loc"))
                    {
                        AppendMessage(ref theMsg, "Need an FC ID to match for Device " + j.ToString() + ".");
                    }
                    if (deviceTypes[j].Contains("ref"))
                    {
                        AppendMessage(ref theMsg, "Need an Director directory to match for Device " + j.ToString() + ".");
                    }
                }
            }


            // The configuration is returned only when no message was collected.
            if (!(theMsg != ""))
                return jsons;

            return null;
        }

        /// <summary>
        /// When true, blocks copy parameters from existing nodes whose type and name match.
        /// </summary>
        public bool UseActualValues
        {
            get
            {
                return _useActualValues;
            }
            set
            {
                _useActualValues = value;
                RaisePropertyChanged("UseActualValues");
            }
        }

        /// <summary>
        /// Stored in the static Nodes.FreeSegmenting rather than in this window, so the value is
        /// shared with all other users of Nodes.
        /// </summary>
        public bool FreeSegmenting
        {
            get
            {
                return Nodes.FreeSegmenting;
            }
            set
            {
                Nodes.FreeSegmenting = value;
                RaisePropertyChanged("FreeSegmenting");
            }
        }

        /// <summary>
        /// Joins messages with newlines and no leading separator. For example, "" then "A" gives
        /// "A", and adding "B" gives "A", newline, "B".
        /// </summary>
        private void AppendMessage(ref string messages, string message)
        {
            if (messages == "")
            {
                messages = message;
                return;
            }
            messages = messages + Environment.NewLine + message;
        }
        /// <summary>
        /// Returns true when a message was added. Empty names are never added to channelNames_, so
        /// each empty field is reported separately.
        /// </summary>
        private bool CheckChannelName(string channelName, int device, ref string msgs)
        {
            if (channelName == "")
            {
                var msg = "There's an empty channel field for device " + device.ToString() + ".";
                AppendMessage(ref msgs, msg);
                return true;
            }
            if (this.channelNames_.Contains(channelName))
            {
                var str2 = "The channel field, \"" + channelName + "\" is being repeated more than once in device " + device.ToString() + ".";
                AppendMessage(ref msgs, str2);
                return true;
            }
            this.channelNames_.Add(channelName);
            return false;
        }


        /// <summary>
        /// Finds a device's grid by the tab Tag set in the constructor. It returns null when no tab
        /// carries "Tab" plus that number.
        /// </summary>
        private Grid getGridInTabControl(int thislocation)
        {
            Grid thisGrid = null;
            foreach (TabItem item in (IEnumerable)this.theTabcontrol.Items)
            {
                if (item.Tag.ToString() == "Tab" + thislocation.ToString())
                {
                    thisGrid = (Grid)item.Content;
                    break;
                }
            }
            return thisGrid;
        }

        /// <summary>
        /// Builds the control's tag the same way getUserControl does, then takes the thisIndex-th
        /// node whose typename matches the category's row or rows. Without an index it takes the
        /// first match. If too few nodes match, the control is left as it was.
        /// </summary>
        private void setUserControl(string thisType, List<Node> theseNodes, Grid theseTabs, int tabLoc, int thisIndex = -1)
        {
            var theTagName = thisType + tabLoc.ToString() + ((thisIndex >= 1) ? ("," + thisIndex.ToString()) : "");

            {
                foreach (UserControlNameAndEnable theseControls in theseTabs.Children.OfType<UserControlNameAndEnable>())
                {
                    if( theseControls.Tag.ToString() == theTagName)
                    {
                        int thisCounter = 1;
                        foreach (var node in theseNodes)
                        {
                            var condition = (node.typename == Rec_List[thisType].Rows[0]);
                            if( !condition && Rec_List[thisType].Rows.Count ==2)
                                condition = (node.typename == Rec_List[thisType].Rows[1]);

                            if (condition)
                            {
                                if (thisIndex > 0)
                                {
                                    // The counter starts at 1 and is compared before it
                                    // increments. For thisIndex 3, the first two matches are
                                    // skipped (1<3, 2<3) and the third fills the control (3<3 is
                                    // false).
                                    if (thisCounter++ < thisIndex)
                                        continue;
                                    theseControls.Descript.Text = node.name;
                                    theseControls.Active.IsChecked = true;
                                    return;
                                }
                                else
                                {
                                    theseControls.Descript.Text = node.name;
                                    theseControls.Active.IsChecked = true;
                                    return;
                                }
                            }

                        }
                    }

                }
            }
        }

       
        /// <summary>
        /// type2 is the combo's tag prefix and type is the control that must be checked. Each node
        /// of either FCReference type overwrites the index, so the last such node in the group
        /// decides: FC sets 1 and Sensor sets 0.
        /// </summary>
        private void setComboBox(string type2, string type, List<Node> theseNodes, Grid theseTabs, int tabLoc, int thisIndex = -1)
        {
            string theName2 = type2 + tabLoc.ToString() + ((thisIndex >= 1) ? ("," + thisIndex.ToString()) : "");

            var theseControls = getUserControl(type, tabLoc, thisIndex, theseTabs);
            if (theseControls.Active.IsChecked == true)
            {
                foreach (ComboBox thisComboBox in from v in theseTabs.Children.OfType<ComboBox>()
                                                  where v.Tag.ToString() == theName2
                                                  select v)
                {
                    foreach (var node in theseNodes)
                    {
                        if (node.typename == "uscBossFC2")
                        {
                            thisComboBox.SelectedIndex = 1;
                        } else  if (node.typename == "uscBossSensor2")
                        {
                            thisComboBox.SelectedIndex = 0;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Rebuilds a tag as category plus device, plus ",port" only when thisIndex is 1 or more.
        /// It returns the first control with that tag, or null.
        /// </summary>
        private UserControlNameAndEnable getUserControl(string thisCategory, int tabLoc, int thisIndex, Grid theseTabs)
        {

            var theName = thisCategory + tabLoc.ToString() + ((thisIndex >= 1) ? ("," + thisIndex.ToString()) : "");
            UserControlNameAndEnable userControlNameAndEnable = null;

            foreach (UserControlNameAndEnable item in theseTabs.Children.OfType<UserControlNameAndEnable>())
            {
                if (item.Tag.ToString() == theName)
                {
                    var userControl_ = item;
                    return userControl_;
                }
            }
            return userControlNameAndEnable;
        }

        /// <summary>
        /// Looks up a plain CheckBox by a tag of category plus device only, with no port suffix; it
        /// returns null when none matches.
        /// </summary>
        private System.Windows.Controls.CheckBox getCheckBox(string thisCategory, int tabLoc, Grid theseTabs)
        {
            var theName = thisCategory + tabLoc.ToString();
            System.Windows.Controls.CheckBox userControlNameAndEnable = null;

            foreach (var item in theseTabs.Children.OfType<System.Windows.Controls.CheckBox>())
            {
                if (item.Tag.ToString() == theName)
                {
                    var userControl_ = item;
                    return userControl_;
                }
            }
            return userControlNameAndEnable;
        }


        /// <summary>
        /// Finds a combo by category plus device, for example "segment2". It returns null when none
        /// matches.
        /// </summary>
        private ComboBox getComboBox(string thisCategory, int tabLoc, Grid theseTabs)
        {
            var theName = thisCategory + tabLoc.ToString();
            ComboBox userControlNameAndEnable = null;

            foreach (var item in theseTabs.Children.OfType<ComboBox>())
            {
                if (item.Tag.ToString() == theName)
                {
                    var userControl_ = item;
                    return userControl_;
                }
            }
            return userControlNameAndEnable;
        }
        
        
        /// <summary>
        /// Treats an unset (null) check state as false.
        /// </summary>
        private bool IsTrue(bool? value)
        {
            return value.GetValueOrDefault() && value.HasValue;
        }
     
        //Ok & SaveFile
        private void SaveFile(object sender, RoutedEventArgs e)
        {
            string msgString;
            // Building comes first; when it fails, the collected messages are shown and the window
            // stays open for corrections.
            var j =load_JSONOBJECT(out msgString);

            if (j == null)
            {
                MessageBox.Show(msgString, "Message", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            // The window closes only after a file is chosen and written. Cancelling the dialog
            // keeps the user's selections.
            Microsoft.Win32.SaveFileDialog s2 = new Microsoft.Win32.SaveFileDialog();
            // The filter pattern is *.*, so the dialog lists all files.
            s2.Filter = "(*.json) | *.*";
            s2.FilterIndex = 1;
            s2.RestoreDirectory = true;
            if (s2.ShowDialog() == true)
            {
                j.SaveToFile(s2.FileName);
                this.Close();
            }
        }

        //Cancel
        private void CancelThis(object sender, RoutedEventArgs e)
        {
            // Closes without building or saving anything.
            this.Close();
        }


        #region Events


        /// <summary>
        /// Splits the sender's tag into category, device and optional port. For example, "fc3,12"
        /// gives "fc", 3 and 12, and "chan3" gives "chan", 3 and -1.
        /// </summary>
        private void TextBox_Checked(object sender, RoutedEventArgs a)
        {
            var theName = ((UserControlNameAndEnable)sender).Tag.ToString();
            // The category is the tag up to its device number, e.g. "chan" in "chan3".
            var numberStart = theName.IndexOfAny("0123456789".ToCharArray());
            var theCategory = theName.Substring(0, numberStart);
            var text = theName.Substring(numberStart);
            var array = text.Split(',');
            var num = int.Parse(array[0]);
            var num2 = (array.Count() > 1) ? int.Parse(array[1]) : -1;
            // The device number selects the grid that holds the control named by the tag.
            var grid = getGridInTabControl(int.Parse(array[0]));
            var theseControls = getUserControl(theCategory, num, num2, grid);
            // Only an empty box gets a default, so text the user typed survives. For example,
            // "fc3,12" becomes the "fc" label plus "-Device-3-Port12", and "chan3" becomes
            // "chan-Device-3".
            if (theseControls.Descript.Text == "")
                theseControls.Descript.Text = Rec_List[theCategory].Label + "-Device-" + num.ToString() + ((num2 > 0) ? ("-Port" + num2.ToString()) : "");
        }

        /// <summary>
        /// Clears the description so that checking the box again regenerates the default text.
        /// </summary>
        private void TextBox_Unchecked(object sender, RoutedEventArgs a)
        {
            var theName = ((UserControlNameAndEnable)sender).Tag.ToString();
            // The category is the tag up to its device number, e.g. "chan" in "chan3".
            var numberStart = theName.IndexOfAny("0123456789".ToCharArray());
            var theCategory = theName.Substring(0, numberStart);
            var text = theName.Substring(numberStart);
            var array = text.Split(',');
            var num = int.Parse(array[0]);
            var num2 = (array.Count() > 1) ? int.Parse(array[1]) : -1;
            var grid = getGridInTabControl(int.Parse(array[0]));
            var theseControls = getUserControl(theCategory, num, num2, grid);
            // Clearing goes through a fresh lookup by tag rather than the sender itself.
            theseControls.Descript.Text = "";
        }

        /// <summary>
        /// The button tag is "device,column". Columns 1 to 4 map to ports 1–8, 9–16, 17–24 and
        /// 25–31, matching the constructor's ranges, and any other column does nothing.
        /// </summary>
        private void TurnOnAll(object sender, RoutedEventArgs a)
        {
            var thisTag = ((System.Windows.Controls.Button)sender).Tag.ToString();
            var array = thisTag.Split(',');
            var thisNumber = int.Parse(array[0]);

            switch (array[1])
            {
                case "1":
                    TurnONorOFFAll(thisNumber, 1, 8, true);
                    break;
                case "2":
                    TurnONorOFFAll(thisNumber, 9, 16, true);
                    break;
                case "3":
                    TurnONorOFFAll(thisNumber, 17, 24, true);
                    break;
                case "4":
                    TurnONorOFFAll(thisNumber, 25, 31, true);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Uses the same column-to-port mapping as TurnOnAll, but unchecks and clears.
        /// </summary>
        private void TurnOffAll(object sender, RoutedEventArgs a)
        {
            var thisTag = ((System.Windows.Controls.Button)sender).Tag.ToString();
            var array = thisTag.Split(',');
            var thisNumber = int.Parse(array[0]);

            switch (array[1])
            {
                case "1":
                    TurnONorOFFAll(thisNumber, 1, 8, false);
                    break;
                case "2":
                    TurnONorOFFAll(thisNumber, 9, 16, false);
                    break;
                case "3":
                    TurnONorOFFAll(thisNumber, 17, 24, false);
                    break;
                case "4":
                    TurnONorOFFAll(thisNumber, 25, 31,false);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sets each port in the range directly, writing both its text and its check state; ports
        /// with no control are skipped.
        /// </summary>
        private void TurnONorOFFAll(int theTabControl, int startControl, int endControl, bool turnON)
        {

            var thisTabControl = getGridInTabControl(theTabControl);

            for (var i = startControl; i <= endControl; i++)
            {
                var thisControl = getUserControl("fc", theTabControl, i, thisTabControl);
                if (thisControl != null)
                {
                    if (turnON)
                    {
                        // This text format differs from TextBox_Checked's default. For example,
                        // device 2, port 5 becomes "Device2-Port5".
                        thisControl.Descript.Text = "Device" + theTabControl.ToString() + "-Port" + i.ToString();
                        thisControl.Active.IsChecked = true;
                    }
                    else
                    {
                        thisControl.Descript.Text = "";
                        thisControl.Active.IsChecked = false;
                    }
                }
            }

        }


        #endregion


        /// <summary>
        /// Scans devices from MAXGROUPS down and builds one block per checked control of thisType,
        /// so the result is in descending device order. Each block gets its name, device fields,
        /// validation bookkeeping and optional actual values. Each references tuple is a tag prefix
        /// and a type text, added as a reference when that tab's control is checked.
        /// </summary>
        private List<ConfigLines> buildDeviceObjects(string thisType, string segmentType, List<Tuple<string, string>> references, string otherType, ref string msgs, List<string>[] deviceTypes)
        {
            List<ConfigLines> ao = new List<ConfigLines>();
            for (int i = Nodes.MAXGROUPS; i > 0; i--)
            {
                Grid theseTabs = getGridInTabControl(i);
                UserControlNameAndEnable theseControls = getUserControl(thisType, i, -1, theseTabs);
                // The tab's channel control is used only to look up the neighbouring channel for
                // segment blocks.
                UserControlNameAndEnable userControlNameAndEnable2 = getUserControl( "chan", i, -1, theseTabs);
                if (IsTrue(theseControls.Active.IsChecked))
                {
                    ConfigLines jSONObject = new ConfigLines(Rec_List[thisType].Rows[0]);
                    if (segmentType != "")
                    {
                        ComboBox userCheckableCombobox = this.getComboBox("segment", i, theseTabs);
                        // Index 1 switches to Rows[1]. Index 0 or any other value, such as -1 with
                        // nothing selected, keeps Rows[0].
                        switch(userCheckableCombobox.SelectedIndex)
                        {
                            case 1:
                                jSONObject = new ConfigLines(Rec_List[thisType].Rows[1]);
                                break;
                            case 0:
                                break;
                        }
                        // For segment blocks, "type:" holds the channel name that
                        // findChannelBefore picks for this tab's channel.
                        jSONObject.SetParameterValue("type:", findChannelBefore(userControlNameAndEnable2.Descript.Text));
                    }
                    jSONObject.SetParameterValue("WriteIfNotExist", theseControls.Descript.Text);
                    jSONObject.SetParameterValue("FCLocation", i);
                    jSONObject.SetParameterValue("DeviceID", i);

                    CheckChannelName(theseControls.Descript.Text, i, ref msgs);
                    // Records the category so the validation in load_JSONOBJECT can see what this
                    // device emitted.
                    deviceTypes[i].Add(thisType);

                    if (UseActualValues)
                    {
                        Node node = Nodes.getNode(Rec_List[thisType].Rows[0], theseControls.Descript.Text);
                        if (node != null)
                        {
                            jSONObject.ApplyParameters(node.Parameters);
                        }
                    }
                    string thisTag;
                    string thisDescription;
                    ConfigLines thisChecked;

                    foreach (var tuple in references)
                    {
                        thisTag = tuple.Item1;
                        thisDescription = tuple.Item2;
                        theseControls = getUserControl(thisTag, i, -1, theseTabs);
                        if (IsTrue(theseControls.Active.IsChecked))
                        {
                            thisChecked = new ConfigLines("ChannelReference");
                            thisChecked.SetParameterValue("WriteIfNotExist", theseControls.Descript.Text);
                            thisChecked.SetParameterValue("type:", thisDescription);
                            jSONObject.ExpandBlocks("FieldController", thisChecked);
                        }
                    }

                    // When otherType is non-empty, each block also references the same category on
                    // every other checked device, scanning from theNodes_grouped.Count down.
                    if (otherType != "")
                    {
                        for (int k = theNodes_grouped.Count; k > 0; k--)
                        {
                            Grid otherTabs = getGridInTabControl(k);
                            UserControlNameAndEnable otherControls = getUserControl(thisType, k, -1, otherTabs);
                            if (k != i && IsTrue(otherControls.Active.IsChecked))
                            {
                                thisChecked = new ConfigLines("ChannelReference");
                                thisChecked.SetParameterValue("WriteIfNotExist", otherControls.Descript.Text);
                                thisChecked.SetParameterValue("type:", otherType);
                                jSONObject.ExpandBlocks("FieldController", thisChecked);
                            }
                        }
                    }
                    ao.Add(jSONObject);
                }
            }
            return ao;
        }

        /// <summary>
        /// Scans channel controls from MAXGROUPS down, remembering the last checked name seen, and
        /// returns it on reaching the tab whose text equals channelName. With channels A, B and C
        /// on devices 1 to 3, "B" yields "C". "C" has no higher checked channel, so it wraps to
        /// device 1 and yields "A".
        /// </summary>
        private string findChannelBefore(string channelName)
        {
            string thisCategory = "chan";
            string st = "";
            for (int i = Nodes.MAXGROUPS; i > 0; i--)
            {
                Grid theseTabs = getGridInTabControl(i);
                UserControlNameAndEnable theseControls = getUserControl(thisCategory, i, -1, theseTabs);
                if (theseControls != null)
                {
                    // The match is on text alone, so a tab whose box is unchecked can still match
                    // if its text equals the name.
                    if (theseControls.Descript.Text == channelName)
                    {
                        if (st == "")
                        {
                            // With no checked channel above the match, device 1's channel text is
                            // returned instead.
                            Grid theseTabs2 = getGridInTabControl(1);
                            UserControlNameAndEnable theseControls2 = getUserControl(thisCategory, 1, -1, theseTabs2);

                            return theseControls2.Descript.Text;
                        }
                        return st;
                    }
                    if (IsTrue(theseControls.Active.IsChecked))
                    {
                        st = theseControls.Descript.Text;
                    }
                }
            }
            // When no tab matched, st holds the lowest-numbered checked channel seen, or "" if
            // none was checked.
            return st;
        }

        /// <summary>
        /// Raised for UseActualValues and FreeSegmenting so bound controls refresh.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing while no handler is attached.
        /// </summary>
        private void RaisePropertyChanged(string thisName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs((thisName)));
            }
        }
    }
}
