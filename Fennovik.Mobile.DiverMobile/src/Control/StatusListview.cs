using System;
using System.Drawing;
using System.Windows.Forms;

namespace Fennovik.Mobile.DiverMobile.Control
{
    /// <summary>
    /// A one-column list whose rows carry an icon from the image list in ListviewImageIndex order.
    /// Rows may be added and changed from any thread.
    /// </summary>
    public class StatusListview : ListView
    {
        private delegate void ListItemDelegate(int index, ListviewImageIndex imageIndex, string text);

        public StatusListview()
        {
            View = View.Details;
            SmallImageList = new ImageList() { ImageSize = new Size(96, 32) };
            foreach (ListviewImageIndex image in Enum.GetValues(typeof(ListviewImageIndex)))
            {
                // The five status icons are named MOBILE_ERROR ... MOBILE_BLANK; the others by
                // their own name.
                string name = image.ToString();
                SmallImageList.Images.Add(MobileResourceManager.GetImageFromResource(
                    name.StartsWith("G") ? name : "MOBILE_" + name.ToUpper()));
            }
            Columns.Add("", Width, HorizontalAlignment.Left);
        }

        /// <summary>
        /// Adds a row at the end.
        /// </summary>
        public void AddListItem(ListviewImageIndex imageIndex, string text)
        {
            SetListItem(-1, imageIndex, text);
        }

        /// <summary>
        /// Changes the icon and text of the row at index.
        /// </summary>
        public void ChangeListItem(int index, ListviewImageIndex imageIndex, string text)
        {
            SetListItem(index, imageIndex, text);
        }

        private void SetListItem(int index, ListviewImageIndex imageIndex, string text)
        {
            if (InvokeRequired)
            {
                Invoke(new ListItemDelegate(SetListItem), index, imageIndex, text);
                return;
            }
            ListViewItem item = index < 0 ? Items.Add(new ListViewItem()) : Items[index];
            item.ImageIndex = (int)imageIndex;
            item.Text = text;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Columns[0].Width = ClientSize.Width - SystemInformation.VerticalScrollBarWidth;
        }
    }
}
