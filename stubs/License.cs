// Stand-in for the licence check. The licence server cannot be had, so this always refuses: no
// licence is verified and none can be created. Without a licence MainWindow keeps its limit of
// two groups with at most four gensets each.

namespace EmulationBase
{
    public static class License
    {
        public static bool VerifyLicense()
        {
            return false;
        }

        public static bool CreateLicense(System.Windows.Forms.IWin32Window owner)
        {
            System.Windows.Forms.MessageBox.Show(owner, "No licence could be created.", "License");
            return false;
        }
    }
}
