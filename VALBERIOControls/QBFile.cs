/*
 * Observable model of a file entry and its inventory items, with QBFileCollection holding the list
 * of files. QBFile carries an index, file name, type, serial number, creation time text, a note
 * and two flags, IsExpanded and IsChecked. Each setter ignores unchanged values and otherwise
 * raises PropertyChanged with the property's name. Every constructor creates an empty InvItems
 * collection, so a new file starts with a non-null item list.
 */
using System.Collections.ObjectModel;
using System;

namespace VALBERIO.Controls
{
    public class QBFile : NotifyPropertyChangedAbs
    {
        /// <summary>
        /// Leaves the index at 0 and all text, including DateTime, null.
        /// </summary>
        public QBFile()
        {
            _InvItems = new ObservableCollection<QBInvItem>();
        }

        /// <summary>
        /// Sets only the index; unlike the full constructor, DateTime stays null.
        /// </summary>
        public QBFile(int index)
        {
            _Index = index;
            _InvItems = new ObservableCollection<QBInvItem>();
        }

        /// <summary>
        /// Stamps DateTime with the current local time.
        /// </summary>
        public QBFile(int index, string fileName, string serialNum, int fileType)
        {
            _Index = index;
            _FileName = fileName;
            _SerialNum = serialNum;
            _FileType = fileType;
            _DateTime = DtNow();
            _InvItems = new ObservableCollection<QBInvItem>();
        }

        private int _Index;
        public int Index
        {
            get { return _Index; }
            set
            {
                if (_Index == value)
                    return;
                _Index = value;
                OnPropertyChanged("Index");
            }
        }

        private string _FileName;
        public string FileName
        {
            get { return _FileName; }
            set
            {
                if (_FileName == value)
                    return;
                _FileName = value;
                OnPropertyChanged("FileName");
            }
        }

        private int _FileType;
        public int FileType
        {
            get { return _FileType; }
            set
            {
                if (_FileType == value)
                    return;
                _FileType = value;
                OnPropertyChanged("FileType");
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

        private string _DateTime;
        public string DateTime
        {
            get { return _DateTime; }
            set
            {
                if (_DateTime == value)
                    return;
                _DateTime = value;
                OnPropertyChanged("DateTime");
            }
        }

        private string _Note;
        public string Note {
            get { return _Note; }
            set {
                if (_Note == value)
                    return;
                _Note = value;
                base.OnPropertyChanged("Note");
            }
        }

        private bool _IsExpanded;
        /// <summary>
        /// A notification is raised only when the flag actually flips, so setting true twice raises
        /// one event.
        /// </summary>
        public bool IsExpanded
        {
            get { return _IsExpanded; }
            set
            {
                if (_IsExpanded == value)
                    return;
                _IsExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }

        private bool _IsChecked;
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                if (_IsChecked == value)
                    return;
                _IsChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        private ObservableCollection<QBInvItem> _InvItems;
        public ObservableCollection<QBInvItem> InvItems
        {
            get { return _InvItems; }
            set
            {
                // Reference comparison: only a different collection instance notifies, while item
                // changes come from the collection's own events.
                if (_InvItems == value)
                    return;
                _InvItems = value;
                base.OnPropertyChanged("InvItems");
            }
        }

        /// <summary>
        /// Produces the same text format as Device.DtNow.
        /// </summary>
        public static string DtNow()
        {
            // The DateTime property on this class hides the System type inside it, so the type is
            // named in full here.
            return System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

    }

    public class QBFileCollection : NotifyPropertyChangedAbs
    {
        public QBFileCollection()
        {
            _Files = new ObservableCollection<QBFile>();
        }

        private ObservableCollection<QBFile> _Files;
        public ObservableCollection<QBFile> Files
        {
            get { return _Files; }
            // No equality check, so assigning the same collection still raises Files.
            set
            {
                _Files = value;
                base.OnPropertyChanged("Files");
            }
        }

    }
}
