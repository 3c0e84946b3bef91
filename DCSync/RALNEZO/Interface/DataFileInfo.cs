namespace RALNEZO.Interface
{
    /// <summary>
    /// 压缩元数据的格式信息 (ZipWriter writes it as the archive's format entry, ZipReader reads it back)
    /// </summary>
    public class DataFileInfo
    {
    }
}
