using Fennovik.Mobile.Communication;
using Fennovik.Mobile.DiverMobile.Forms.SimpleMode;

namespace Fennovik.Mobile.DiverMobile.Control
{
    /// <summary>
    /// Step 2's list of locations and their loggers; the reading thread changes its rows.
    /// </summary>
    public class CollectingListview : StatusListview
    {
        private delegate void ListDelegate();

        public void ClearList()
        {
            if (InvokeRequired)
            {
                Invoke(new ListDelegate(ClearList));
                return;
            }
            Items.Clear();
        }

        public void AddListViewItem(ListviewImageIndex imageIndex, string text)
        {
            AddListItem(imageIndex, text);
        }

        public void RefreshList()
        {
            if (InvokeRequired)
            {
                Invoke(new ListDelegate(RefreshList));
                return;
            }
            Refresh();
        }

        /// <summary>
        /// The icon for a logger's battery, signal and correlation levels, as in step 1a.
        /// </summary>
        public int GetImageIndex(Logger logger)
        {
            return FrmStep1a.GetImageIndex(logger);
        }
    }
}
