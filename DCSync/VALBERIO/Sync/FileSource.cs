namespace VALBERIO.Sync
{
    /// <summary>
    /// The owner of a UsbDCDataFile (the source the file was found on); a file from the device
    /// connection has none.
    /// </summary>
    internal sealed class FileSource
    {
    }
}
