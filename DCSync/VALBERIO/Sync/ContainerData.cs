using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace VALBERIO.Sync
{
    /// <summary>
    /// The fetch tab's one container: the palette's location box and zip box, and the data files
    /// of the active app that the device listed (IContainerData).
    /// </summary>
    internal sealed class ContainerData : IContainerData
    {
        static ContainerData instance;

        List<UsbDCDataFile> items = new List<UsbDCDataFile>();
        TextBox location;

        public static ContainerData GetInstance()
        {
            if (instance == null)
                instance = new ContainerData();
            return instance;
        }

        /// <summary>
        /// The zip choice is kept in the settings for the next start.
        /// </summary>
        public void Attach(CheckBox zip)
        {
            zip.Checked = DC.Settings.Option(XmlNames.xnFetchZip);
            zip.CheckedChanged += delegate { DC.Settings.Option(XmlNames.xnFetchZip, zip.Checked); };
        }

        /// <summary>
        /// With loadLayouts the box shows the kept fetch folder again.
        /// </summary>
        public void Attach(bool loadLayouts, TextBox location)
        {
            this.location = location;
            if (loadLayouts)
                location.Text = Workspace.Folder;
        }

        /// <summary>
        /// The folder typed in the palette's location box.
        /// </summary>
        public string Location
        {
            get { return location == null ? Workspace.Folder : location.Text.Trim(); }
            set
            {
                Workspace.Folder = value;
                if (location != null)
                    location.Text = value;
            }
        }

        public void SetItems(List<UsbDCDataFile> files)
        {
            items = files;
        }

        public int ItemCount()
        {
            return items.Count;
        }

        public UsbDCDataFile GetItem(int i)
        {
            return items[i];
        }
    }
}
