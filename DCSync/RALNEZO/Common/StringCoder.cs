using System.Text;

namespace RALNEZO.Common
{
    /// <summary>
    /// 字符串与字节之间的编码转换
    /// </summary>
    public class StringCoder
    {
        public enum EncodingMothord
        {
            Default
        }

        private Encoding _encoding;

        public StringCoder(EncodingMothord mothord)
        {
            // The enum has only Default, so the argument never changes the encoding; bytes read
            // back correctly only where Encoding.Default is the same.
            _encoding = Encoding.Default;
        }

        public byte[] GetEncodingBytes(string str)
        {
            return _encoding.GetBytes(str);
        }

        public string GetEncodingString(byte[] bytes)
        {
            return _encoding.GetString(bytes);
        }
    }
}
