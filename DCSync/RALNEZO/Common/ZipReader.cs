using System;
using RALNEZO.Interface;
using System.IO;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip;
namespace RALNEZO.Common
{
    /// <summary>
    /// 通过试剂AccessID获取的ZIP包内容
    /// </summary>
    public class ZipReader
    {
        public const long MAXDataLength = 157286400;   //单个FILE的容量最大为150M
        private DataFileInfo _fileInfo;
        /// <summary>
        /// 压缩元数据的格式信息
        /// </summary>
        public DataFileInfo DataInfo { get { return _fileInfo; } }
        private string _sourceZipFileName;
        private string _password;
        public string XMLContent = "";
        /// <summary>
        /// The format entry must be read before the data entry because ZipInputStream only moves
        /// forward. If either step throws, both streams are closed before the exception leaves the
        /// constructor.
        /// </summary>
        public ZipReader(string sourceZipFileName, string password)
        {
            if (!File.Exists(sourceZipFileName))
            {
                throw new FileNotFoundException("The specified file " + sourceZipFileName + " could not be found. Zipping aborderd");
            }
            _sourceZipFileName = sourceZipFileName;
            _password = password;
            _zipFile = File.OpenRead(sourceZipFileName);
            _zipStream = new ZipInputStream(_zipFile);
            // With an empty password none is set, so only unprotected entries can be read.
            if (_password.Length > 0) _zipStream.Password = _password;

            try
            {
                GetRALNEZOFormatInfo();
                GetRALNEZODataEntry();
            }
            catch (Exception ex)
            {
                Close();
                throw ex;
            }
        }
        private long _size = 0;
        private long _haveRead = 0;

        /// <summary>
        /// Searches forward from the current entry only, so an entry that lies before it is never
        /// found. Names match case-insensitively. Returns null when nothing matches, and _size then
        /// stays 0.
        /// </summary>
        private ZipEntry GetEntry(string entryName)
        {
            _size = 0;
            _haveRead = 0;
            ZipEntry theEntry;
            while ((theEntry = _zipStream.GetNextEntry()) != null)
            {
                if (theEntry.Name.ToLower() == entryName.ToLower())
                {
                    _size = theEntry.Size;
                    // 157286400 / 1048576 = 150, so the message reads 150M.
                    if (_size > MAXDataLength) throw new Exception("压缩文件大小超过最大设置：" + Convert.ToString(MAXDataLength / 1048576) + "M");
                    return theEntry;
                }

            }
            return null;
        }
        


        private void GetRALNEZODataEntry()
        {
            GetEntry(RALNEZOZipConfig.DataEntryName);
        }
        /// <summary>
        /// 提取压缩包中的业务数据存储为一个文件
        /// </summary>
        /// <param name="fileName">存储到的文件名</param>
        public void GetRALNEZODataToFile(string fileName)
        {
            // The constructor has already moved the stream to the data entry.
            ReadToFile(fileName);
        }

        private void GetRALNEZOFormatInfo()
        {
            ZipEntry theEntry;
            theEntry = GetEntry(RALNEZOZipConfig.DataFormatEntryName);
            StringCoder sc = new StringCoder(StringCoder.EncodingMothord.Default);
            // A missing format entry leaves theEntry null, so this line throws; the constructor
            // then closes the streams and rethrows.
            byte[] buff = new byte[theEntry.Size];
            Read(buff, 0, buff.Length);
            XMLContent = sc.GetEncodingString(buff);
            _fileInfo = Serializer.DeXmlSerialize<DataFileInfo>(XMLContent);
        }
        /// <summary>
        /// 从压缩文件中读取数据
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="offset"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public int Read(byte[] buffer, int offset, int length)
        {
            int hasRead = 0;
            int readSize = 0;
            // ZipInputStream.Read can return fewer bytes than asked, so the loop keeps going until
            // length is reached or the entry ends.
            while (hasRead < length && (readSize = _zipStream.Read(buffer, hasRead + offset, length - hasRead)) > 0)
            {
                hasRead += readSize;
            }
            _haveRead += hasRead;
            // _haveRead adds up every call since the last GetEntry and is checked against the
            // entry's declared size.
            if (_haveRead > _size) throw new Exception("不可预料的压缩文件末端");
            return hasRead;
        }

        private void ReadToFile(string fileName)
        {
            // File.Create replaces an existing file of that name.
            FileStream fs = File.Create(fileName);

            try
            {
                byte[] buff = new byte[RALNEZOZipConfig.ZipBufferSize];
                int written = 0;
                while ((written = Read(buff, 0, buff.Length)) > 0)
                {
                    fs.Write(buff, 0, written);
                }
            }
            finally
            {
                fs.Close();
            }

        }


        private FileStream _zipFile = null;
        private ZipInputStream _zipStream = null;

        /// <summary>
        /// Stream.Close may be called more than once, so Close can still run after the constructor
        /// has closed the streams on failure.
        /// </summary>
        public void Close()
        {
            if (_zipStream != null) _zipStream.Close();
            if (_zipFile != null) _zipFile.Close();
        }

    }
}
