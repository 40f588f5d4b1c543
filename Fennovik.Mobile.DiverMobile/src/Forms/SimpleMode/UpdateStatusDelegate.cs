/*
 * Callback signatures for a status message and for max, step and text.
 */
namespace Fennovik.Mobile.DiverMobile.Forms.SimpleMode
{
    public delegate void UpdateStatusDelegate(string message);
    public delegate void UpdateStatusDelegateInit(int max, int step, string text);
}
