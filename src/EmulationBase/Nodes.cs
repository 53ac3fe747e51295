/*
 * Holds the simulator's node network and builds everything derived from it: `init` wires node
 * targets, groups nodes around each node of type string 6502, and lays out a Modbus address map.
 * The rest of the class relies on that state. `execute` and the parameter helpers walk `theNodes`,
 * `initVisu` and `SynchronizeVisuColums` build and size one on-screen column per group, and the
 * Modbus helpers read `ModbusToNode`. `init` must run before any other member, because they all
 * read the lists and dictionary it fills. The `WriteToMultiple` helpers push a value typed into
 * one control to matching parameters of every related node, finding the owning panel with
 * `FindParentWindow`.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using Newtonsoft.Json;
using sim_EG3000XT;
using sim_GC3000XT;


namespace EmulationBase
{
    public static class Nodes
    {
        /// <summary>
        /// Used as the left margin of the first column, as the width of the spacer grids and as the
        /// length of the second connector line in `initVisu`.
        /// </summary>
        public const double SeparatorBetweenGroups = 10;
        /// <summary>
        /// Upper bound of the column index scanned by `SynchronizeVisuColums`, which probes panel
        /// names 1 through 16 whether or not that many groups exist.
        /// </summary>
        public const int MAXGROUPS = 16;
        public static List<Node> theNodes;
        /// <summary>
        /// Keyed by the name of each node of type string 6502; each list starts with that node and
        /// then holds the nodes whose first matching target names it.
        /// </summary>
        public static Dictionary<string, List<Node>> theNodes_grouped;
        /// <summary>
        /// Filled in ascending start-address order, which `getNodeFromModbusaddress` depends on to
        /// stop at the first mapping above the requested address.
        /// </summary>
        private static List<ModbusMapping> ModbusToNode;       
        public static bool FreeSegmenting = false;

        static bool _LS6Allowed = false;
        public static bool LS6Allowed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _LS6Allowed; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _LS6Allowed = value; }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void init(List<Node> theNodes_)
        {
            // Resolves each target by name to the first node carrying that name and stores that
            // node's `receive` as the delivery delegate; a target naming no node keeps whatever
            // delegate it had.
            theNodes = theNodes_;            
            foreach (var n in theNodes)
            {
                foreach (var t in n.targets)
                {
                    foreach (var t2 in theNodes.Where(e => t.targetnode_name == e.name))
                    {
                        t.targetnode_delegate = t2.receive;
                        break;
                    }
                }
            }
            // Nodes grouped
            theNodes_grouped = new Dictionary<string, List<Node>>();
            {
                // Each group head gets a one-based screen index in list order, so with three such
                // nodes they become 1, 2 and 3; duplicate head names make `Dictionary.Add` throw.
                int i = 1;
                foreach (var n in theNodes.Where(e => e.typename == ResourceStrings.StringTable.enDajrhNLN(6502)))
                {
                    theNodes_grouped.Add(n.name, new List<Node>() { n });
                    n.onscreenindex.Value = i++;
                }
                // A node of these types joins only the group of its first target that names a
                // group head; a node with no such target stays out of every group, so it gets no
                // column and no Modbus address.
                foreach (var typename in new List<string> {
                    ResourceStrings.StringTable.enDajrhNLN(20982),
                    ResourceStrings.StringTable.enDajrhNLN(21008),
                    ResourceStrings.StringTable.enDajrhNLN(20968),
                    ResourceStrings.StringTable.enDajrhNLN(20682),
                    ResourceStrings.StringTable.enDajrhNLN(18902) })
                {
                    foreach (var n2 in theNodes.Where(e => e.typename == typename))
                        foreach (var n3 in n2.targets.Where(e2 => theNodes_grouped.ContainsKey(e2.targetnode_name)))
                        {
                            theNodes_grouped[n3.targetnode_name].Add(n2);
                            break;
                        }
                }
            }
            // Memory Map
            {
                ModbusToNode = new List<ModbusMapping>();
                // Each group owns a block of 1700 addresses starting at 100: the head sits at the
                // block start, four fixed slots of 10 follow from offset 50, and the remaining
                // type's nodes are 50 apart after them.
                int index = 0;
                foreach (var item in theNodes_grouped)
                {
                    string name = item.Key;
                    List<Node> nodes = item.Value;
                    // Cannot return null here, because every dictionary key was taken from the
                    // name of a node of this very type.
                    var controller = getNode(ResourceStrings.StringTable.enDajrhNLN(6502), name);
                    ModbusToNode.Add(new ModbusMapping(controller.typename, controller.name, 100 + 1700 * index, controller));
                    // Example for the second group (index 1): head at 1800, slots at 1850, 1860,
                    // 1870 and 1880, then repeated nodes at 1890, 1940, 1990 and so on.
                    int startModbus_inUse = 100 + 1700 * index + 50;
                    foreach (var item2 in new List<Tuple<string, int>> { 
                        new Tuple<string, int>(ResourceStrings.StringTable.enDajrhNLN(21008), 10),
                        new Tuple<string, int>(ResourceStrings.StringTable.enDajrhNLN(20682), 10),
                        new Tuple<string, int>(ResourceStrings.StringTable.enDajrhNLN(20968), 10),
                        new Tuple<string, int>(ResourceStrings.StringTable.enDajrhNLN(18902), 10) })
                    {
                        // Only the first node of each slot type in the group is mapped; the
                        // 10-address slot is reserved even when no such node exists, so later
                        // addresses do not shift.
                        foreach (var n in nodes.Where(e => e.typename == item2.Item1))
                        {
                            ModbusToNode.Add(new ModbusMapping(n.typename, n.name, startModbus_inUse, n));
                            break;
                        }
                        startModbus_inUse += item2.Item2;
                    }
                    int startModbus_standard = startModbus_inUse;
                    int i2 = 0;
                    foreach (var n in nodes.Where(e => e.typename == ResourceStrings.StringTable.enDajrhNLN(20982)))
                    {
                        ModbusToNode.Add(new ModbusMapping(n.typename, n.name, startModbus_standard + 50 * i2, n));
                        ++i2;
                    }
                    index++;
                }
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void execute()
        {
            // Runs one simulation step on every node, in the order the list was given to `init`.
            foreach (var n in theNodes)
            {                
                n.execute();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getParameter(string nodename, string varname)
        {
            // Only the first node with the given name is queried; when none matches, the fixed
            // string 22284 is returned instead of a parameter value.
            foreach (var n in theNodes.Where(e => e.name == nodename))
            {
                return n.getParameter(varname, true);
            }
            return ResourceStrings.StringTable.enDajrhNLN(22284);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getAllParameter(string nodename)
        {
            foreach (var n in theNodes.Where(e => e.name == nodename))
            {
                return n.getAllParameter();
            }
            return ResourceStrings.StringTable.enDajrhNLN(22284);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string putParameter(string nodename, string varname, string value, bool final)
        {
            // As with the getters, only the first node of that name is written, and the same
            // string 22284 comes back when none matches.
            foreach (var n in theNodes.Where(e => e.name == nodename))
            {                
                return n.putParameter(varname, value, final, true);
            }
            return ResourceStrings.StringTable.enDajrhNLN(22284);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void initVisu(string Visumode, Window mainwindow)
        {
            // If any group contains a node of type 20968, the top row of every column is sized for
            // it; otherwise that row collapses to height 0 in all columns.
            bool loadVisu = false;
            foreach (var item in theNodes_grouped)
            {
                List<Node> nodes = item.Value;
                foreach (var n in nodes.Where(e => e.typename == ResourceStrings.StringTable.enDajrhNLN(20968)))
                {
                    loadVisu = true;
                }
            }

            int index = 1;
            foreach (var item in theNodes_grouped)
            {
                string name = item.Key;
                List<Node> nodes = item.Value;
                // The window must define a `StackPanel` named string 22318 followed by the
                // one-based group index for every group, or the cast yields null and the margin
                // assignment fails.
                var col = (StackPanel)mainwindow.FindName(ResourceStrings.StringTable.enDajrhNLN(22318) + index);
                col.Margin = new Thickness(index == 1 ? SeparatorBetweenGroups : 0, 0, 0, 0);
                // Te hier mooi onder mekaar...
                Grid grid = new Grid();                
                ColumnDefinition gridColumn1 = new ColumnDefinition();
                ColumnDefinition gridColumn2 = new ColumnDefinition();
                // Column 0 of row 1 holds the node of type 21008; column 1 of row 1 holds the
                // 18902 and 20682 nodes, which share that cell. Row 0 holds the 20968 node.
                RowDefinition gridRow1 = new RowDefinition() { Height = loadVisu ? new GridLength(42) : new GridLength(0) };
                RowDefinition gridRow2 = new RowDefinition();
                grid.ColumnDefinitions.Add(gridColumn1);
                grid.ColumnDefinitions.Add(gridColumn2);
                grid.RowDefinitions.Add(gridRow1);
                grid.RowDefinitions.Add(gridRow2);
                foreach (var n in nodes.Where(e => e.typename == ResourceStrings.StringTable.enDajrhNLN(20968)))
                {
                    Control ctrl = (Control)n.theControl;
                    ctrl.Padding = new Thickness(60, 0, 0, 0);
                    Grid.SetRow(ctrl, 0);
                    Grid.SetColumn(ctrl, 0);
                    grid.Children.Add(ctrl);
                    break;
                }
                foreach (var n in nodes.Where(e => e.typename == ResourceStrings.StringTable.enDajrhNLN(21008)))
                {
                    Control ctrl = (Control)n.theControl;
                    // These names, string 22330, 22344 or 22370 followed by the group index, are
                    // what `SynchronizeVisuColums` later searches for to resize the connecting
                    // controls.
                    ctrl.Name = ResourceStrings.StringTable.enDajrhNLN(22330) + index;
                    ctrl.HorizontalAlignment = HorizontalAlignment.Left;
                    Grid.SetRow(ctrl, 1);
                    Grid.SetColumn(ctrl, 0);
                    grid.Children.Add(ctrl);
                    break;
                }
                foreach (var n in nodes.Where(e => e.typename == ResourceStrings.StringTable.enDajrhNLN(18902)))
                {
                    Control ctrl = (Control)n.theControl;
                    ctrl.Name = ResourceStrings.StringTable.enDajrhNLN(22344) + index;
                    ctrl.HorizontalAlignment = HorizontalAlignment.Left;
                    Grid.SetRow(ctrl, 1);
                    Grid.SetColumn(ctrl, 1);
                    grid.Children.Add(ctrl);
                    break;
                }
                foreach (var n in nodes.Where(e => e.typename == ResourceStrings.StringTable.enDajrhNLN(20682)))
                {
                    Control ctrl = (Control)n.theControl;
                    ctrl.Name = ResourceStrings.StringTable.enDajrhNLN(22370) + index;
                    ctrl.HorizontalAlignment = HorizontalAlignment.Left;
                    Grid.SetRow(ctrl, 1);
                    Grid.SetColumn(ctrl, 1);
                    grid.Children.Add(ctrl);
                    break;
                }
                col.Children.Add(grid);
                // A short vertical connector at x 66.9 is drawn between the grid and the head's
                // control, and a longer one below the head before the block of repeated nodes.
                col.Children.Add(new Line()
                {
                    X1 = 66.9,
                    Y1 = 0,
                    X2 = 66.9,
                    Y2 = 5,
                    Stroke = Brushes.Black,
                    StrokeThickness = 2,
                });
                var cl = new StackPanel() { Orientation = Orientation.Horizontal };
                var ctrl2 = getNode(ResourceStrings.StringTable.enDajrhNLN(6502), name).theControl;
                ctrl2.HorizontalAlignment = HorizontalAlignment.Left;
                cl.Children.Add(ctrl2);
                cl.Children.Add(
                new Grid() { Width = SeparatorBetweenGroups }
                );
                col.Children.Add(cl);
                col.Children.Add(new Line()
                {
                    X1 = 66.9,
                    Y1 = 0,
                    X2= 66.9,
                    Y2= SeparatorBetweenGroups,
                    Stroke = Brushes.Black,
                    StrokeThickness = 2,
                }
                );
               var cl2 = new StackPanel() { Orientation = Orientation.Horizontal };
               var larr = new List<Control>();
                foreach (var n in nodes.Where(e => e.typename == ResourceStrings.StringTable.enDajrhNLN(20982)))
                {                    
                        larr.Add(n.theControl);
                }
                // All nodes of type 20982 in the group are handed to `BoxArranger` with the
                // arguments 2 and 2 and the display mode, and the returned control is placed below
                // the head.
                var ctrl3 = BoxArranger.ArrangeUserControls(larr, 2, 2, Visumode);
                ctrl3.Background = Brushes.SeaShell;

                cl2.Children.Add(ctrl3);
                cl2.Children.Add(
                new Grid() { Width = SeparatorBetweenGroups }
                );
                col.Children.Add(cl2);
                index++;
            }
            // Each node's own visual setup runs only after all controls have been placed in their
            // columns.
            foreach (var n in theNodes)
                n.initVisu(n.name, new Thickness(0, 0, 0, 0));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SynchronizeVisuColums(Window _MainWindow)
        {
            // Uses `ActualWidth`, so it gives meaningful sizes only after WPF has completed a
            // layout pass on the columns built by `initVisu`.
            for (int i = 1; i <= MAXGROUPS; i++)
            {
                var mainGrid = (StackPanel)_MainWindow.FindName(ResourceStrings.StringTable.enDajrhNLN(22318) + i);
                double userControlLoadWidth = 0; 
                var userControlLoadWidthProvider = (UserControlLoad)LogicalTreeHelper.FindLogicalNode(_MainWindow, ResourceStrings.StringTable.enDajrhNLN(22330) + i);
                if (userControlLoadWidthProvider != null)
                    userControlLoadWidth = userControlLoadWidthProvider.ActualWidth;
                var userControlFixedTie = (UserControlFixedTie)LogicalTreeHelper.FindLogicalNode(_MainWindow, ResourceStrings.StringTable.enDajrhNLN(22370) + i);
                if (userControlFixedTie != null)
                {
                    userControlFixedTie.Margin = new Thickness(0, 35.8, 0, 0);
                    // Stretches the tie across whatever the load control leaves free; with a
                    // 400-wide column and a 150-wide load control the width becomes 250.
                    userControlFixedTie.Width = mainGrid.ActualWidth - userControlLoadWidth;
                }
                var userControlDynamicTie = (UserControlDynamicTie)LogicalTreeHelper.FindLogicalNode(_MainWindow, ResourceStrings.StringTable.enDajrhNLN(22344) + i);
                if (userControlDynamicTie != null)
                {
                    userControlDynamicTie.Margin = new Thickness(0, 27.3, 0, 0);

                    // Same remainder minus a further 43; with the numbers above the right line
                    // becomes 207 wide.
                    userControlDynamicTie.rightLine.Width = mainGrid.ActualWidth - userControlLoadWidth - 43;

                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void HideAllVisu()
        {
            foreach (var n in theNodes)
            {
                // `Hidden` keeps each control's layout space, unlike `Collapsed`, so the column
                // sizes stay unchanged.
                n.theControl.Visibility = Visibility.Hidden;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Node getNode(string typename, string nodename)
        {
            // An empty `nodename` matches the first node of the requested type; null is returned
            // when nothing matches.
            foreach (var n in theNodes.Where(e => e.typename  == typename))
            {
                if (n.name == nodename || nodename == "")
                {
                    return n;
                }
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> ModbusTextualInfo() {
            List<string> ret = new List<string>();
            ret.Add(ResourceStrings.StringTable.enDajrhNLN(22392));
            ret.Add(ResourceStrings.StringTable.enDajrhNLN(22458));
            ret.Add(ResourceStrings.StringTable.enDajrhNLN(22536));
            ret.Add(ResourceStrings.StringTable.enDajrhNLN(22614));
            ret.Add(ResourceStrings.StringTable.enDajrhNLN(22698));
            ret.Add(ResourceStrings.StringTable.enDajrhNLN(22738));
            ret.Add(ResourceStrings.StringTable.enDajrhNLN(22804));
            ret.Add(ResourceStrings.StringTable.enDajrhNLN(22892));
            ret.Add(ResourceStrings.StringTable.enDajrhNLN(22980));
            ret.Add(ResourceStrings.StringTable.enDajrhNLN(23046));
            ret.Add(ResourceStrings.StringTable.enDajrhNLN(23134));
            ret.Add(ResourceStrings.StringTable.enDajrhNLN(23222));
            ret.Add("");
            ret.Add(ResourceStrings.StringTable.enDajrhNLN(23348));
            ret.Add(ResourceStrings.StringTable.enDajrhNLN(23426));
            // Each mapped node is listed under a heading with its name and type, followed by one
            // line per Modbus-exposed parameter.
            foreach (var mapping in ModbusToNode)
            {
                    ret.Add("");
                    ret.Add(ResourceStrings.StringTable.enDajrhNLN(23502) + mapping.Name + ResourceStrings.StringTable.enDajrhNLN(23530) + mapping.Type);
                    foreach (var p in mapping.relatedNode.Parameters.ModbusWithText())
                    {
                        // `p[0]` holds the parameter's offset within the node's block, `p[1]` its
                        // name and `p[2]` its description; the printed address is one-based, so
                        // offset 3 in a block starting at 190 prints as 194.
                        var usedmodbusaddress = mapping.startaddress + int.Parse(p[0]);
                        // The description is left out when it equals string 18896.
                        var desc = (p[2]) != ResourceStrings.StringTable.enDajrhNLN(18896) ? ResourceStrings.StringTable.enDajrhNLN(23570) + p[2] + ResourceStrings.StringTable.enDajrhNLN(72) : "";
                        ret.Add((usedmodbusaddress + 1).ToString(ResourceStrings.StringTable.enDajrhNLN(23582)) + ResourceStrings.StringTable.enDajrhNLN(23590) + p[1] + ResourceStrings.StringTable.enDajrhNLN(21120) +  desc);
                    }
            }
            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Node getNodeFromModbusaddress(int address, out int startaddress)
        {
            Node node = null;
            startaddress = 0;
            // Walks the ascending list and keeps the last mapping whose start is not above the
            // address. For example, address 245 with mappings at 190 and 240 returns the node at
            // 240 with start 240. An address below 100 returns null with start 0.
            foreach (var mapping in ModbusToNode)
            {
                if (address < mapping.startaddress)
                    break;
                node = mapping.relatedNode;
                startaddress = mapping.startaddress;
            }
            return node;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteToMultiple(DependencyObject child, string nam, int NumValue)
        {
            // The value reaches every node of the same panel type as the control's owner, not just
            // the owner itself; nothing happens when the control sits in no recognised panel.
            var LocalWindow = FindParentWindow(child);
            if (LocalWindow.Item1 != null)
                foreach (var n in theNodes.Where(e => e.typename == LocalWindow.Item2))
                {
                    foreach (var p in n.Parameters.Parameters_fromName)
                    {
                        var ctrl = (System.Windows.Controls.Control)p.Value.associatedControl;
                        if (ctrl != null)
                        {
                            // Parameters are matched by the WPF `Name` of their associated
                            // control, so the same control name across node instances identifies
                            // the same parameter.
                            if (ctrl.Name == nam)
                            {
                                p.Value.set_fromInt(NumValue, true);
                            }
                        }
                    }
                }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteToMultipleWithSameGensetID(DependencyObject child, string nam, int NumValue)
        {
            var LocalWindow = FindParentWindow(child);
            // Only acts for controls inside a `UserControlGenset` panel, and limits the write to
            // nodes of that type that share the owner's value of parameter 5858.
            if (LocalWindow.Item1 != null && LocalWindow.Item2 == ResourceStrings.StringTable.enDajrhNLN(20982))
            {
                int Genset_ID = 0;                
                foreach (var o in theNodes.Where(e => e.typename == LocalWindow.Item2 && (object)e.theControl == LocalWindow.Item1))
                {
                    // If the owner's parameter does not parse as an integer, `Genset_ID` stays 0,
                    // and nodes whose value parses as 0 are then treated as matching.
                    try { Genset_ID = int.Parse(o.getParameter(ResourceStrings.StringTable.enDajrhNLN(5858), false)); break; }
                    catch { break; }
                }
                foreach (var n in theNodes.Where(e => e.typename == LocalWindow.Item2))
                {
                    int Local_Genset_ID = -1;
                    // A node whose parameter does not parse keeps -1, so it matches only when the
                    // owner's value is also -1.
                    try { Local_Genset_ID = int.Parse(n.getParameter(ResourceStrings.StringTable.enDajrhNLN(5858), false)); }
                    catch { }
                    if (Local_Genset_ID == Genset_ID)
                    {
                        foreach (var p in n.Parameters.Parameters_fromName)
                        {
                            var ctrl = (System.Windows.Controls.Control)p.Value.associatedControl;
                            if (ctrl != null)
                            {
                                if (ctrl.Name == nam)
                                {
                                    p.Value.set_fromInt(NumValue, true);
                                }
                            }
                        }
                    }
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Tuple<object, string> FindParentWindow(DependencyObject child)
        {
            // Starts from the control's visual parent and climbs until it reaches a recognised
            // panel type, comparing exact runtime types so derived classes are not matched.
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);
            while (true)
            {
                if (parentObject == null)
                    return new Tuple<object, string>(parentObject, "");
                if (parentObject.GetType() == typeof(UserControlGenset))
                    return new Tuple<object, string>(parentObject, ResourceStrings.StringTable.enDajrhNLN(20982));
                if (parentObject.GetType() == typeof(UserControlGroupcontroller))
                    return new Tuple<object, string>(parentObject, ResourceStrings.StringTable.enDajrhNLN(6502));
                if (parentObject.GetType() == typeof(UserControlLoad))
                    return new Tuple<object, string>(parentObject, ResourceStrings.StringTable.enDajrhNLN(21008));
                parentObject = VisualTreeHelper.GetParent(parentObject);
            }
        }
    }
}
