/*
 * Describes one report entry attached to a device: the owning device's ID, a file name, a message
 * and a creation timestamp. ReportID and DeviceID are plain properties without notification, while
 * the text fields notify bound views through the shared base only when their value actually
 * changes.
 */
namespace VALBERIO.Controls
{
    public class DeviceReport : NotifyPropertyChangedAbs
    {
        /// <summary>
        /// Marks a report that has not yet been given an ID; the full constructor starts every
        /// report with it.
        /// </summary>
        public const int UNKNOWN_ID = -1;

        /// <summary>
        /// Leaves all text fields null and both IDs at zero, not at UNKNOWN_ID.
        /// </summary>
        public DeviceReport()
        {

        }

        public DeviceReport(long deviceID, string filename, string message)
        {
            ReportID = UNKNOWN_ID;
            DeviceID = deviceID;
            _FileName = filename;
            _Message = message;
            // Reuses Device's formatting, so report and device times share one text format.
            _TimeStamp = Device.DtNow();
        }

        private int _ReportID;
        public int ReportID
        {
            get { return _ReportID; }
            set { _ReportID = value; }
        }

        private long _DeviceID;
        public long DeviceID
        {
            get { return _DeviceID; }
            set { _DeviceID = value; }
        }
        
        private string _FileName;
        public string FileName {
            get { return _FileName; }
            set {
                if (_FileName == value)
                    return;
                _FileName = value;
                base.OnPropertyChanged("FileName");
            }
        }

        private string _Message;
        public string Message {
            get { return _Message; }
            set {
                if (_Message == value)
                    return;
                _Message = value;
                base.OnPropertyChanged("Message");
            }
        }

        private string _TimeStamp;
        public string TimeStamp {
            get { return _TimeStamp; }
            set {
                if (_TimeStamp == value)
                    return;
                _TimeStamp = value;
                base.OnPropertyChanged("TimeStamp");
            }
        }
    }

}
