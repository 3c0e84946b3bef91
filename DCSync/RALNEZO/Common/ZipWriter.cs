/*
 * Packs a data file into a zip archive, optionally password-protected, preceded by an XML entry
 * that describes the data's format. The constructor creates the target file, writes the serialized
 * DataFileInfo as the first entry and leaves the data entry open, so every later Write or
 * PutRALNEZODataFile call lands in the data entry. RALNEZOZipConfig supplies the entry names and
 * the copy buffer size.
 */
using System.IO ;

using ICSharpCode.SharpZipLib.Zip;
using RALNEZO.Interface ;

namespace RALNEZO.Common
{
	/// <summary>
	/// Writes a zip archive whose first entry is the XML format description and whose second is the
	/// data file. The constructor opens both entries, so call PutRALNEZODataFile or Write, then Finish,
	/// then Close.
	/// </summary>
	public class ZipWriter
	{
		private DataFileInfo _fileInfo = null;
		private string _destZipFileName;
		private string _password;
		private FileStream _zipFile;

		private ZipOutputStream _zipStream;
		
		public ZipWriter(DataFileInfo fileInfo,string destZipFileName,string password)
		{
			if (string.IsNullOrEmpty(destZipFileName))
			{
				throw new System.IO.FileNotFoundException("文件名不能为空！");
			}
			_fileInfo = fileInfo ;
			_destZipFileName = destZipFileName ;
			_password = password ;
			_zipFile = System.IO.File.Create(_destZipFileName);
			_zipStream = new ZipOutputStream(_zipFile);

			// Level 6 sits in the middle of the 0-9 deflate scale; an empty password leaves the
			// archive unencrypted.
			_zipStream.SetLevel(6);
			if(_password.Length > 0)
				_zipStream.Password = _password ;

			// The format entry must be written before the data entry is opened, because each
			// PutNextEntry ends the entry written before it.
			PutRALNEZOFormatInfo();
			PutRALNEZODataEntry();
		}

		private void PutNextEntry(string entryName)
		{
			ZipEntry entry =new ZipEntry(entryName);
			_zipStream.PutNextEntry(entry);
		}

		private void PutRALNEZODataEntry()
		{
			ZipEntry entry =new ZipEntry(RALNEZOZipConfig.DataEntryName);
			_zipStream.PutNextEntry(entry);
		}

		public void PutRALNEZODataFile(string fileName)
		{
			WriteFromFile(fileName);
		}

		private void PutRALNEZOFormatInfo()
		{
			ZipEntry entry =new ZipEntry(RALNEZOZipConfig.DataFormatEntryName);
			_zipStream.PutNextEntry(entry);
			StringCoder sHelper = new StringCoder(StringCoder.EncodingMothord.Default);
			byte[] formatBytes =sHelper.GetEncodingBytes(Serializer.XmlSerialize(_fileInfo));
			Write(formatBytes , 0 , formatBytes.Length);
		}

		public void Write(byte[] buffer, int offset, int length)
		{
			_zipStream.Write(buffer,offset,length);
		}

		private void WriteFromFile(string fileName)
		{
			if (!File.Exists(fileName))
			{
				throw new FileNotFoundException("The specified file " +fileName + " could not be found. Zipping aborderd");
			}
			
			FileStream FStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);

			try
			{
				byte[] localBuffer = new byte[RALNEZOZipConfig.ZipBufferSize]; 
				int localBytes =0;
				// Copies in chunks of ZipBufferSize (24576 bytes); the last chunk writes only the
				// bytes actually read, and an empty file adds nothing.
				while ((localBytes = FStream.Read(localBuffer,0,localBuffer.Length)) > 0)
				{
					Write(localBuffer,0,localBytes);
				}
			}
			finally
			{
				FStream.Close();
			}
		}	

		public void Finish()
		{
			// Finish writes the zip central directory but leaves the underlying file stream open,
			// so Close is still needed afterwards.
			if (_zipStream != null)
				_zipStream.Finish();
        }
		public void Close()
		{
			if (_zipStream != null)
				_zipStream.Close();
			if (_zipFile != null)
				_zipFile.Close();
		}
	}

	public class RALNEZOZipConfig
	{
		public static string DataEntryName = "data.txt";
		public static string DataFormatEntryName = "format.xml";
		public static int ZipBufferSize = 4096*6;
	}

}
