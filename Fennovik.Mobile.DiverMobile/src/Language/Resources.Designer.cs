namespace Fennovik.Mobile.DiverMobile.Language {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Fennovik.Mobile.DiverMobile.Language.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ERR_COMPORT_FAIL {
            get {
                return ResourceManager.GetString("ERR_COMPORT_FAIL", resourceCulture);
            }
        }
        
        internal static string ERR_CONNECTION_FAIL {
            get {
                return ResourceManager.GetString("ERR_CONNECTION_FAIL", resourceCulture);
            }
        }
        
        internal static string ERR_INIT_APPLICATION {
            get {
                return ResourceManager.GetString("ERR_INIT_APPLICATION", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap G1B1C1 {
            get {
                object obj = ResourceManager.GetObject("G1B1C1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G1B1C2 {
            get {
                object obj = ResourceManager.GetObject("G1B1C2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G1B1C3 {
            get {
                object obj = ResourceManager.GetObject("G1B1C3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G1B2C1 {
            get {
                object obj = ResourceManager.GetObject("G1B2C1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G1B2C2 {
            get {
                object obj = ResourceManager.GetObject("G1B2C2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G1B2C3 {
            get {
                object obj = ResourceManager.GetObject("G1B2C3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G1B3C1 {
            get {
                object obj = ResourceManager.GetObject("G1B3C1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G1B3C2 {
            get {
                object obj = ResourceManager.GetObject("G1B3C2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G1B3C3 {
            get {
                object obj = ResourceManager.GetObject("G1B3C3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G2B1C1 {
            get {
                object obj = ResourceManager.GetObject("G2B1C1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G2B1C2 {
            get {
                object obj = ResourceManager.GetObject("G2B1C2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G2B1C3 {
            get {
                object obj = ResourceManager.GetObject("G2B1C3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G2B2C1 {
            get {
                object obj = ResourceManager.GetObject("G2B2C1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G2B2C2 {
            get {
                object obj = ResourceManager.GetObject("G2B2C2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G2B2C3 {
            get {
                object obj = ResourceManager.GetObject("G2B2C3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G2B3C1 {
            get {
                object obj = ResourceManager.GetObject("G2B3C1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G2B3C2 {
            get {
                object obj = ResourceManager.GetObject("G2B3C2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G2B3C3 {
            get {
                object obj = ResourceManager.GetObject("G2B3C3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G3B1C1 {
            get {
                object obj = ResourceManager.GetObject("G3B1C1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G3B1C2 {
            get {
                object obj = ResourceManager.GetObject("G3B1C2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G3B1C3 {
            get {
                object obj = ResourceManager.GetObject("G3B1C3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G3B2C1 {
            get {
                object obj = ResourceManager.GetObject("G3B2C1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G3B2C2 {
            get {
                object obj = ResourceManager.GetObject("G3B2C2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G3B2C3 {
            get {
                object obj = ResourceManager.GetObject("G3B2C3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G3B3C1 {
            get {
                object obj = ResourceManager.GetObject("G3B3C1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G3B3C2 {
            get {
                object obj = ResourceManager.GetObject("G3B3C2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G3B3C3 {
            get {
                object obj = ResourceManager.GetObject("G3B3C3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G4B1C1 {
            get {
                object obj = ResourceManager.GetObject("G4B1C1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G4B1C2 {
            get {
                object obj = ResourceManager.GetObject("G4B1C2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G4B1C3 {
            get {
                object obj = ResourceManager.GetObject("G4B1C3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G4B2C1 {
            get {
                object obj = ResourceManager.GetObject("G4B2C1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G4B2C2 {
            get {
                object obj = ResourceManager.GetObject("G4B2C2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G4B2C3 {
            get {
                object obj = ResourceManager.GetObject("G4B2C3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G4B3C1 {
            get {
                object obj = ResourceManager.GetObject("G4B3C1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G4B3C2 {
            get {
                object obj = ResourceManager.GetObject("G4B3C2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap G4B3C3 {
            get {
                object obj = ResourceManager.GetObject("G4B3C3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap GW_BATT_020 {
            get {
                object obj = ResourceManager.GetObject("GW_BATT_020", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap GW_BATT_040 {
            get {
                object obj = ResourceManager.GetObject("GW_BATT_040", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap GW_BATT_060 {
            get {
                object obj = ResourceManager.GetObject("GW_BATT_060", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap GW_BATT_080 {
            get {
                object obj = ResourceManager.GetObject("GW_BATT_080", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap GW_BATT_100 {
            get {
                object obj = ResourceManager.GetObject("GW_BATT_100", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap IMG_ANIMATION {
            get {
                object obj = ResourceManager.GetObject("IMG_ANIMATION", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap IMG_CHECK {
            get {
                object obj = ResourceManager.GetObject("IMG_CHECK", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap IMG_ERROR {
            get {
                object obj = ResourceManager.GetObject("IMG_ERROR", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap IMG_INFO {
            get {
                object obj = ResourceManager.GetObject("IMG_INFO", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap IMG_WARNING {
            get {
                object obj = ResourceManager.GetObject("IMG_WARNING", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Mob_Blanc {
            get {
                object obj = ResourceManager.GetObject("Mob_Blanc", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Mob_Error {
            get {
                object obj = ResourceManager.GetObject("Mob_Error", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Mob_OK {
            get {
                object obj = ResourceManager.GetObject("Mob_OK", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Mob_Process {
            get {
                object obj = ResourceManager.GetObject("Mob_Process", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MOBILE_BLANK {
            get {
                object obj = ResourceManager.GetObject("MOBILE_BLANK", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MOBILE_ERROR {
            get {
                object obj = ResourceManager.GetObject("MOBILE_ERROR", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MOBILE_OK {
            get {
                object obj = ResourceManager.GetObject("MOBILE_OK", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MOBILE_PROCESS {
            get {
                object obj = ResourceManager.GetObject("MOBILE_PROCESS", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MOBILE_SKIPPED {
            get {
                object obj = ResourceManager.GetObject("MOBILE_SKIPPED", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string MSG_APPLICATION_TITLE {
            get {
                return ResourceManager.GetString("MSG_APPLICATION_TITLE", resourceCulture);
            }
        }
        
        internal static string MSG_DIVERS_PROCESSED {
            get {
                return ResourceManager.GetString("MSG_DIVERS_PROCESSED", resourceCulture);
            }
        }
        
        internal static string MSG_ERROR_RECEIVED {
            get {
                return ResourceManager.GetString("MSG_ERROR_RECEIVED", resourceCulture);
            }
        }
        
        internal static string MSG_INFO_RECEIVED {
            get {
                return ResourceManager.GetString("MSG_INFO_RECEIVED", resourceCulture);
            }
        }
        
        internal static string MSG_LOGGER_DETECTED {
            get {
                return ResourceManager.GetString("MSG_LOGGER_DETECTED", resourceCulture);
            }
        }
        
        internal static string MSG_LOGGERS_DETECTED {
            get {
                return ResourceManager.GetString("MSG_LOGGERS_DETECTED", resourceCulture);
            }
        }
        
        internal static string MSG_NO_DIVERS_DETECTED {
            get {
                return ResourceManager.GetString("MSG_NO_DIVERS_DETECTED", resourceCulture);
            }
        }
        
        internal static string MSG_PROCESSING_DIVERS {
            get {
                return ResourceManager.GetString("MSG_PROCESSING_DIVERS", resourceCulture);
            }
        }
        
        internal static string MSG_QUIT {
            get {
                return ResourceManager.GetString("MSG_QUIT", resourceCulture);
            }
        }
        
        internal static string MSG_QUIT_APPLICATION {
            get {
                return ResourceManager.GetString("MSG_QUIT_APPLICATION", resourceCulture);
            }
        }
        
        internal static string MSG_WAKEUP_SESSION_FINISHED {
            get {
                return ResourceManager.GetString("MSG_WAKEUP_SESSION_FINISHED", resourceCulture);
            }
        }
    }
}
