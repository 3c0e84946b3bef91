/*
 * User control showing a list of devices and, for the selected one, its reports. It binds a
 * DeviceCollection as its DataContext, copies the selected Device into the report list's
 * DataContext whenever the selection changes, and merges incoming devices by ID so a known device
 * is updated in place rather than listed twice. The last constructed instance is kept in a static
 * field so _ClearAll can reset it from code that holds no reference.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows;

namespace VALBERIO.Controls
{
    /// <summary>
    /// Interaction logic for NetworkDeviceControl.xaml
    /// </summary>
    public partial class NetworkDeviceControl : UserControl
    {
        /// <summary>
        /// Only the most recently constructed control is reachable here; earlier instances are not
        /// cleared by _ClearAll.
        /// </summary>
        private static NetworkDeviceControl _ThisUC = null;

        private DeviceCollection _DeviceCol;

        public NetworkDeviceControl()
        {
            InitializeComponent();

            _DeviceCol = new DeviceCollection();
            DataContext = _DeviceCol;
            _ThisUC = this;
        }
        
        public static void _ClearAll()
        {
            if (_ThisUC != null)
                _ThisUC._ClearAllContents();
        }

        public void SetDeviceCollection(DeviceCollection deviceView)
        {
            _DeviceCol = deviceView;
            DataContext = _DeviceCol;
            // Selecting the first device raises SelectionChanged, which fills the report list.
            if (_DeviceCol.Devices.Count > 0)
                DeviceList.SelectedIndex = 0;
        }

        private void listNetworkDevice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        { 
            ListView listview = sender as ListView;
            int index = listview.SelectedIndex;
            ItemCollection items = listview.Items;
            if (index >= 0 && index < items.Count)
            {
                ReportList.DataContext = items[index] as Device;
            }
        }
        
        private void _AdjustCellContentsWidth(object sender, SizeChangedEventArgs e)
        {
            if (e.WidthChanged)
            {
                // The width left for ReportColumn is the list's actual width less fixed margins of
                // 24 and 3 and the other two columns; e.g. a width of 500 with columns of 100 and
                // 80 gives 293. If the result is not positive, the column keeps its width.
                double listWidth = ReportList.ActualWidth - 24.0 - 3.0;
                listWidth -= DeviceColumn.Width;
                listWidth -= ReportWidthColumn.Width;
                if (listWidth > 0)
                {
                    ReportColumn.Width = listWidth;
                }
            }
        }

        private void gridReport_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }

        private void _ClearAllContents()
        {
            _DeviceCol.Devices.Clear();
            ReportList.DataContext = null;
        }

        /// <summary>
        /// Takes the device by ref so that, when one with the same ID is already listed, the caller
        /// gets that listed instance back and later AddReport calls target the object the view
        /// shows. The lookup is linear and the first match wins; new devices go to the top.
        /// </summary>
        public void AddDevice(ref Device device)
        {
            ObservableCollection<Device> devices = _DeviceCol.Devices;
            Device theSameDevice = null;
            long mac = device.DeviceID;
            string ip = device.IpAddr;
            foreach (Device item in devices)
            {
                if (item.DeviceID == mac)
                {
                    theSameDevice = item;
                    break;
                }
            }

            if (theSameDevice != null)
            {
                theSameDevice.DeviceID = mac;
                theSameDevice.IpAddr = ip;
                theSameDevice.StatusCode = device.StatusCode;

                device = theSameDevice;
            }
            else
            {
                devices.Insert(0, device);
            }

            // When the report list shows no device, for example after clearing, selecting the
            // first row makes its reports appear.
            if (ReportList.DataContext is Device == false)
            {
                DeviceList.SelectedIndex = 0;
            }
        }

        public void AddReport(Device device, DeviceReport report)
        {
            // Invoke runs the insert on the control's UI thread and blocks the caller until it
            // finishes, since changes to a bound ObservableCollection are expected on that thread;
            // the newest report goes first.
            this.Dispatcher.Invoke(delegate()
            {
                device.Report.Insert(0, report);
            });
        }
    }
}
