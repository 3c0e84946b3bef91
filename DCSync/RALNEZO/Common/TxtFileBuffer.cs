/*
 * Collects encoded text in a fixed byte array and appends it to a file in chunks. BeginSave
 * creates or truncates the file and wraps the array in a memory stream. SaveTxt encodes each
 * string, first flushing the buffered bytes to the file's end when the new bytes would not fit.
 * EndSave writes the rest and closes both streams. Calls must run BeginSave, then SaveTxt, then
 * EndSave.
 */
using System;
using System.IO;
namespace RALNEZO.Common
{
	public class TxtFileBuffer
	{
		#region Define
		public const int DefaultBufferSize = 1024 * 100;//默认大小：100KB
		private byte[] _buffer;
		private FileStream _fileStream;
		private int _bufferSize=0;
		private int _availableCount =0;
		private MemoryStream _memoryStream=null;
		public string FileName="";
		private StringCoder _coder=new StringCoder(StringCoder.EncodingMothord.Default);
		#endregion

		#region Constructor
		public TxtFileBuffer()
		{
			_bufferSize=DefaultBufferSize;
			_buffer =new byte[_bufferSize];
		}
		public TxtFileBuffer(int bufferSize)
		{
			_bufferSize=bufferSize;
			_buffer=new byte[_bufferSize];
		}

		public TxtFileBuffer(int bufferSize,string filename)
		{
			_bufferSize=bufferSize;
			_buffer=new byte[_bufferSize];
			FileName=filename;
		}
		#endregion

		#region Property
		public byte[] Buffer
		{
			get{return _buffer;}
		}
		public int BufferSize
		{
			get{return _bufferSize;}
		}
	
		public int AvailableCount
		{
			get{return _availableCount;}
			set{_availableCount=value;}
		}
		#endregion

		#region Function
		public void BeginSave()
		{
			_memoryStream =new MemoryStream(_buffer,0,_buffer.Length,true);
			_availableCount=0;
			_fileStream=new FileStream(FileName,FileMode.Create,FileAccess.ReadWrite,FileShare.Read,512*1024, false);
		}
		public void EndSave()
		{
			if(_availableCount>0)
			{
				_fileStream.Seek(0,SeekOrigin.End);
				_fileStream.Write(_buffer, 0, _availableCount);
				_availableCount=0;
			}

			_fileStream.Close();
			_memoryStream.Close();
		}

		public bool SaveTxt(string txt)
		{
			byte[] encodingBytes=_coder.GetEncodingBytes(txt);
			bool hasSpaceLeft=_bufferSize-_availableCount>=encodingBytes.Length;
			if(!hasSpaceLeft)
			{
				_fileStream.Seek(0,SeekOrigin.End);
				_fileStream.Write(_buffer, 0, _availableCount);
				// Rewinding lets the next write overwrite the flushed bytes from the start of the
				// buffer.
				_memoryStream.Position=0;
				_availableCount=0;
			}
			hasSpaceLeft=_bufferSize-_availableCount>=encodingBytes.Length;
			// After a flush the whole buffer is free, so this fails only when one string encodes
			// to more bytes than the buffer size, such as 150KB of text against the default 100KB.
			if(!hasSpaceLeft)throw new Exception("本次保存的内容已经超过缓存区的大小！");
			_memoryStream.Write(encodingBytes, 0, encodingBytes.Length );
			_availableCount+=encodingBytes.Length;
			return true;
		}
		#endregion
	}
}
