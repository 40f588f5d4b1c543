using System.Drawing;
using Fennovik.Mobile.DiverMobile.Language;

namespace Fennovik.Mobile.DiverMobile
{
    /// <summary>
    /// Looks up the program's texts and images by name in Language.Resources.
    /// </summary>
    public static class MobileResourceManager
    {
        /// <summary>
        /// The text of the given name in the current culture, or null when there is none.
        /// </summary>
        public static string GetStringFromResource(string name)
        {
            return Resources.ResourceManager.GetString(name, Resources.Culture);
        }

        /// <summary>
        /// The image of the given name, or null when there is none.
        /// </summary>
        public static Image GetImageFromResource(string name)
        {
            return (Image)Resources.ResourceManager.GetObject(name, Resources.Culture);
        }
    }
}
