using System.Windows.Forms;

using Fennovik.Mobile.Communication;
using Fennovik.Mobile.General;
using Fennovik.Mobile.DiverMobile.Control;
using Fennovik.Mobile.Data;

namespace Fennovik.Mobile.DiverMobile.Forms.SimpleMode {
    public sealed partial class FrmStep1a : Form {
    } // end of class
} // end of namespace
