/*
 * Lets the user choose which nodes get settings files and then writes those files on a background
 * worker. Callers fill the hidden window through AddCheckBox. Each group-controller box starts a
 * new color group for the plain boxes added after it. The start button copies the checked box
 * names and the three path boxes into static fields, which the worker reads. The worker extracts
 * the group-controller package and writes its nodes' .wset files first, then does the same for the
 * genset package, reporting progress to the bar and the status text. Closing only hides the window
 * and sets an abort flag that the worker checks between nodes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.ComponentModel;
using Microsoft.Win32;
using System.Windows.Media;

namespace EmulationBase
{
    /// <summary>
    /// Interaktionslogik für SettingsForm.xaml
    /// </summary>
    public partial class SettingsForm : Window
    {
        #region Helper

        /// <summary>
        /// Static, so the busy check in startbutton sees the worker from any earlier start; a new
        /// worker replaces it only after the old one has ended.
        /// </summary>
        static BackgroundWorker bg = null;

        // just to keep check/uncheck logic clean, content of checkbox is stored separately
        static List<string> genset=null;
        static List<string> groupcontroller = null;

        /// <summary>
        /// Copies of the text boxes taken at start, because the worker thread reads these fields
        /// instead of the controls.
        /// </summary>
        static string _gensetPackage = "";
        static string _groupcontrollerPackage = "";
        /// <summary>
        /// Both packages are extracted into this same folder, one after the other.
        /// </summary>
        static string _tmpdir = "";
        static string _targetdirectory = "";
        /// <summary>
        /// Set by the worker before its 0% report, so bw_ProgressChanged can put the package kind
        /// in front of the percentage.
        /// </summary>
        static string _progressmessage = "";

        /// <summary>
        /// Set by closing and cleared at each start. The worker checks it before each name and
        /// between the two packages, so a save already running still finishes before the worker
        /// stops.
        /// </summary>
        static bool _abortrequested = false;

        #endregion

        #region Konstruktoren und Laden des Fensters

        /// <summary>
        /// Boxes kept in the order they were added; startbutton reads their checked state and
        /// content.
        /// </summary>
        List<CheckBox> containercontroller = null;
        List<CheckBox> containergroupcontroller = null;

         /// <summary>
         /// Eleven brushes cycled by group index: group 0 gets Maroon, group 10 gets Black, and
         /// group 11 gets Maroon again.
         /// </summary>
         static List<Brush> colors = new List<Brush>() {
            new SolidColorBrush(System.Windows.Media.Colors.Maroon),
            new SolidColorBrush(System.Windows.Media.Colors.DarkOrange),
            new SolidColorBrush(System.Windows.Media.Colors.Green),
            new SolidColorBrush(System.Windows.Media.Colors.Blue),
            new SolidColorBrush(System.Windows.Media.Colors.Magenta),
            new SolidColorBrush(System.Windows.Media.Colors.SeaGreen),
            new SolidColorBrush(System.Windows.Media.Colors.LightGreen),
            new SolidColorBrush(System.Windows.Media.Colors.Red),
            new SolidColorBrush(System.Windows.Media.Colors.DarkCyan),
            new SolidColorBrush(System.Windows.Media.Colors.Indigo),
            new SolidColorBrush(System.Windows.Media.Colors.Black)
        };

        public SettingsForm()
        {
            // Resets the counter, so the first group-controller box brings it to 0 and the plain
            // boxes after that box use the first color.
            groupcontrollerCounter = -1;
            InitializeComponent();

            containercontroller = new List<CheckBox>();
            containergroupcontroller = new List<CheckBox>();

            // Starts hidden; closing and the end of a run also hide the window rather than close
            // it.
            this.Visibility = Visibility.Hidden;
        }

   

        /// <summary>
        /// Adds one box, checked by default. Order matters: a plain box takes the color of the most
        /// recent group-controller box, so each group's boxes must be added right after that box.
        /// </summary>
        public void AddCheckBox(string name, bool isGroupcontroller)
        {
            CheckBox cb = new CheckBox();
            cb.IsChecked = true;
            cb.Content = name;

           if (isGroupcontroller)
           {
               cb.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
               cb.FontWeight = FontWeights.Bold;
               groupcontrollerCounter++;

               containergroupcontroller.Add(cb);
           }
           else
           {
               cb.Foreground = getColor(groupcontrollerCounter);
               containercontroller.Add(cb);
           }

           // Fills columns of 16 rows from top to bottom; the 18th box (gridcounter 17) lands in
           // row 1 of column 1.
           Grid.SetRow(cb, gridcounter % 16);
           Grid.SetColumn(cb, gridcounter / 16); 
           MainGrid.Children.Add(cb);

           gridcounter++;
        }

        

        #endregion

        #region Klick-Ereignisse auf dem UI

        private void startbutton(object sender, RoutedEventArgs e)
        {
            // One worker at a time: the workers share the static fields and the temp folder.
            if (bg != null && bg.IsBusy)
                return;

            // New lists on each run, so the worker sees only what was checked at this click.
            genset = new List<string>();

            foreach (var cb in containercontroller.Where(cb => cb.HasContent && (bool)cb.IsChecked))
            {
              genset.Add(cb.Content.ToString());
            }

            groupcontroller = new List<string>();

            foreach (var cb in containergroupcontroller.Where(cb => cb.HasContent && (bool)cb.IsChecked))
            {
                groupcontroller.Add(cb.Content.ToString());
            }

            _gensetPackage = textBoxPackageGenset.Text;
            _groupcontrollerPackage = textBoxPackageGroupcontroller.Text;
            // A fixed folder under the user's temp path, reused by every run and by both packages.
            _tmpdir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "BTESTTMP");
            _targetdirectory = textBoxTargetdirectory.Text;
            // Cleared here so an abort left over from an earlier close does not stop this run at
            // once.
            _abortrequested = false;

            bg = new BackgroundWorker();
            bg.WorkerReportsProgress = true;
            bg.DoWork += bw_DoWork;
            bg.ProgressChanged += bw_ProgressChanged;
            bg.RunWorkerCompleted += bw_RunWorkerCompleted;
            // Returns at once; DoWork runs on a pool thread, while the progress and completion
            // events come back on the UI thread.
            bg.RunWorkerAsync();

        }

        /// <summary>
        /// Only hides the window. A running worker goes on until it next checks the flag, and its
        /// completion handler then hides the window again.
        /// </summary>
        private void closing(object sender, RoutedEventArgs e)
        {
            _abortrequested = true;
            Hide();
        }



     

        private void BrowseGensetBFR(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog(); 
            openFileDialog.Title = "Please select a GENSET BFR package";
            openFileDialog.Filter = "(*.BFR)|*.BFR"; //Filter displays only BFR-Files


            if (openFileDialog.ShowDialog() == true)
            {
                textBoxPackageGenset.Text = openFileDialog.FileName; //set Filename of selected file
            }
        }

        private void BrowseEmBFI(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog(); //create a new OpenFileDialog
            openFileDialog.Title = "Please select a GROUPCONTROLLER BFR packet";
            openFileDialog.Filter = "(*.BFR)|*.BFR"; //Filter displays only BFR-Files


            if (openFileDialog.ShowDialog() == true)
            {
                textBoxPackageGroupcontroller.Text = openFileDialog.FileName; //set Filename of selected file
            }
        }

        private void BrowseTargetDirectory(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
            dlg.Description = "Bitte wählen Sie den Zielordner aus!";

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                textBoxTargetdirectory.Text=dlg.SelectedPath;
            }
        }

        private void checkall(object sender, RoutedEventArgs e)
        {
             foreach (CheckBox cb in containercontroller)
             {
                 cb.IsChecked = true;
             }
             foreach (CheckBox cb in containergroupcontroller)
             {
                 cb.IsChecked = true;
             }
        }

        private void uncheckall(object sender, RoutedEventArgs e)
        {
            foreach (CheckBox cb in containercontroller)
            {
                cb.IsChecked = false;
            }
            foreach (CheckBox cb in containergroupcontroller)
            {
                cb.IsChecked = false;
            }
        }

        #endregion

        #region generate   

        /// <summary>
        /// Number of boxes placed so far; it sets the next box's row and column.
        /// </summary>
        int gridcounter = 0;

        /// <summary>
        /// Index of the current color group, which stays -1 until the first group-controller box is
        /// added.
        /// </summary>
        int groupcontrollerCounter = -1;

        /// <summary>
        /// Wraps the group index around the palette with %.
        /// </summary>
        private Brush getColor(int i)  {
            return colors[i%colors.Count];

        }

        /// <summary>
        /// Writes one .wset file per name into the target folder, named prefix_node.wset, for
        /// example GROUPCONTROLLER_X.wset for node X. The 0% report first sets the status prefix.
        /// After each name it reports counter*100/count, so three names give 33, 66 and 100.
        /// </summary>
        private void buildSettings(List<string> names, string prefix,BackgroundWorker wo)
        {
            _progressmessage = prefix;
            wo.ReportProgress(0);

            int counter =0;
            foreach (string str in names) 
            {
            if (_abortrequested)
                {
                    return;
                }
                // The break means only the first node with a matching name is saved. A name with
                // no matching node writes nothing but still counts toward progress.
                foreach (Node n in Nodes.theNodes.Where(x => x.name == str))
                {
                    string message = SettingsCreator.saveNodeAsWSET(n,System.IO.Path.Combine(_targetdirectory,prefix +"_"+ n.name+".wset"));
                    // A file that cannot be written ends the worker with that error.
                    if (message != "")
                        throw new IOException(message);
                    break;
                }
                counter++;
                wo.ReportProgress((counter*100) / names.Count());
            }
        }


        /// <summary>
        /// Extracts the package and prepares SettingsCreator for it. It returns true only when
        /// every step succeeded and shows a message box for the first step that failed.
        /// </summary>
        private bool checkAndInit(string mypath,string tmpdirname, string errorcaption)
        {
            bool returnValue = false;

            if (mypath == "")
            {
                MessageBox.Show("Please selcect  a "+errorcaption+" package file!");
            }
            else
            {
                // Extracts into the shared temp folder; a non-empty message means the extraction
                // failed.
                string message = Packaging.PackageLoader.ExtractPackage(mypath, tmpdirname, true);
                

                if (message != "")
                {
                    MessageBox.Show("Selected package " + errorcaption + " (" + mypath + ") could not be extracted!");
                }
                else
                {
                    string boardNumber = Packaging.PackageLoader.GetBoardNumber();

                    // A board number of "NO" is taken to mean the extracted content is not a BFR
                    // package.
                    if (boardNumber == "NO")
                    {
                        MessageBox.Show("Selected package " + errorcaption + " in no BFR package!");
                        return false;
                    }
                    
                     // Builds the SID text from the file name. For ABC_1.2artifacts.BFR, the
                     // extension is dropped, the last 9 characters (the length of "artifacts") are
                     // removed to leave ABC_1.2, and the first underscore becomes a space, giving
                     // ABC 1.2.
                     string packageName = Path.GetFileNameWithoutExtension(mypath);
                     packageName = packageName.Substring(0,packageName.Length - "artifacts".Length);  
                     int underscore = packageName.IndexOf('_');
                     StringBuilder sb = new StringBuilder(packageName);
                     sb[underscore] = ' ';
                     string sidSpecification =sb.ToString();

                     // Each step needs the one before it, so the first error stops and is shown.
                     message = SettingsCreator.init_Database(Path.Combine(Packaging.PackageLoader.GetConfigFilePath(), "temp.db"));
                     if (message == "")
                         message = SettingsCreator.init_Coderfile(Path.Combine(Packaging.PackageLoader.GetConfigFilePath(), "temp.codef"));
                     if (message == "")
                         message =SettingsCreator.init_Settings(sidSpecification, Packaging.PackageLoader.GetConfigFilePath(), new string[0]);
                     if (message != "")
                         MessageBox.Show(message);
                     returnValue = (message == "");
                }
            }
    
            return returnValue;
        }

        /// <summary>
        /// Group controllers go first, then gensets. Each part runs only if something of its kind
        /// is checked and its package initialised, so a failed group-controller package still lets
        /// the genset part run.
        /// </summary>
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {

            if ((groupcontroller.Count>0) && checkAndInit(_groupcontrollerPackage, _tmpdir, "GROUPCONTROLLER"))
            {
                buildSettings(groupcontroller, "GROUPCONTROLLER", (sender as BackgroundWorker));
            }
            
            // An abort during the group-controller part skips the genset part.
            if (_abortrequested)
            {
                return;
            }
            
            if ((genset.Count > 0) && checkAndInit(_gensetPackage, _tmpdir, "GENSET"))
            {
                buildSettings(genset, "GENSET", (sender as BackgroundWorker));
            }
         }

        /// <summary>
        /// Runs on the UI thread and shows text such as GENSET:33%.
        /// </summary>
        private void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            pbStatus.Value = e.ProgressPercentage;
            txtStatus.Text = _progressmessage + ":" + e.ProgressPercentage.ToString() + "%";
        }

        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread after the worker ends, whether it finished, aborted, or
            // stopped early on a bad package or an error, which is shown first.
            if (e.Error != null)
                MessageBox.Show(e.Error.Message);
            Hide();
        }

        #endregion

        /// <summary>
        /// The window handle exists only from this point on, so the message hook is attached here.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            var source = PresentationSource.FromVisual(this) as HwndSource;
            if (source != null)
            {
                source.AddHook(WndProc);
            }
        }

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool EnableMenuItem(IntPtr menu, uint item, uint enable);
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool revert);

        const int WM_SHOWWINDOW = 0x0018;
        const int MF_GRAYED = 0x00000001;
        const int SC_CLOSE = 0xF060;

        /// <summary>
        /// Each time the window is shown, greys the Close entry in its system menu. Message 0x0010
        /// is marked handled, so its default processing is skipped. Always returns zero.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            IntPtr ptrInt = IntPtr.Zero;
            switch (msg)
            {
                case WM_SHOWWINDOW:
                    // Passing false returns the window's current system menu for changing, instead
                    // of resetting it.
                    IntPtr ptrMenu = GetSystemMenu(hwnd, false);
                    if (ptrMenu != ptrInt)
                    {
                        EnableMenuItem(ptrMenu, SC_CLOSE, MF_GRAYED);
                    }
                    break;
                case 0x0010:
                    handled = true;
                    break;
            }
            return ptrInt;
        }
    }


}
