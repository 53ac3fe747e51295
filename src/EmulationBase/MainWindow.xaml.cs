/*
 * Hosts the main window of an emulation that loads a network of nodes from a configuration file
 * and runs it on a 40 ms timer. The constructor reads command-line arguments and stored settings,
 * falls back to a setup dialog when no configuration file exists, loads an optional handoff file,
 * builds the node network and its panels, and starts a named-pipe listener and a Modbus server on
 * port 502. Both outside links reach the nodes through this class: pipe text commands are
 * marshalled to the UI thread, while the Modbus callback maps register addresses to fixed values
 * or node parameters. Each timer tick applies pending initial parameter values, updates tie
 * panels, and after a short start delay calls Nodes.execute. Window size, location, zoom and setup
 * choices are written back to application settings as they change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;

using PipeListening;
using PipeMessaging;
using NetworkFiles;
using ModbusServerEmulation;


using Microsoft.Win32;

namespace EmulationBase {
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>



    public partial class MainWindow : Window {

        /// <summary>
        /// Signature of MessageReceivedFromModbusSocket, used to re-invoke it on the UI thread
        /// through the dispatcher.
        /// </summary>
        public delegate void NewMessageDelegate(String NewMessage);

        /// <summary>
        /// Result of License.VerifyLicense at start-up, replaced by License.CreateLicense from the
        /// settings menu; it drives LicenseVisibility and the unit-count check in the constructor.
        /// </summary>
        private bool Authorized = false;
        /// <summary>
        /// Set in the constructor only while Authorized is false: true when more than two groups
        /// exist or any group holds more than four Genset nodes. When true and visualization is on,
        /// the panels are replaced by a message label.
        /// </summary>
        private bool isGenAuthorized = false;
        /// <summary>
        /// Seconds per timer tick, matching the 40 ms DispatcherTimer interval; used to advance the
        /// once-per-second tie refresh and the start delay.
        /// </summary>
        public const double RATEGROUP = 0.04;
       
        /// <summary>
        /// Cleared by --noVisu or an empty Visualization setting; when false the panels are hidden
        /// and the window shrinks to a small strip.
        /// </summary>
        public static bool VISUALIZATION = true;
        /// <summary>
        /// STARTTIME and STOPTIME are loaded from settings, changed through setup or Modbus
        /// registers 90 and 91, and saved on every change.
        /// </summary>
        public static int STARTTIME = 0;
        public static int STOPTIME = 0;
        public static string ARRANGEMENT = "";
        public static string MYIPADDRESS = "";
      
         

        /// <summary>
        /// Sum of RATEGROUP across ticks; when it passes 1.0 it is reset and the fixed-tie panels
        /// are refreshed, so that work runs about once a second.
        /// </summary>
        double accumulatedTimegroupController = 0;
        
       

        /// <summary>
        /// Path of the configuration file the network is loaded from; it is also shown as the
        /// window title.
        /// </summary>
        string CONFIGURATION = "";

        /// <summary>
        /// Zoom, size and location as last saved; compared with the current window values so
        /// settings are saved only when something changes.
        /// </summary>
        private static double Zoomfactor = 1.0;
        private static double FormWidth = 800;
        private static double FormHeight = 500;
        private static double FormTop = 10;
        private static double FormLeft = 10;


        /// <summary>
        /// With MYDEBUG true, Handoff.txt and Manual.chm are read from relative paths instead of
        /// the executable's folder.
        /// </summary>
        public static readonly bool MYDEBUG = false;
        public static readonly bool DEBUGCONTROL = false;

        private string version = "1.0.0.0";
        /// <summary>
        /// First line of Handoff.txt; parsed as an int and split into two 16-bit halves for Modbus
        /// registers 0 and 1.
        /// </summary>
        public string SW_Handoff = "";
        /// <summary>
        /// Keyed by line index after the first line of Handoff.txt, starting at 0; each value holds
        /// the two integers of that line, with 0 for any missing or unparsable part.
        /// </summary>
        public Dictionary<int, int[]> Libraryhandoffs = new Dictionary<int, int[]>();

        /// <summary>
        /// Set by a successful putparameter pipe command and cleared on the next visualization
        /// tick.
        /// </summary>
        private bool updateSequenceNumbers = true;
        /// <summary>
        /// Set at the end of Window_Loaded; until then size and location changes are not saved and
        /// the column sync in the tick is held back.
        /// </summary>
        private bool windowLoaded = false;
        /// <summary>
        /// Makes Nodes.SynchronizeVisuColums run only once, on the first visualization tick after
        /// loading.
        /// </summary>
        private bool synchedsegmentsandvisu = false;

        /// <summary>
        /// Created with the window, filled with one checkbox per group and per Genset node in the
        /// constructor, and shown from the file menu.
        /// </summary>
        private SettingsForm settingWindow = new SettingsForm();

        /// <summary>
        /// Filled by NetworkLoader.LoadNetwork: node name mapped to two-element arrays that become
        /// the first two arguments of putParameter on the tick after initNodeControls is set.
        /// </summary>
        private Dictionary<string, List<string[]>> initialParameterValues;

        private PipeSender pipeSender;
        private PipeListener pipeListener;

        private GensetOverviewForm gensetOverviewForm;
        private TransferWindow transferWindow;

        /// <summary>
        /// Start delay in seconds: each tick subtracts RATEGROUP and returns early, so
        /// Nodes.execute first runs after about 25 ticks, roughly one second.
        /// </summary>
        private double BLENDED_OnlineMode_wait_counter = 1.0;

        /// <summary>
        /// Order matters here: settings must hold a valid configuration path before the network
        /// loads, and the nodes must exist before the settings window, panels and Modbus callback
        /// use them; the timer starts last. Early returns after a cancelled setup or a failed load
        /// leave the window without nodes, pipe, server or timer.
        /// </summary>
        public MainWindow() {
            InitializeComponent();

            string[] argcmd = Environment.GetCommandLineArgs();
            // Any argument equal to --noVisu turns visualization off, wherever it appears.
            foreach (string A in argcmd) {
                if (A == "--noVisu") {
                    VISUALIZATION = false;
                    break;
                }
            }
           
            Authorized = License.VerifyLicense(); 

            string setupSetting = "";
            // Element 0 of the argument array is the program path. With no further argument, or
            // only --noVisu, the config path and the visualization flag come from settings, and
            // --noVisu turns the panels off. Otherwise the first argument is taken as the config
            // path, and the current flag is stored.
            if (argcmd.Count() < 2 || argcmd[1] == "--noVisu") {
                setupSetting = Properties.Settings.Default["SystemConfigString"].ToString();
                VISUALIZATION = VISUALIZATION && Properties.Settings.Default["Visualization"].ToString() != "";
            } else {
                setupSetting = argcmd[1];
                Properties.Settings.Default["Visualization"] = (VISUALIZATION ? "True" : "");
                Properties.Settings.Default.Save();
            }

            // A missing file, including an empty stored path, opens the setup dialog, and if that
            // is cancelled the constructor stops here. A found path is stored so the next start
            // without arguments uses it.
            if (!File.Exists(setupSetting)) {
                bool result = performSetup(false);
                if (!result)
                    return;
            } else {
                Properties.Settings.Default["SystemConfigString"] = setupSetting;
                Properties.Settings.Default.Save();
            }


            // Read back from settings so that a path chosen in the setup dialog is used as well.
            CONFIGURATION = Properties.Settings.Default["SystemConfigString"].ToString();
            this.Title = CONFIGURATION;

            // The remaining values are read after setup so any changes made in the dialog take
            // effect.
            STARTTIME = (int)Properties.Settings.Default["Starttime"];
            STOPTIME = (int)Properties.Settings.Default["Stoptime"];
            ARRANGEMENT = (string)Properties.Settings.Default["Arrangement"];
            MYIPADDRESS = (string)Properties.Settings.Default["MyIPAddress"];
            Zoomfactor = (double)Properties.Settings.Default["Zoom"];
            FormWidth = (double)Properties.Settings.Default["Width"];
            FormHeight = (double)Properties.Settings.Default["Height"];
            FormTop = (double)Properties.Settings.Default["Top"];
            FormLeft = (double)Properties.Settings.Default["Left"];
         

            string cfile = "";
            if (MYDEBUG) {
                // running in VS in Debug
                cfile = "../../SW_Handoff/Handoff.txt";
            } else {
                cfile = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "Handoff.txt");
            }

            if (File.Exists(cfile)) {


                // Format: the first line is SW_Handoff, each following line two integers separated
                // by a colon; for example "12:34" becomes entry {12, 34}.
                StreamReader SR = new StreamReader(File.OpenRead(cfile));

                SW_Handoff = SR.ReadLine().Trim();

                int counter = 0;
                while (!SR.EndOfStream) {
                    string line = SR.ReadLine().Trim();
                    string[] splitted_line = line.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                    int md5handoff1 = 0;
                    int md5handoff2 = 0;
                    // A missing part throws on the index and an unparsable one in Parse; both
                    // leave 0, so a blank line still adds an entry {0, 0}.
                    try {
                        md5handoff1 = int.Parse(splitted_line[0]);
                    } catch {
                    }
                    try {
                        md5handoff2 = int.Parse(splitted_line[1]);
                    } catch {
                    }

                    Libraryhandoffs[counter] = new int[] { md5handoff1, md5handoff2 };

                    counter++;
                }
                SR.Close();

            }

            // Returns null when the configuration cannot be loaded; the out parameter receives the
            // initial parameter values that the timer applies later.
            List<Node> theNodes = NetworkLoader.LoadNetwork(CONFIGURATION, out initialParameterValues);           
            if (theNodes == null) {
                System.Windows.MessageBox.Show("Setting & Configration not okay, please restart", "Error", MessageBoxButton.OK);
                // Clearing the stored path makes the next start without arguments fall back to the
                // setup dialog, since File.Exists fails for an empty path.
                Properties.Settings.Default["SystemConfigString"] = "";
                Properties.Settings.Default.Save();
                return;
            }
            // With initNodeControls set, the first timer tick applies initialParameterValues and
            // resolves router target IDs.
            Nodes.init(theNodes);

            initNodeControls = true;

            // Runs only when no license was verified; a licensed run leaves isGenAuthorized false.
            if (!Authorized) {
                isGenAuthorized = false;

                // Example: three groups set the flag at once; with two groups, one holding five
                // Genset nodes sets it, while four in each does not.
                if (Nodes.theNodes_grouped.Count() > 2)
                    isGenAuthorized = true;
                else
                    foreach (var A in Nodes.theNodes_grouped) {
                        List<Node> GRP_nodes = A.Value;

                        int GenCount = 0;
                        foreach (Node n in GRP_nodes.Where(x => x.typename == "Genset")) {
                            GenCount++;
                        }
                        if (GenCount > 4) {
                            isGenAuthorized = true;
                            break;
                        }
                    }
            }

            SettingsCreator.LoadSettingsMethod();


            foreach (var A in Nodes.theNodes_grouped) {


                // Groups are added with true as the second argument and their Genset nodes with
                // false.
                settingWindow.AddCheckBox(A.Key, true);

                foreach (Node N in A.Value.Where(x => x.typename == "Genset")) {
                    settingWindow.AddCheckBox(N.name, false);

                }
            }

            if (VISUALIZATION) {
                if (isGenAuthorized) {
                    Label errorLabel = new Label {
                        Content = "You are not authorized\nto view more than 4 units",
                        FontSize = 25,
                        HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                        VerticalAlignment = System.Windows.VerticalAlignment.Center
                    };

                    GEN_1.Children.Add(errorLabel);
                } else {
                    // Builds the node panels on this window in the saved arrangement.
                    Nodes.initVisu(ARRANGEMENT, this);
                }
            } else {
                // Without visualization the panels are hidden and the window shrinks to a strip, a
                // size Window_Loaded leaves in place.
                Nodes.HideAllVisu();
                this.Width = 400;
                this.Height = 70;
            }

            try {
                // Text arriving on the pipe named "Modbusserver" goes to
                // MessageReceivedFromModbusSocket. If creating the listener or sender throws, the
                // error is dropped and the window runs without the pipe link.
                pipeListener = new PipeListener("Modbusserver", new DelegateMessage(MessageReceivedFromModbusSocket));
                pipeListener.StartListening();

                pipeSender = new PipeSender();
            } catch (Exception) {
            }

            // MYIPADDRESS must split into exactly four dot-separated parts; otherwise no Modbus
            // server is started.
            string[] quad = MYIPADDRESS.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

            if (quad.Count() == 4) {
                byte[] quad_bytes = new byte[4];
                try {
                    // A part that is not numeric or lies outside 0 to 255 throws, and the catch
                    // skips starting the server.
                    quad_bytes[0] = byte.Parse(quad[0]);
                    quad_bytes[1] = byte.Parse(quad[1]);
                    quad_bytes[2] = byte.Parse(quad[2]);
                    quad_bytes[3] = byte.Parse(quad[3]);

                    // The callback handles both reads and writes, despite its name. A server that
                    // cannot start, e.g. on a port in use, is reported.
                    ModbusSlaveServer.StartServer(new Func<CallbackData, int>(_readholdingregister), quad_bytes, 502)
                        .ContinueWith(t => MessageBox.Show(t.Exception.InnerException.Message), System.Threading.Tasks.TaskContinuationOptions.OnlyOnFaulted);
                } catch {
                }
            }

            // The 40 ms interval matches RATEGROUP; the timer ticks on the UI thread, the same
            // thread the pipe handler is marshalled to.
            DispatcherTimer dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 40);
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            dispatcherTimer.Start();


            // Lets bindings on this window reach LicenseVisibility and LicenseForeground.
            this.DataContext = this;

        }

        /// <summary>
        /// Set at start-up and by SettingsWindow_ReinitVisu; the next tick reapplies initial values
        /// and target IDs, then clears it.
        /// </summary>
        bool initNodeControls = false;

        /// <summary>
        /// Each tick has three stages: visualization upkeep, a one-shot node initialization when
        /// initNodeControls is set, and, once the start delay has run out, one Nodes.execute step.
        /// </summary>
        void dispatcherTimer_Tick(object sender, EventArgs e) {
            if (VISUALIZATION) {

                if (updateSequenceNumbers) {
                    updateSequenceNumbers = false;
                }

                // The tie refresh runs only while Nodes.LS6Allowed is false.
                if (!Nodes.LS6Allowed) {
                    accumulatedTimegroupController += RATEGROUP;

                    if (accumulatedTimegroupController > 1.0) {
                        accumulatedTimegroupController = 0;
                        // Collects each group's Segmentnumber from its SdGc3000T group controller,
                        // in the order of Nodes.theNodes_grouped.
                        List<int> allSegmentnumbers = new List<int>();
                        foreach (var A in Nodes.theNodes_grouped) {
                            var GRPname_ = A.Key;
                            var cont = ((UserControlGroupcontroller)(Nodes.getNode("SdGc3000T", GRPname_).theControl));

                            allSegmentnumbers.Add(cont.Segmentnumber);
                        }

                        // FixedTie i+1 is shown when groups i and i+1 in that order share a
                        // segment number; for example segments [1, 1, 2] show FixedTie1 and hide
                        // FixedTie2. A tie control that is not found is skipped.
                        for (int i = 0; i < allSegmentnumbers.Count() - 1; i++) {
                            bool equal = allSegmentnumbers[i] == allSegmentnumbers[i + 1];
                            UserControlFixedTie userControlFixedTie = (UserControlFixedTie)LogicalTreeHelper.FindLogicalNode(this._MainWindow, "FixedTie" + (i + 1).ToString());
                            if (userControlFixedTie != null)
                                userControlFixedTie.Visibility = equal ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
                        }
                    }
                }

                if (!synchedsegmentsandvisu && windowLoaded) {

                    
                    // Needs the loaded visual tree, so it waits for windowLoaded and runs once.
                    Nodes.SynchronizeVisuColums(this._MainWindow);
                    synchedsegmentsandvisu = true;
                }
            }

            if (initialParameterValues != null && initNodeControls) {
                // For each node name only the first node with that name is handled, because of the
                // break: every parameter's associated control is initialized first, then each
                // stored pair is written through putParameter.
                foreach (KeyValuePair<string, List<string[]>> KVP in initialParameterValues) {
                    foreach (Node N in Nodes.theNodes.Where(x => x.name == KVP.Key)) {
                        foreach (KeyValuePair<string, para_xx> kvp in N.Parameters.Parameters_fromName) {
                            kvp.Value.InitAssociatedControl();
                        }

                        foreach (string[] strarr in KVP.Value) {
                            N.putParameter(strarr[0], strarr[1], false, false);
                        }
                        break;
                    }

                }

                // Sets each router target of every SdGc3000T node to the absID of the first node
                // with the target's name; if absID does not parse, targetnode_ID keeps its value.
                foreach (Node N in Nodes.theNodes.Where(x => x.typename == "SdGc3000T")) {
                    foreach (RouterDescript A in N.targets) {
                        foreach (Node B in Nodes.theNodes.Where(x => x.name == A.targetnode_name)) {
                            string targetID = B.getParameter("absID", false);
                            int targetint = 0;
                            try {
                                targetint = int.Parse(targetID);
                                A.targetnode_ID = targetint;
                                break;
                            } catch { break; }
                        }
                    }
                }

                // Cleared so the block runs once per request.
                initNodeControls = false;
            }

            // The delay counts down only after the initialization above, so initial values are in
            // place before the first execute.
            if (BLENDED_OnlineMode_wait_counter > 0) {
                BLENDED_OnlineMode_wait_counter -= RATEGROUP;

                return;
            }

            Nodes.execute();
        }

        /// <summary>
        /// Modbus callback for both reads and writes, returning the register value for reads and 0
        /// for writes. Reads below 100 are special registers; higher reads, and writes to any
        /// address other than 2, 90 and 91, go to a node found through
        /// Nodes.getNodeFromModbusaddress and a parameter at the offset from that node's start
        /// address.
        /// </summary>
        private int _readholdingregister(CallbackData data) {
            int retVal = 0;

            if (data.command == CallbackCommand.write) {
                // Register 2 takes commands: 1 requests reinitialization of node controls on the
                // next tick, 2 sets both start and stop time to 1 and saves them; other values do
                // nothing.
                if (data.address == 2) {
                    int command = data.value;

                    switch (command) {
                        case 1:
                            SettingsWindow_ReinitVisu(null, null);
                            break;
                        case 2:
                            STARTTIME = 1;
                            Properties.Settings.Default["Starttime"] = STARTTIME;
                            STOPTIME = 1;
                            Properties.Settings.Default["Stoptime"] = STOPTIME;
                            Properties.Settings.Default.Save();
                            break;
                    }
                } else if (data.address == 90) {
                    STARTTIME = data.value;
                    Properties.Settings.Default["Starttime"] = STARTTIME;
                    Properties.Settings.Default.Save();
                } else if (data.address == 91) {
                    STOPTIME = data.value;
                    Properties.Settings.Default["Stoptime"] = STOPTIME;
                    Properties.Settings.Default.Save();
                } else {
                    int startAddrNode = 0;
                    
                    Node N = Nodes.getNodeFromModbusaddress(data.address, out startAddrNode);

                    if (N != null) {
                        // Example: for a node starting at 200, a write to address 203 goes to the
                        // parameter at offset 3.
                        int offset = data.address - startAddrNode;
                        para_xx par = N.Parameters.Get_fromModbusaddress(offset);                        

                        if (par != null) {
                            // Register values are unsigned 16-bit; above 32767 they are read as
                            // two's complement, so 65535 becomes -1.
                            if (data.value > 32767)
                                par.set_fromInt(data.value-65536, false);
                            else
                                par.set_fromInt(data.value, false);
                        }

                    }
                }
            } else {

                // Reads below 100: 0 and 1 give the high and low 16 bits of SW_Handoff, 90 and 91
                // the start and stop times, 2 and 3 give 0, and 4 upward the library entries; a
                // failed parse or missing entry returns 0.
                if (data.address < 100) {

                    if (data.address == 0) {
                        try {
                            // Example: a SW_Handoff value of 65537 gives 1 at register 0 and 1 at
                            // register 1.
                            retVal = (int.Parse(SW_Handoff) >> 16) & 0xFFFF;
                        } catch {
                        }
                    }
                    if (data.address == 1) {


                        try {
                            retVal = (int.Parse(SW_Handoff) & 0xFFFF);


                        } catch {
                        }

                    } else if (data.address == 90) {
                        retVal = STARTTIME;
                    } else if (data.address == 91) {
                        retVal = STOPTIME;
                    } else if (data.address >= 4) {
                        // Three registers per library from address 4: its first int, then the high
                        // and low 16 bits of its second; for example address 11 gives
                        // LibraryNumber 7, library 2, and the high half of its second int.
                        int LibraryNumber = data.address - 4;

                        int LibraryAddr = LibraryNumber / 3;


                        if (Libraryhandoffs.ContainsKey(LibraryAddr)) {
                            switch (LibraryNumber % 3) {
                                case 0:
                                    retVal = Libraryhandoffs[LibraryAddr][0];
                                    break;

                                case 1:
                                    retVal = (Libraryhandoffs[LibraryAddr][1] >> 16) & 0xFFFF;
                                    break;

                                case 2:
                                    retVal = (Libraryhandoffs[LibraryAddr][1] & 0xFFFF);
                                    break;
                            }
                        }

                    }
                } else {
                    int startAddrNode = 0;
                    Node N = Nodes.getNodeFromModbusaddress(data.address, out startAddrNode);
                    if (N != null) {
                        int offset = data.address - startAddrNode;
                        // No node at the address leaves the result at 0.
                        retVal = N.Parameters.Get_int_fromModbusaddress(offset);
                    }
                }
            }
            return retVal;
        }
        /// <summary>
        /// Handles text commands from the pipe, first moving itself onto the UI thread with a
        /// synchronous Invoke. Each command runs through Nodes and the results go back over
        /// pipeSender joined by ';'. An exception anywhere, including from Send, ends the handler
        /// without a reply.
        /// </summary>
        private void MessageReceivedFromModbusSocket(string _messageReceived) {
            try {

                if (!this.CheckAccess()) {
                    // you're not on the UI thread, dispatch this call (must be synchronous for ref params)
                    this.Dispatcher.Invoke(new NewMessageDelegate(MessageReceivedFromModbusSocket), new object[] { _messageReceived });
                    return;
                }

                // Message can be multiple commands delimited by semi-colon.
                string[] commands = _messageReceived.Split(new char[] { ';' });

                string returnMessage = "";

                // loop thru commands
                foreach (string str in commands) {
                    // Each command is name:arg:arg; "getparameter:T:P" reads parameter P of T,
                    // "putparameter:T:P:V" writes V, and "getallparameter:T" takes exactly one
                    // argument. Too few arguments or an unknown name leave an empty result.
                    string[] Command_Arguments = str.Split(new char[] { ':' });
                    if (Command_Arguments.Count() > 0) {
                        string retVal = "";
                        switch (Command_Arguments[0].Trim()) {
                            case "getparameter":
                                {
                                    if (Command_Arguments.Count() >= 3) {
                                        string typename = Command_Arguments[1].Trim();
                                        string parameter = Command_Arguments[2].Trim();

                                        retVal = Nodes.getParameter(typename, parameter);
                                    }
                                }
                                break;
                            case "putparameter":
                                {
                                    if (Command_Arguments.Count() >= 4) {
                                        string typename = Command_Arguments[1].Trim();
                                        string parameter = Command_Arguments[2].Trim();
                                        string value = Command_Arguments[3].Trim();

                                        retVal = Nodes.putParameter(typename, parameter, value, false);

                                        // An empty return string counts as success and flags
                                        // updateSequenceNumbers.
                                        if (retVal == string.Empty) {
                                            updateSequenceNumbers = true;
                                        }

                                    }
                                }
                                break;

                            case "getallparameter":
                                {
                                    if (Command_Arguments.Count() == 2) {
                                        string typename = Command_Arguments[1].Trim();


                                        retVal = Nodes.getAllParameter(typename);
                                    }
                                }
                                break;
                        }

                        // Results join in command order with ';' between them, but a separator is
                        // added only once returnMessage holds text: results "", "5" give "5",
                        // while "5", "" give "5;".
                        if (returnMessage != "") {
                            returnMessage += ";";
                        }
                        returnMessage += retVal;
                    }
                }

                // Sending back ACK message
                pipeSender.Send(returnMessage, "localhost", 1000);

            } catch (Exception) {
            }
        }

        /// <summary>
        /// Opens the info dialog modally with the version string, SW_Handoff and the library
        /// entries read from Handoff.txt.
        /// </summary>
        private void Handoff(object sender, EventArgs e) {

            InfoForm A = new InfoForm {
                version = version,
                handoff = SW_Handoff,
                Libraries = Libraryhandoffs
            };
            A.ShowDialog();
        }

        private void Doc_Click(object sender, EventArgs e) {

            string cfile = "";

            if (MYDEBUG) {
                // running in VS in Debug
                cfile = "../../SW_Handoff/Manual.chm";
            } else {
                cfile = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "Manual.chm");
            }

            // Opens the compiled help file with no parent control.
            System.Windows.Forms.Help.ShowHelp(null, cfile);

        }

        private void openSettings(object sender, RoutedEventArgs e) {

            // License.CreateLicense takes a WinForms IWin32Window, so this WPF window's handle is
            // wrapped in a NativeWindow to act as owner.
            System.Windows.Forms.IWin32Window main = new System.Windows.Forms.NativeWindow ();
            WindowInteropHelper helper = new WindowInteropHelper(this);
            ((System.Windows.Forms.NativeWindow)main).AssignHandle(helper.Handle);

            // The result replaces Authorized for later checks.
            Authorized = License.CreateLicense(main);
        }

        private void FileMenu_LoadPSXMLOnline(object sender, RoutedEventArgs e) {
            // Shows the settings window created with this one, holding the checkboxes added in the
            // constructor.
            settingWindow.Show();         
        }

        private void FileMenu_ExportInitMatrix_Click(object sender, EventArgs e) {
            Microsoft.Win32.SaveFileDialog SFD = new Microsoft.Win32.SaveFileDialog();
            SFD.Filter = "(*.csv)|*.csv";
            SFD.FilterIndex = 1;
            SFD.RestoreDirectory = true;

            // Each line from Nodes.ModbusTextualInfo is written unchanged to the chosen file.
            if (SFD.ShowDialog() == true) {

                StreamWriter SW = new StreamWriter(SFD.FileName);

                foreach (string str in Nodes.ModbusTextualInfo()) {
                    SW.WriteLine(str);
                }

                SW.Close();

            }
        }


        private void VisualizationMenu_OpenGenSetOverview(object sender, RoutedEventArgs e) {
            // Only one overview at a time: if one is open, nothing happens.
            if (!_IsFormAlreadyOpen(typeof(GensetOverviewForm))) {
                gensetOverviewForm = new GensetOverviewForm(Nodes.theNodes_grouped);
                gensetOverviewForm.Show();
            }
           

        }
        private void VisualizationMenu_OpenTransferWindow(object sender, RoutedEventArgs e) {
            // An open window is reused from the transferWindow field and shown again; otherwise a
            // new one is built first.
            if (!_IsFormAlreadyOpen(typeof(TransferWindow))) 
                this.transferWindow = new TransferWindow(Nodes.theNodes_grouped);
            
            this.transferWindow.Show();
        }

        private void OnlineMonitoringMenu_EquipmentWindow_Click(object sender, RoutedEventArgs e) {
            // A new window is created on every click, with no check for one already open.
            JSONMakerForm jsonMakerForm = new JSONMakerForm(Nodes.theNodes_grouped);
            jsonMakerForm.Show();
        }

        private void SettingsWindow_ReinitVisu(object sender, EventArgs e) {
            // Also reached from Modbus register 2 with command 1; the work itself happens on the
            // next timer tick.
            initNodeControls = true;
        }

        private void reSetup(object sender, RoutedEventArgs e) {
            // The result is ignored; performSetup itself saves any changed values.
            performSetup(true);
        }

        protected override void OnClosed(EventArgs e) {
            base.OnClosed(e);
            // Ends the whole application so other open windows, such as the settings window, do
            // not keep it running.
            Application.Current.Shutdown();
        }

        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e) {
            // Ctrl plus mouse wheel zooms in steps of 0.1, and uiScaleSlider_ValueChanged then
            // saves the value.
            if (Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) || Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl)) {
                uiScaleSlider.Value += e.Delta > 0 ? 0.1 : -0.1;
            }
        }

        private void uiScaleSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            // The comparison keeps the initial assignment in Window_Loaded from saving the value
            // just read.
            if (uiScaleSlider.Value != Zoomfactor) {
                // Save the new zoom factor to your configuration
                Zoomfactor = uiScaleSlider.Value;
                Properties.Settings.Default["Zoom"] = Zoomfactor;
                Properties.Settings.Default.Save();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // Set the initial value of the slider based on the saved configuration
            uiScaleSlider.Value = Zoomfactor;

            // Without visualization the window keeps the small strip set in the constructor.
            if (VISUALIZATION) {
                Width = FormWidth;
                Height = FormHeight;
            }

            // Negative saved positions are clamped to 0.
            if(FormTop >= 0 )
                Top = FormTop;
            else
                Top = 0;

            if (FormLeft >= 0)
                Left = FormLeft;
            else
                Left = 0;

            // Set the flag to true after the window has been loaded
            windowLoaded = true;
        }

        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e) {
            // Changes before Window_Loaded finishes are not saved, so start-up sizes do not
            // overwrite the stored ones.
            if (windowLoaded) {
                bool doSave = false;
                if (this.Width != FormWidth) {
                    FormWidth = this.Width;
                    Properties.Settings.Default["Width"] = FormWidth;
                    doSave = true;
                }
                if (this.Height != FormHeight) {
                    FormHeight = this.Height;
                    Properties.Settings.Default["Height"] = FormHeight;
                    doSave = true;
                }

                if (doSave)
                    Properties.Settings.Default.Save();
            }
        }
        private void MainWindow_LocationChanged(object sender, EventArgs e) {
            if (windowLoaded) {
                bool doSave = false;
                if (Top != FormTop) {
                    FormTop = Top;
                    Properties.Settings.Default["Top"] = FormTop;
                    doSave = true;
                }
                if (Left != FormLeft) {
                    FormLeft = Left;
                    Properties.Settings.Default["Left"] = FormLeft;
                    doSave = true;
                }

                if (doSave)
                    Properties.Settings.Default.Save();
            }
        }


        /// <summary>
        /// Compares exact runtime types, so a subclass of FormType does not count.
        /// </summary>
        public static bool _IsFormAlreadyOpen(Type FormType) {
            foreach (Window OpenForm in Application.Current.Windows) {
                if (OpenForm.GetType() == FormType)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Lists only the IPv4 addresses of this host; they are offered as choices in the setup
        /// dialog.
        /// </summary>
        public static List<string> GetLocalIPAddress() {
            IPHostEntry host = Dns.GetHostEntry(Dns.GetHostName());
            List<string> addresses = new List<string>();
            foreach (IPAddress ip in host.AddressList) {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                    addresses.Add(ip.ToString());
            }
            return addresses;
        }

        /// <summary>
        /// Visible while Authorized is false, collapsed otherwise.
        /// </summary>
        public Visibility LicenseVisibility
        {
            get
            {
               
                if (Authorized)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;

                
            }
        }

        public string LicenseForeground
        {
            get
            {
                return "Red";
            }
        }

        /// <summary>
        /// Shows the setup dialog prefilled from settings plus this host's IPv4 addresses. On OK
        /// each value that differs is saved and copied into its field, while unchanged ones are
        /// left alone. Returns whether the dialog was confirmed, true even when a restart follows.
        /// </summary>
        private bool performSetup(bool gotoUrl) {
            string systemConfigString = Properties.Settings.Default["SystemConfigString"].ToString();
            bool visualization = Properties.Settings.Default["Visualization"].ToString() != "";
            int starttime = (int)Properties.Settings.Default["Starttime"];
            int stoptime = (int)Properties.Settings.Default["Stoptime"];
            string arrangement = (string)Properties.Settings.Default["Arrangement"];
            string myIPAddress = (string)Properties.Settings.Default["MyIPAddress"];

            SetupForm setupWindow = new SetupForm(systemConfigString, visualization, starttime, stoptime, arrangement, myIPAddress, gotoUrl, GetLocalIPAddress());
            var result = setupWindow.ShowDialog();
            if (result == true) {
                // Update settings with the values from the SetupForm
                if (setupWindow.selectedJSON != systemConfigString) {
                    Properties.Settings.Default["SystemConfigString"] = setupWindow.selectedJSON;
                    Properties.Settings.Default.Save();
                    CONFIGURATION = setupWindow.selectedJSON;
                }

                if (setupWindow.Visualization != visualization) {
                    Properties.Settings.Default["Visualization"] = (setupWindow.Visualization ? "True" : "");
                    Properties.Settings.Default.Save();
                    VISUALIZATION = setupWindow.Visualization;
                }

                if (setupWindow.Starttime != starttime) {
                    Properties.Settings.Default["Starttime"] = setupWindow.Starttime;
                    Properties.Settings.Default.Save();
                    STARTTIME = setupWindow.Starttime;
                }

                if (setupWindow.Stoptime != stoptime) {
                    Properties.Settings.Default["Stoptime"] = setupWindow.Stoptime;
                    Properties.Settings.Default.Save();
                    STOPTIME = setupWindow.Stoptime;
                }

                if (setupWindow.Arrangement != arrangement) {
                    Properties.Settings.Default["Arrangement"] = setupWindow.Arrangement;
                    Properties.Settings.Default.Save();
                    ARRANGEMENT = setupWindow.Arrangement;
                }

                if (setupWindow.MyIPAddress != myIPAddress) {
                    Properties.Settings.Default["MyIPAddress"] = setupWindow.MyIPAddress;
                    Properties.Settings.Default.Save();
                    MYIPADDRESS = setupWindow.MyIPAddress;
                }

                if (setupWindow.want_RESET) {
                    // Waits 200 ms, starts a new process of this executable, then closes this
                    // window, which shuts the application down through OnClosed.
                    System.Threading.Thread.Sleep(200);
                    System.Diagnostics.Process.Start(Environment.ProcessPath);
                    Close();
                }

                return true; // Setup successful
            }

            return false; // Setup not successful
        }

    }
}
