/*
 * Sets a control property chosen by name at run time through reflection, and routes the call
 * through Invoke when the caller is not on the control's thread.
 */
using System.Windows.Forms;
using System.Reflection;

namespace Fennovik.Mobile.DiverMobile
{
    public static class ControlExtension
    {
        delegate void SetControlPropertyThreadSafeDelegate(System.Windows.Forms.Control control, string propertyName, object propertyValue);
        public static void SetControlPropertyThreadSafe(this System.Windows.Forms.Control control, string propertyName, object propertyValue)
        {
            // A disposed control is left unchanged.
            if (control.IsDisposed)
                return;
            if (control.InvokeRequired)
            {
                // Calls this same method again on the control's thread, where InvokeRequired is
                // false, so the reflection branch runs there; Invoke blocks until it finishes.
                control.Invoke(new SetControlPropertyThreadSafeDelegate(SetControlPropertyThreadSafe), new object[] { control, propertyName, propertyValue });
            }
            else
            {
                PropertyInfo property = control.GetType().GetProperty(propertyName);
                property.SetValue(control, propertyValue, null);
            }
        }
        delegate void SetCallMethodThreadSafeDelegate(System.Windows.Forms.Control control, string methodName);
    }
}
