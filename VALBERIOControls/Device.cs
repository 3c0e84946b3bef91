/*
 * Holds the observable model behind the device list. Each Device carries an ID set from the mac
 * argument, a status code, a serial number, an IP address, last-connected text and its own
 * collection of DeviceReport entries, and DeviceCollection wraps the list of devices. Most setters
 * skip unchanged values and otherwise raise PropertyChanged through the shared base, so bound
 * views refresh only on real changes; DeviceID raises no notification. Times are stored as text
 * formatted by DtNow.
 */
using System.Collections.ObjectModel;
using System;

namespace VALBERIO.Controls
{
    /**
     * GUI model
     */
    public class Device : NotifyPropertyChangedAbs
    {
        /// <summary>
        /// Values kept in StatusCode: a parameterless Device starts as CODE_INACTIVE, and one built
        /// with address details starts as CODE_ACTIVE.
        /// </summary>
        public const int CODE_NOTHING = 0;
        public const int CODE_ACTIVE = 1;
        public const int CODE_INACTIVE = 2;
        public const int CODE_ERROR = 3;
        public const string UNKNOWN_SN = "Unknown";

        public Device()
        {
            _StatusCode = Device.CODE_INACTIVE;
            _Report = new ObservableCollection<DeviceReport>();
        }

        /// <summary>
        /// Builds a device that has just been seen, so LastConnected is stamped with the current
        /// local time.
        /// </summary>
        public Device(string serialNum, string ipAddr, long mac)
        {
            DeviceID = mac;
            _StatusCode = Device.CODE_ACTIVE;
            _SerialNum = serialNum;
            _IpAddr = ipAddr;
            _LastConnectd = Device.DtNow();
            _Report = new ObservableCollection<DeviceReport>();
        }

        private long _DeviceID;
        /// <summary>
        /// AddDevice in NetworkDeviceControl uses this as the identity key when merging devices,
        /// and the setter raises no notification, so a bound view will not see a change here.
        /// </summary>
        public long DeviceID
        {
            get { return _DeviceID; }
            set { _DeviceID = value; }
        }
        
        private int _StatusCode;
        public int StatusCode {
            get { return _StatusCode; }
            set {
                // String comparison is by value, so assigning equal text raises no event.
                if (_StatusCode == value)
                    return;
                _StatusCode = value;
                base.OnPropertyChanged("StatusCode");
            }
        }

        private string _SerialNum;
        public string SerialNum{
            get { return _SerialNum; }
            set {
                if (_SerialNum == value)
                    return;
                _SerialNum = value;
                base.OnPropertyChanged("SerialNum");
            }
        }
        
        private string _IpAddr;
        public string IpAddr {
            get { return _IpAddr; }
            set {
                if (_IpAddr == value)
                    return;
                 _IpAddr = value;
                base.OnPropertyChanged("IpAddr");
            }
        }

        private string _LastConnectd;
        public string LastConnected
        {
            get { return _LastConnectd; }
            set {
                if (_LastConnectd == value)
                    return;
                _LastConnectd = value;
                base.OnPropertyChanged("LastConnected");
            }
        }

        private ObservableCollection<DeviceReport> _Report;
        public ObservableCollection<DeviceReport> Report
        {
            get { return _Report; }
            set {
                // Reference comparison: only a different collection instance notifies, while
                // changes inside the collection come from ObservableCollection's own events.
                if (_Report == value)
                    return;
                _Report = value;
                base.OnPropertyChanged("Report");
            }
        }

        /// <summary>
        /// Local time as zero-padded year-month-day and 24-hour time, so these strings sort
        /// correctly as plain text.
        /// </summary>
        public static string DtNow()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

    }

    public class DeviceCollection : NotifyPropertyChangedAbs
    {
        public DeviceCollection()
        {
            _Devices = new ObservableCollection<Device>();
        }
        
        private ObservableCollection<Device> _Devices;
        public ObservableCollection<Device> Devices
        {
            get { return _Devices; }
            // Unlike Device's setters there is no equality check, so assigning the same collection
            // still raises Devices.
            set {
                _Devices = value;
                OnPropertyChanged("Devices");
            }
        }

    }
}
