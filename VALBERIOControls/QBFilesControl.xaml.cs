using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
namespace VALBERIO.Controls
{
    /// <summary>
    /// Interaction logic for QBFilesControl.xaml
    /// </summary>
    public partial class QBFilesControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Main file collection
        /// </summary>
        QBFileCollection QBFiles = null;

        /// <summary>
        /// File collection to be displayed on screen
        /// It depends on which file type is active
        /// </summary>
        QBFileCollection QBFilesDisplay = null;

        /// <summary>
        /// Flag to identify model mode;
        /// In this mode, checkbox is disabled
        /// </summary>
        bool IsModelMode = true;

        public QBFilesControl()
        {
            InitializeComponent();
            // Setting SelectedIndex fires cbFileTypes_SelectionChanged before any collection is
            // set, so IsModelMode stays true until after this line and makes that handler return
            // early.
            cbFileTypes.SelectedIndex = 0;
            IsModelMode = false;
        }


        /// <summary>
        /// The display collection starts as the full collection, so the "All" entry (index 0) and
        /// the bound list refer to the same object.
        /// </summary>
        public void _SetQBFileCollection(QBFileCollection files)
        {
            QBFiles = files;
            QBFilesDisplay = QBFiles;
            this.DataContext = QBFilesDisplay;
        }

        public void _AddDevice(ref QBFile device)
        {
            System.Collections.ObjectModel.ObservableCollection<QBFile> fileColl = QBFiles.Files;
            QBFile dev = null;
            string serial = device.SerialNum;
            int fileType = device.FileType;
            // A file already listed for the same device (serial number) is updated in place; a new
            // one goes to the top of the list.
            foreach (QBFile file in fileColl)
            {
                if (file.SerialNum == serial)
                {
                    dev = file;
                    break;
                }
            }
            if (dev != null)
            {
                dev.FileType = fileType;
                dev.FileName = device.FileName;
                device = dev;
            }
            else
            {
                // Inserting at index 0 shifts every existing item down by one, so the
                // AlternationIndex stored in each Expander's Tag moves with it.
                fileColl.Insert(0, device);
            }
            QBFile selectedFile = cvPropertyDetail.DataContext as QBFile;
        }
        // display the selected file properties.
        private void lbFileList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            System.Windows.Controls.ListBox lb = sender as System.Windows.Controls.ListBox;
            int index = lb.SelectedIndex;
            ItemCollection itemCollection = lb.Items;
            if ((index >= 0) && (index < itemCollection.Count))
            {
                cvPropertyDetail.DataContext = itemCollection[index] as QBFile;
            }
        }

        private void gvCustomer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.WidthChanged)
            {
                double w = cvPropertyDetail.ActualWidth;
            }
        }

        private void cvPropertyDetail_ActualWidthChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }


        private void clientQuickButton_Click()
        {
            QBFiles.Files.Clear();
            cvPropertyDetail.DataContext = null;
        }

        private void Expander_Expanded_Collapsed(object sender, RoutedEventArgs e)
        {
            Expander exp = sender as Expander;
            // Tag holds the item's AlternationIndex; AlternationCount is int.MaxValue, so it
            // equals the row position in the shown (possibly filtered) list.
            int index = (int)exp.Tag;
            QBFilesDisplay.Files[index].IsExpanded = exp.IsExpanded;
        }

        /// <summary>
        /// expand or collapse all expanders
        /// </summary>
        private void DockPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DockPanel dp = sender as DockPanel;
            foreach (object obj in dp.Children)
            {
                Expander exp = obj as Expander;
                if (exp != null)
                {
                    // Toggling IsExpanded raises Expanded or Collapsed, which copies the new state
                    // back to the file through Expander_Expanded_Collapsed.
                    exp.IsExpanded = !exp.IsExpanded;
                }
            }
        }

        // based on file type changed, rebind the present list and selected items.
        private void cbFileTypes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IsModelMode)
            {
                return;
            }
            System.Windows.Controls.ComboBox comboBox = sender as System.Windows.Controls.ComboBox;
            int index = comboBox.SelectedIndex;
            if (index < 0)
            {
                return;
            }

            bool hasTrue = false;
            bool hasFalse = false;
            // Index 0 is the "All" entry; any other index is matched directly against
            // QBFile.FileType, so combo item order must follow the file type numbers.
            if (index == 0)
            {
                QBFilesDisplay = QBFiles;

                foreach (QBFile file in QBFiles.Files)
                {
                    if (file.IsChecked)
                    {
                        hasTrue = true;
                    }
                    else
                    {
                        hasFalse = true;
                    }
                }
            }
            else
            {
                // A filtered view is a new collection holding the same QBFile objects, so ticking
                // a file here also changes it in QBFiles.
                QBFilesDisplay = new QBFileCollection();
                foreach (QBFile file in QBFiles.Files)
                {
                    if (file.FileType == index)
                    {
                        QBFilesDisplay.Files.Add(file);
                        if (file.IsChecked)
                        {
                            hasTrue = true;
                        }
                        else
                        {
                            hasFalse = true;
                        }
                    }
                }
            }
            bool? is3state = null;
            // With a mix of ticked and unticked files the tick-all box stays null (indeterminate).
            // Otherwise it shows whether all are ticked; an empty list gives false.
            if (!hasTrue || !hasFalse)
            {
                is3state = false;
                is3state = hasTrue;
            }
            // Setting IsChecked to true or false raises Checked or Unchecked, which runs
            // chkAll_Click and writes that same state to every shown file again.
            chkAll.IsChecked = is3state;
            this.DataContext = QBFilesDisplay;
        }

        /// <summary>
        /// It is only used tag all of files. 
        /// No others are included.
        /// </summary>
        private void chkAll_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.CheckBox chk = sender as System.Windows.Controls.CheckBox;
            if (chk == chkAll)
            {
                // An indeterminate (null) state counts as unticked, so moving to indeterminate
                // unticks every shown file.
                bool ischecked = chk.IsChecked == true ? true : false;
                foreach (QBFile file in QBFilesDisplay.Files)
                {
                    file.IsChecked = ischecked;
                }
            }
        }

        /// <summary>
        /// checked -> indeterminate
        /// </summary>
        private void ChkAll_Unchecked(object sender, RoutedEventArgs e)
        {
            // Raised when any single file is unticked. If tick-all was true, it becomes
            // indeterminate. That change raises no Unchecked event, so the other files keep their
            // ticks.
            bool? chk = chkAll.IsChecked;
            if (chk != null && chk == true)
            {
                chkAll.IsChecked = null;
            }
        }

        /// <summary>
        /// figure out the checkbox status according to the file display 
        /// </summary>
        private void _SetCheckStatus()
        {
            bool hasTrue = false;
            bool hasFalse = false;
            // Same rule as in cbFileTypes_SelectionChanged, but it uses the current display
            // collection and not the combo selection.
            foreach (QBFile file in QBFilesDisplay.Files)
            {
                if (file.IsChecked)
                {
                    hasTrue = true;
                }
                else
                {
                    hasFalse = true;
                }
            }
            bool? is3state = null;
            if (!hasTrue || !hasFalse)
            {
                is3state = false;
                is3state = hasTrue;
            }
            chkAll.IsChecked = is3state;
        }

    }
}
