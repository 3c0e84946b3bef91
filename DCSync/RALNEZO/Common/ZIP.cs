using System;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum;
using System.IO;
using System.IO.Compression;
using Microsoft.Win32;

namespace RALNEZO.Common
{
    /// <summary>
    /// 集成3种压缩格式：
    /// ZIP:支持压缩文件夹
    /// RAR:支持压缩文件
    /// GZIP:支持压缩文件
    /// </summary>
    public class ZIP
    {
        #region ZIP压缩文件
        /// <summary>
        /// 压缩目录
        /// </summary>
        /// <param name="FolderToZip">目录目录</param>
        /// <param name="FileToZip">压缩文件</param>
        /// <param name="PassWord">密码</param>
        /// <returns></returns>
        public static bool ZipFile(string FolderToZip, string FileToZip, string PassWord)
        {
            // Zips only the files directly in FolderToZip, not subfolders, into FileToZip; a
            // failure inside the loop returns false instead of throwing.
            bool result = true;
            string[] folders, filenames;
            ZipEntry entry = null;
            FileStream fs = null;
            Crc32 crc = new Crc32();

            // File.Create overwrites an existing FileToZip; it runs before the try, so a bad path
            // throws instead of returning false.
            FileStream zipFs = File.Create(FileToZip);
            ZipOutputStream s = new ZipOutputStream(zipFs);
            s.SetLevel(9); // 压缩质量和压缩速度的平衡点   
            s.Password = PassWord; // 空密码不加密

            try
            {
                filenames = Directory.GetFiles(FolderToZip);
                foreach (string file in filenames)
                {

                    // Skips gzip files, comparing the last three characters without case, e.g.
                    // "log.GZ".
                    if (file.Substring(file.Length - 3, 3).ToLower() != ".gz")
                    {
                        //打开压缩文件   
                        fs = File.OpenRead(file);

                        // Each file is read whole into memory, so memory use follows the largest
                        // file.
                        byte[] buffer = new byte[fs.Length];
                        fs.Read(buffer, 0, buffer.Length);
                        entry = new ZipEntry(Path.GetFileName(file));

                        entry.DateTime = DateTime.Now;
                        entry.Size = fs.Length;

                        fs.Close();
                        // Size and CRC are set before PutNextEntry so the entry header carries
                        // them.
                        crc.Reset();
                        crc.Update(buffer);
                        entry.Crc = crc.Value;
                        s.PutNextEntry(entry);
                        s.Write(buffer, 0, buffer.Length);
                    }

                }
                s.Finish();
                s.Close();
            }
            catch (Exception)
            {
                result = false;
            }
            finally
            {
                //修正文件被页面压缩后无法正常解压   
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
                zipFs.Close(); // 出错时也释放压缩文件

                if (entry != null)
                {
                    entry = null;
                }

                GC.Collect();
                GC.Collect(1);
            }
            return result;
        }



