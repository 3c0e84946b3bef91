namespace VALBERIO.Sync
{
    /// <summary>
    /// The data files a fetch takes for one app, each with the app it belongs to.
    /// </summary>
    internal interface IContainerData
    {
        int ItemCount();
        UsbDCDataFile GetItem(int i);
    }
}
