using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;

namespace RALNEZO.Common
{
    /// <summary>
    /// Ini文件读写访问类
    /// </summary>
    public static class IniFileAccess
    {
        public const int MAX_PATH = 16384;
        public const string FILE_NAME = ".\\Config.ini";
        /// <summary>
        /// 写Ini的类功能永久存储信息
        /// </summary>
        /// <param name="lpApplicationName">程序名称</param>
        /// <param name="lpKeyName">信息索引</param>
        /// <param name="nDefault">默认值</param>
        /// <param name="lpFileName">文件名</param>
        /// <returns>返回信息值</returns>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileInt(string lpApplicationName, string lpKeyName, int nDefault, string lpFileName);

        /// <summary>
        /// 写Ini的类功能永久存储信息
        /// </summary>
        /// <param name="lpApplicationName">程序名称</param>
        /// <param name="lpKeyName">信息索引</param>
        /// <param name="lpDefault">默认值</param>
        /// <param name="lpReturnedString">返回信息</param>
        /// <param name="nSize"></param>
        /// <param name="lpFileName">文件名</param>
        /// <returns></returns>
        [DllImport("kernel32")]
        private static extern bool GetPrivateProfileString(string lpApplicationName, string lpKeyName, string lpDefault, System.Text.StringBuilder lpReturnedString, int nSize, string lpFileName);

        /// <summary>
        /// 写Ini的类功能永久存储信息
        /// </summary>
        /// <param name="lpApplicationName">程序名称</param>
        /// <param name="lpKeyName">信息索引</param>
        /// <param name="lpString"></param>
        /// <param name="lpFileName">文件名</param>
        /// <returns></returns>
        [DllImport("kernel32")]
        private static extern bool WritePrivateProfileString(string lpApplicationName, string lpKeyName, string lpString, string lpFileName);

        /// <summary>
        /// 写Ini的类功能永久存储信息
        /// </summary>
        /// <param name="lpAppName"></param>
        /// <param name="lpReturnedString"></param>
        /// <param name="nSize"></param>
        /// <param name="lpFileName"></param>
        /// <returns></returns>
        [DllImport("kernel32")]
        private static extern bool GetPrivateProfileSection(string lpAppName, string lpReturnedString, int nSize, string lpFileName);

        /// <summary>
        /// 写Ini的类功能永久存储信息
        /// </summary>
        /// <param name="lpAppName"></param>
        /// <param name="lpString"></param>
        /// <param name="lpFileName"></param>
        /// <returns></returns>
        [DllImport("kernel32")]
        private static extern bool WritePrivateProfileSection(string lpAppName, string lpString, string lpFileName);
        /// <summary>
        /// 读Ini文件的int值
        /// </summary>
        /// <param name="cfgmenu">目录</param>
        /// <param name="cfgname">名</param>
        /// <returns>读到的值</returns>
        public static Int32 LoadConfigInt(string cfgmenu, string cfgname)
        {
            if (File.Exists(FILE_NAME))
            {
                return GetPrivateProfileInt(cfgmenu, cfgname, 0, FILE_NAME);
            }
            else
            {
                return (-1);
            }
        }

        /// <summary>
        /// 读Ini文件
        /// </summary>
        /// <param name="cfgmenu">目录</param>
        /// <param name="cfgname">名</param>
        /// <returns>值</returns>
        public static String LoadConfigString(string cfgmenu, string cfgname)
        {
            if (File.Exists(FILE_NAME))
            {
                StringBuilder sb = new StringBuilder(MAX_PATH);
                GetPrivateProfileString(cfgmenu, cfgname, "", sb, sb.Capacity, FILE_NAME);
                return sb.ToString();
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// 写Ini文件
        /// </summary>
        /// <param name="cfgmenu">目录</param>
        /// <param name="cfgname">名</param>
        /// <param name="cfgval">值</param>
        /// <returns>返回true成功否则false失败</returns>
        public static bool SaveConfig(string cfgmenu, string cfgname, string cfgval)
        {
            return WritePrivateProfileString(cfgmenu, cfgname, cfgval, FILE_NAME);
        }

        /// <summary>
        /// 读Ini文件的int值
        /// </summary>
        /// <param name="FILE_NAME">ini文件</param>
        /// <param name="cfgmenu">目录</param>
        /// <param name="cfgname">名</param>
        /// <returns>读到的值</returns>
        public static Int32 LoadConfigInt(string FILE_NAME, string cfgmenu, string cfgname)
        {
            if (File.Exists(FILE_NAME))
            {
                return GetPrivateProfileInt(cfgmenu, cfgname, 0, FILE_NAME);
            }
            else
            {
                return (-1);
            }
        }

        /// <summary>
        /// 读Ini文件
        /// </summary>
        /// <param name="FILE_NAME">ini文件</param>
        /// <param name="cfgmenu">目录</param>
        /// <param name="cfgname">名</param>
        /// <returns>值</returns>
        public static String LoadConfigString(string FILE_NAME, string cfgmenu, string cfgname)
        {
            if (File.Exists(FILE_NAME))
            {
                StringBuilder sb = new StringBuilder(MAX_PATH);
                GetPrivateProfileString(cfgmenu, cfgname, "", sb, sb.Capacity, FILE_NAME);
                return sb.ToString();
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// 写Ini文件
        /// </summary>
        /// <param name="FILE_NAME">ini文件</param>
        /// <param name="cfgmenu">目录</param>
        /// <param name="cfgname">名</param>
        /// <param name="cfgval">值</param>
        /// <returns>返回true成功否则false失败</returns>
        public static bool SaveConfig(string FILE_NAME, string cfgmenu, string cfgname, string cfgval)
        {
            return WritePrivateProfileString(cfgmenu, cfgname, cfgval, FILE_NAME);
        }


    }
}
