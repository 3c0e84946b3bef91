using VALBERIO.Sync;
using System.Collections.Generic;

/// <summary>
/// Holds the valid data files found on a USB device, and the task list of the data files found on
/// the device over the connection, with that device's serial number.
/// </summary>
internal sealed class SyncInfo
{
    /// <summary>
    /// GetTasks returns this list itself, not a copy, and SetTasks replaces it, so changes made by
    /// callers show up here.
    /// </summary>
    List<UsbDCDataFile> files;

    /// <summary>
    /// Creates an empty file list.
    /// </summary>
    public SyncInfo()
    {
        files = new List<UsbDCDataFile>();
    }

    public string SerialNumber;

    public List<UsbDCDataFile> GetTasks()
    {
        return files;
    }

    public void SetTasks(List<UsbDCDataFile> value)
    {
        // Stored as given. A null value makes GetTaskCount, the indexer, AddFile and ResetFiles
        // throw.
        files = value;
    }

    public int GetTaskCount()
    {
        return files.Count;
    }

    public UsbDCDataFile this[int i]
    {
        get
        {
            return files[i];
        }
    }

    public UsbDCDataFile GetFetchDataFile(int i) { return this[i]; }

    /// <summary>
    /// Adds a data file found on the device (no owner) in the given state; like AddFile, only
    /// valid files are added.
    /// </summary>
    public void AddUsbFileTask(string path, ItemState state)
    {
        UsbDCDataFile file = new UsbDCDataFile(path, null);
        if (file.Valid())
        {
            file.SetItemState(state);
            files.Add(file);
        }
    }

    public void AddFile(string path, FileSource source)
    {
        UsbDCDataFile file = new UsbDCDataFile(path, source);

        // Files that fail Valid() are dropped without notice, so GetTaskCount counts only valid
        // files.
        if (file.Valid())
        {
            files.Add(file);
        }
    }

    public void ResetFiles()
    {
        // Only clears each file's active flag; no file is removed.
        for (int i = 0; i < files.Count; i++)
        {
            files[i].SetIsActive(false);
        }
    }
}
