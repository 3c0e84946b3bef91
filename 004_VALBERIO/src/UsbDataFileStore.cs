using VALBERIO.Sync;
using System.Collections.Generic;

/// <summary>
/// Holds the valid data files found on a USB device.
/// </summary>
internal sealed class UsbDataFileStore
{
    /// <summary>
    /// GetFiles returns this list itself, not a copy, and SetFiles replaces it, so changes made by
    /// callers show up here.
    /// </summary>
    List<UsbDCDataFile> files;

    /// <summary>
    /// Creates an empty file list.
    /// </summary>
    public UsbDataFileStore()
    {
        files = new List<UsbDCDataFile>();
    }

    public List<UsbDCDataFile> GetFiles()
    {
        return files;
    }

    public void SetFiles(List<UsbDCDataFile> value)
    {
        // Stored as given. A null value makes FileCount, the indexer, AddFile and ResetFiles
        // throw.
        files = value;
    }

    public int FileCount()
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

    public void AddFile(string path, FileSource source)
    {
        UsbDCDataFile file = new UsbDCDataFile(path, source);

        // Files that fail Valid() are dropped without notice, so FileCount counts only valid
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
