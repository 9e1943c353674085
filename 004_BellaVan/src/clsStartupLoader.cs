/*
 * The shown flag makes Show and Close safe to repeat: a second Show does not open another splash,
 * a Close without a prior Show does nothing, and Show works again after Close.
 */
using System.Windows.Forms;

namespace BellaVan
{
    //------------------------------------------------------------------
    // نمایش و بستن صفحه بارگذاری آغاز برنامه
    //------------------------------------------------------------------
    public static class clsStartupLoader
    {
        private static bool shown;

        public static void Show()
        {
            if (shown)
                return;

            shown = true;
            clsPublic.DisplaySplashScreen_Start();
        }

        public static void Close()
        {
            if (!shown)
                return;

            shown = false;
            clsPublic.CloseSplash(Program.frs, Program.TmainSplash);
        }
    }
}
