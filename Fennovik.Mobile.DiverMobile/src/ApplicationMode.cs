/*
 * Two mode values, SimpleMode being 0; start-up passes SimpleMode.
 */
namespace Fennovik.Mobile.DiverMobile
{
    public enum ApplicationMode
    {
        SimpleMode,
        ExtendedMode
    }
}