        /// <summary> 
        /// 解压功能(解压压缩文件到指定目录) 
        /// </summary> 
        /// <param name="TargetFile">压缩文件</param> 
        /// <param name="fileDir">解压文件存放路径</param> 
        /// <param name="strPassword">如果有密码，密码</param>  
        /// <returns></returns> 
        public static string unZipFile(string TargetFile, string fileDir, string strPassword)
        {
            // On success returns the directory of the last entry; on any failure returns "1; "
            // plus the message instead of throwing.
            string rootFile = " ";
            //读取压缩文件(zip文件)，准备解压缩 
            ZipInputStream s = null;
            try
            {

                s = new ZipInputStream(File.OpenRead(TargetFile.Trim()));

                // strPassword must not be null; an empty string means the archive has no password.
                if (strPassword.Length > 0) s.Password = strPassword; //压缩文件可能有密码设置(若压缩时没设置密码，这句可忽略) 

                string pathToZip = fileDir;
                string directoryName;
                if (!Directory.Exists(directoryName = pathToZip))
                {
                    Directory.CreateDirectory(directoryName);
                }

                string pDir = " ";
                ZipEntry theEntry;
                while ((theEntry = s.GetNextEntry()) != null)
                {

                    //首先得到这个entry的相对目录(相对zip文件而已)，因为.zip文件里保存的全是相对目录，例如abc.zip--A--B--1.txt,当前entry为1.txt,那么directoryName="A/B" 
                    //在windows下，directoryName="A\\B"，最需要命令首先getDirectoryName 
                    //然后，再用CreateDirectory函数在fileDir目录下重建这个相对目录结构，这样directoryName就变成"fileDom\A\B" 
                    if (!IsInsideFolder(fileDir, fileDir + "\\" + theEntry.Name))
                    {
                        // An entry such as "..\x.txt" resolves outside fileDir and aborts the
                        // whole extraction, reported through the return value.
                        throw new IOException("压缩文件条目路径超出解压目录：" + theEntry.Name);
                    }

                    pDir = Path.GetDirectoryName(theEntry.Name);

                    if (pDir.IndexOf("\\") >= 0)
                    {
                        // Keeps only the top folder with its separator, e.g. "A\B\1.txt" gives
                        // "A\".
                        pDir = pDir.Substring(0, pDir.IndexOf("\\") + 1);
                    }

                    string filet = Path.GetDirectoryName(theEntry.Name);
                    string fielt_filename = Path.GetFileName(theEntry.Name);
                    if (filet != "")
                    {
                        directoryName = fileDir + "\\" + filet;
                        if (!Directory.Exists(directoryName))
                        {
                            Directory.CreateDirectory(directoryName);
                        }
                    }
                    else
                    {
                        if (filet == " " && fielt_filename != "")
                        {
                            directoryName = fileDir + "";
                        }
                        else
                        {
                            if (filet != " " && fielt_filename != "")
                            {
                                if (filet.IndexOf("\\") > 0)
                                {
                                    directoryName = fileDir + "\\" + filet;
                                }
                            }
                        }
                    }

                    rootFile = directoryName;

                    if (filet == pDir) directoryName = fileDir + "\\" + pDir;

                    //如果文件不为空，执行文件写入 (因为有可能是个空目录)
                    if (fielt_filename != String.Empty)
                    {
                        directoryName += @"\";
                        //5.19增加处理方式，以修正生成的子目录带文件名的问题。
                        directoryName = directoryName.Replace(@"\\", @"\");
                        // Checked again on the final path, after the separator changes above,
                        // before anything is written.
                        if (!IsInsideFolder(fileDir, directoryName + fielt_filename))
                        {
                            throw new IOException("压缩文件条目路径超出解压目录：" + theEntry.Name);
                        }
                        // File.Create overwrites any existing file of the same name.
                        FileStream streamWriter = File.Create(directoryName + fielt_filename); //directoryName = “fileDom\A\B",theEntry.Name = "1.txt" 
                        try
                        {
                            // Copies the entry in 2048-byte chunks; Read returns 0 at the end of
                            // the current entry, not of the archive.
                            int size = 2048;
                            byte[] data = new byte[2048];
                            while (true)
                            {
                                size = s.Read(data, 0, data.Length);
                                if (size > 0)
                                {
                                    streamWriter.Write(data, 0, size);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                        finally
                        {
                            streamWriter.Close();
                        }
                    }
                }

                s.Close();

                return rootFile;
            }
            catch (Exception ex)
            {
                return "1; " + ex.Message;
            }
            finally
            {
                if (s != null)
                {

                    s.Close();
                }
            }
        }
        #endregion

        #region 压缩单一文件
        ///<summary>
        /// Compresses the file.
        ///压缩文件
        ///</summary>
        ///<param name="FileToZip">The file to zip.</param>
        ///<param name="ZipedFile">定义压缩后文件存放位置.</param>
        ///<param name="CompressionLevel">压缩等级。.</param>
        ///<param name="strPassword">压缩后文件的密码.</param>
        public static void ZipsingleFile(string FileToZip, string ZipedFile, int CompressionLevel, string strPassword)
        {
            // The archive entry is always named "ZippedFile", whatever FileToZip is called;
            // strPassword must not be null.
            if (!File.Exists(FileToZip))
            {
                throw new FileNotFoundException("The specified file " + FileToZip + " could not be found. Zipping aborderd");
            }

            FileStream StreamToZip = new FileStream(FileToZip, FileMode.Open, FileAccess.Read);
            FileStream ZipFile = File.Create(ZipedFile);
            ZipOutputStream ZipStream = new ZipOutputStream(ZipFile);

            try
            {
                if (strPassword.Length > 0) ZipStream.Password = strPassword;

                ZipEntry ZipEntry = new ZipEntry("ZippedFile");
                ZipStream.PutNextEntry(ZipEntry);
                ZipStream.SetLevel(CompressionLevel);
                byte[] buffer = new byte[2048];
                int sizeRead = StreamToZip.Read(buffer, 0, buffer.Length);
                ZipStream.Write(buffer, 0, sizeRead);
                // Reads until the byte count reaches the file length, e.g. a 5000-byte file goes
                // in as 2048 + 2048 + 904.
                while (sizeRead < StreamToZip.Length)
                {
                    int size = StreamToZip.Read(buffer, 0, buffer.Length);
                    ZipStream.Write(buffer, 0, size);
                    sizeRead += size;
                }
                ZipStream.Finish();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ZipStream.Close();
                StreamToZip.Close();
            }
        }

        #region 解压文件
        /// <summary>
        /// 解压文件
        /// </summary>
        /// <param name="TargetFile">压缩文件</param>
        /// <param name="fileDir">解压文件存放路径</param>
        /// <param name="strPassword">如果有密码，密码</param>
        /// <param name="strUnzipName">解码后的文件名称</param>
        public static void UnZipSingleFile(string TargetFile, string fileDir, string strUnzipName, string strPassword)
        {
            ZipInputStream s = null;
            try
            {
                s = new ZipInputStream(File.OpenRead(TargetFile));
                if (strPassword.Length > 0) s.Password = strPassword; //压缩文件可能有密码设置(若压缩时没设置密码，这句可忽略)

                ZipEntry theEntry;
                // Each entry is written to the same strUnzipName, so with several entries a later
                // one overwrites an earlier one.
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    string directoryName = fileDir;
                    // An empty strUnzipName still reads through every entry but writes nothing.
                    if (strUnzipName != string.Empty) //如果文件不为空，执行文件写入 (因为有可能是个空目录)
                    {
                        FileStream streamWriter = File.Create(Path.Combine(directoryName, strUnzipName));
                        try
                        {
                            int size = 2048;
                            byte[] data = new byte[2048];
                            while (true)
                            {
                                size = s.Read(data, 0, data.Length);
                                if (size > 0)
                                {
                                    streamWriter.Write(data, 0, size);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                        finally
                        {
                            streamWriter.Close();
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (s != null) s.Close();
            }
        }
        #endregion
        #region 压缩文件
        /// <summary>
        /// 压缩文件
        /// </summary>
        /// <param name="sourceFile">压缩文件源文件名，包含路径</param>
        /// <param name="destinationFile">压缩生成的文件名，包含路径</param>
        public static void CompressFile(string sourceFile, string destinationFile, string strPassworsd)
        {
            // Writes sourceFile gzip-compressed to destinationFile; a missing source throws before
            // any file is created.
            if (!File.Exists(sourceFile))
                throw new System.IO.FileNotFoundException();

            byte[] sourceBytes = null;

            FileStream sourceStream = null;
            FileStream destinationStream = null;
            GZipStream compressedStream = null;


            try
            {
                //读取源文件
                sourceStream = new FileStream(sourceFile, FileMode.Open, FileAccess.Read, FileShare.Read);
                // The whole source is read into one array before compressing.
                sourceBytes = new byte[sourceStream.Length];

                int bytesRead = sourceStream.Read(sourceBytes, 0, sourceBytes.Length);
                // A short read becomes ApplicationException, which the catch below rewraps as a
                // plain Exception carrying its message.
                if (bytesRead != sourceBytes.Length)
                {
                    throw new ApplicationException();
                }

                //创建输出流
                destinationStream = new FileStream(destinationFile, FileMode.Create, FileAccess.Write);
                //创建压缩流
                compressedStream = new GZipStream(destinationStream, CompressionMode.Compress, true);

                compressedStream.Write(sourceBytes, 0, sourceBytes.Length);

            }
            catch (ApplicationException appEx)
            {
                throw new Exception("压缩文件时发生错误，错误信息：" + appEx.Message);
            }
            finally
            {
                //关闭流
                if (sourceStream != null)
                    sourceStream.Close();

                // The gzip stream must close before destinationStream so its footer is flushed
                // into the file first.
                if (compressedStream != null)
                    compressedStream.Close();

                if (destinationStream != null)
                    destinationStream.Close();
            }
        }
        #endregion
        #region 解压文件
        /// <summary>  
        /// 解压缩一个 gz 文件。  
        /// </summary>  
        /// <param name="gzfileName"></param>  
        /// <param name="ungzfileName"></param>  
        public static void UnCompressStringToFile(string gzfileName, string ungzfileName)
        {
            byte[] data = new byte[4];
            FileStream infile = new FileStream(gzfileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            FileStream outFile = null;
            GZipStream Decompress = new GZipStream(infile, CompressionMode.Decompress, true);
            data = new byte[4];
            try
            {
                // An empty input file writes no output file.
                if (infile.Length > 0)
                {
                    // A gzip file ends with the uncompressed length modulo 2^32 as a little-endian
                    // 32-bit value, e.g. a 10000-byte original ends with 10 27 00 00.
                    infile.Position = infile.Length - 4;
                    infile.Read(data, 0, 4);
                    infile.Position = 0;
                    int FileLen = BitConverter.ToInt32(data, 0);
                    // The extra 100 bytes fit the last Read, which asks for up to 100 bytes at
                    // offset sum; for 250 bytes the buffer is 350 and the final read starts at
                    // 250.
                    byte[] data2 = new byte[FileLen + 100];

                    int sum = 0;
                    int sum0 = 0;
                    while (true)
                    {
                        int len = Decompress.Read(data2, sum, 100);
                        if (len == 0)
                            break;
                        sum += len;
                        sum0 += len;
                    }
                    outFile = new FileStream(ungzfileName, FileMode.Create);
                    outFile.Write(data2, 0, sum0);
                }
            }
            finally
            {
                if (outFile != null)
                    outFile.Close();
                infile.Close();
                Decompress.Close();
            }
        }
        #endregion
        #endregion
        #region RAR压缩文件

        /// <summary>
        ///是否安装了winrar
        /// </summary>
        /// <returns></returns>
        public static bool Exists()
        {
            // WinRAR counts as installed when its App Paths key has a non-empty default value,
            // which holds the exe path.
            RegistryKey rKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\WinRAR.exe");
            return rKey != null && !string.IsNullOrEmpty(Convert.ToString(rKey.GetValue("")));
        }

        /// <summary>
        /// 递归压缩文件
        /// patch---要压缩的文件路径
        /// rarPatch---要压缩的            rar文件包的路径
        /// rarName,要压缩的rar名称
        /// </summary>
        public static void CompressRAR(string patch, string rarPatch, string rarName, string strPassword)
        {
            try
            {
                string rarPath;
                if (!Exists()) throw new FileNotFoundException("WinRAR is not installed");
                RegistryKey rKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\WinRAR.exe");
                object exePath = rKey.GetValue("");
                rarPath = exePath.ToString();
                rKey.Close();
                // Creates the source folder if missing, so an absent path is archived as an empty
                // folder instead of failing.
                Directory.CreateDirectory(patch);
                //command参数如下：
                //a命令追加压缩文件
                //-r 递归压缩子文件
                string command;
                // -p sets the password; each value is quoted so spaces and quotes reach WinRAR as
                // one argument.
                if (strPassword.Length > 0)
                    command = " a   -p" + QuoteArgument(strPassword) + " " + QuoteArgument(rarName) + " " + QuoteArgument(patch) + " -r";
                else
                    command = " a    " + QuoteArgument(rarName) + " " + QuoteArgument(patch) + " -r";

                System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
                startInfo.FileName = rarPath;
                startInfo.Arguments = command;
                startInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                // A relative rarName resolves against rarPatch, the working directory.
                startInfo.WorkingDirectory = rarPatch;

                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.StartInfo = startInfo;
                p.Start();
                // Blocks until WinRAR exits.
                p.WaitForExit();
                p.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 解压文件
        /// </summary>
        /// <param name="unRarPatch">解压后文件放在的路径</param>
        /// <param name="rarPatch">要解压的文件在的路径</param>
        /// <param name="rarName">要解压的文件</param>
        public static string unCompressRAR(string unRarPatch, string rarPatch, string rarName, string strPassword)
        {
            try
            {
                string rarPath;
                if (!Exists()) throw new FileNotFoundException("WinRAR is not installed");
                RegistryKey rKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\WinRAR.exe");
                object exePath = rKey.GetValue("");
                rarPath = exePath.ToString();
                rKey.Close();
                if (!Directory.Exists(unRarPatch))
                {
                    Directory.CreateDirectory(unRarPatch);
                }
                string command;
                // x extracts keeping stored folder paths into unRarPatch; -y answers yes to every
                // prompt, such as overwriting.
                if (strPassword.Length > 0)
                    command = "x -p" + QuoteArgument(strPassword) + " " + QuoteArgument(rarName) + " " + QuoteArgument(unRarPatch) + " -y";
                else
                    command = "x " + QuoteArgument(rarName) + " " + QuoteArgument(unRarPatch) + " -y";
                System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
                startInfo.FileName = rarPath;
                startInfo.Arguments = command;
                startInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                startInfo.WorkingDirectory = rarPatch;

                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.StartInfo = startInfo;
                p.Start();
                p.WaitForExit();
                p.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Returns the target folder itself, not a path inside it.
            return unRarPatch;
        }

        /// <summary>
        /// 判断路径是否位于指定目录之内
        /// </summary>
        private static bool IsInsideFolder(string baseDir, string path)
        {
            // Both paths get exactly one trailing separator, so "C:\out2" is not taken as inside
            // "C:\out", while "C:\out" itself counts as inside; an empty baseDir means the current
            // directory.
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            // Case is ignored, as in Windows paths.
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 将参数加引号，使其作为单个命令行参数传递
        /// </summary>
        private static string QuoteArgument(string value)
        {
            // A null value adds no argument at all, while "" becomes a quoted empty argument.
            if (value == null) return "";
            StringBuilder sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char ch in value)
            {
                if (ch == '\\')
                {
                    backslashes++;
                    continue;
                }
                // Backslashes are literal unless a quote follows; before a quote they are doubled
                // plus one to escape it, e.g. a\"b becomes "a\\\"b".
                if (ch == '"')
                    sb.Append('\\', backslashes * 2 + 1);
                else
                    sb.Append('\\', backslashes);
                sb.Append(ch);
                backslashes = 0;
            }
            // Trailing backslashes are doubled because the closing quote follows, e.g. C:\dir\
            // becomes "C:\dir\\".
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }
        #endregion
    }
}
