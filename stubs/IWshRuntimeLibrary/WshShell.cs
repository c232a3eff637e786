// Stand-in for WshShell and WshShortcut of the Windows Script Host (IWshRuntimeLibrary): a
// shortcut's TargetPath is read from the .lnk file's link-info block (its local base path and
// common path suffix). Links with no local target (folders of the shell namespace, network-only
// links) give an empty TargetPath, as the script host does for them.
using System;
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
    public class WshShell
    {
        /// <summary>
        /// Opens the shortcut at the given path; the caller casts the result to WshShortcut.
        /// </summary>
        public object CreateShortcut(string pathLink)
        {
            return new WshShortcut(pathLink);
        }
    }

    public class WshShortcut
    {
        private const int HasLinkTargetIDList = 0x1;
        private const int HasLinkInfo = 0x2;

        public WshShortcut(string fullName)
        {
            TargetPath = string.Empty;
            if (File.Exists(fullName))
            {
                TargetPath = ReadTarget(File.ReadAllBytes(fullName));
            }
        }

        public string TargetPath { get; private set; }

        private static string ReadTarget(byte[] lnk)
        {
            try
            {
                // Shell link header: size 0x4C, flags at 0x14.
                if (lnk.Length < 0x4C || BitConverter.ToInt32(lnk, 0) != 0x4C)
                {
                    return string.Empty;
                }
                int flags = BitConverter.ToInt32(lnk, 0x14);
                int pos = 0x4C;
                if ((flags & HasLinkTargetIDList) != 0)
                {
                    pos += 2 + BitConverter.ToUInt16(lnk, pos);
                }
                if ((flags & HasLinkInfo) == 0)
                {
                    return string.Empty;
                }
                int headerSize = BitConverter.ToInt32(lnk, pos + 4);
                int infoFlags = BitConverter.ToInt32(lnk, pos + 8);
                if ((infoFlags & 0x1) == 0)
                {
                    return string.Empty; // no local volume and base path
                }
                string basePath;
                string suffix;
                if (headerSize >= 0x24)
                {
                    basePath = ReadUnicode(lnk, pos + BitConverter.ToInt32(lnk, pos + 0x1C));
                    suffix = ReadUnicode(lnk, pos + BitConverter.ToInt32(lnk, pos + 0x20));
                }
                else
                {
                    basePath = ReadAnsi(lnk, pos + BitConverter.ToInt32(lnk, pos + 0x10));
                    suffix = ReadAnsi(lnk, pos + BitConverter.ToInt32(lnk, pos + 0x18));
                }
                return basePath + suffix;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        private static string ReadAnsi(byte[] data, int start)
        {
            int end = Array.IndexOf(data, (byte)0, start);
            return Encoding.Default.GetString(data, start, end - start);
        }

        private static string ReadUnicode(byte[] data, int start)
        {
            int end = start;
            while (data[end] != 0 || data[end + 1] != 0)
            {
                end += 2;
            }
            return Encoding.Unicode.GetString(data, start, end - start);
        }
    }
}
