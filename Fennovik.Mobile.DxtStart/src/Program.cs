using System;
using Fennovik.Mobile.DiverMobile;
using Fennovik.Mobile.DiverMobile.Forms.SimpleMode;

namespace Fennovik.Mobile.DxtStart
{
    /// <summary>
    /// Starts the DXT start program through the main program's own start (its single-copy check,
    /// splash, initialisation, gateway connection and scan), showing this program's step 1a after
    /// the scan.
    /// </summary>
    internal static class Program
    {
        [MTAThread]
        static void Main()
        {
            if (DiverMobile.Program.IsInstanceRunning())
            {
                return;
            }
            FrmStep1.NextStep = (mobileService, battery) => new Forms.SimpleMode.FrmStep1a(mobileService, battery);
            MobileApplication.StartApplication(ApplicationMode.SimpleMode);
        }
    }
}
