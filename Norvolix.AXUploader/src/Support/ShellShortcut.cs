/*
 * Reads a .lnk file into Path, Arguments and Description when constructed, and Save writes those
 * three back. Load walks the header, the optional ID list, the LinkInfo and the strings in the
 * order the flags announce them, and keeps only the local target path and two strings. Save emits
 * a minimal link with just a LinkInfo and the Name and Arguments strings, laid out at the offsets
 * Load reads, so a saved link loads back with the same values.
 */
using System;
using System.IO;
using System.Text;

namespace Norvolix.Support
{
    /// <summary>
    /// Reads and writes shell link (.lnk) files in managed code, after the published Shell Link
    /// Binary File Format: the 76-byte header, the LinkInfo with the target path, and the
    /// string data.
    /// </summary>
    public class ShellShortcut
    {
        const uint HasLinkTargetIDList = 0x01;
        const uint HasLinkInfo = 0x02;
        const uint HasName = 0x04;
        const uint HasRelativePath = 0x08;
        const uint HasWorkingDir = 0x10;
        const uint HasArguments = 0x20;
        const uint IsUnicode = 0x80;
        const uint VolumeIDAndLocalBasePath = 0x01;
        const int HeaderSize = 0x4C;
        static readonly Guid LinkClsid = new Guid("00021401-0000-0000-C000-000000000046");

        readonly string linkPath;

        /// <summary>
        /// Loads the link file if it exists. An unreadable file leaves Path empty.
        /// </summary>
        public ShellShortcut(string linkPath)
        {
            this.linkPath = linkPath;
            Path = Arguments = Description = "";
            if (File.Exists(linkPath))
            {
                try
                {
                    Load();
                }
                catch (Exception)
                {
                    // Only Path is reset; strings already read before the failure keep their
                    // values.
                    Path = "";
                }
            }
        }

        public string Path { get; set; }
        public string Arguments { get; set; }
        public string Description { get; set; }

        void Load()
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(linkPath)))
            {
                if (reader.ReadUInt32() != HeaderSize || new Guid(reader.ReadBytes(16)) != LinkClsid)
                    return;
                uint flags = reader.ReadUInt32();
                // Skips the 52 remaining header bytes: 76, minus the 4-byte size, the 16-byte
                // class id and the 4-byte flags.
                reader.ReadBytes(HeaderSize - 24);
                if ((flags & HasLinkTargetIDList) != 0)
                    reader.ReadBytes(reader.ReadUInt16());

                string target = "";
                if ((flags & HasLinkInfo) != 0)
                {
                    int size = reader.ReadInt32();
                    byte[] info = new byte[size];
                    // Puts the size back in front so that indexes into info equal the offsets
                    // stored in the LinkInfo, which count from its start.
                    BitConverter.GetBytes(size).CopyTo(info, 0);
                    reader.Read(info, 4, size - 4);
                    // Offset 8 holds the LinkInfo flags; offsets 16 and 24 hold where the local
                    // base path and the common path suffix begin, and the target is the two
                    // joined.
                    if ((BitConverter.ToUInt32(info, 8) & VolumeIDAndLocalBasePath) != 0)
                        target = CString(info, BitConverter.ToInt32(info, 16)) + CString(info, BitConverter.ToInt32(info, 24));
                }

                bool unicode = (flags & IsUnicode) != 0;
                if ((flags & HasName) != 0)
                    Description = ReadString(reader, unicode);
                string relative = (flags & HasRelativePath) != 0 ? ReadString(reader, unicode) : "";
                // The strings come in a fixed order, so the working directory must be read even
                // though it is dropped, or Arguments would be read from the wrong place.
                if ((flags & HasWorkingDir) != 0)
                    ReadString(reader, unicode);
                if ((flags & HasArguments) != 0)
                    Arguments = ReadString(reader, unicode);
                // A LinkInfo target wins; a link without one falls back to its relative path.
                Path = target.Length > 0 ? target : relative;
            }
        }

        static string CString(byte[] data, int offset)
        {
            // With no zero byte after offset, end is -1 and GetString throws, which the
            // constructor turns into an empty Path.
            int end = Array.IndexOf(data, (byte)0, offset);
            return Encoding.Default.GetString(data, offset, end - offset);
        }

        static string ReadString(BinaryReader reader, bool unicode)
        {
            int count = reader.ReadUInt16();
            return unicode ? Encoding.Unicode.GetString(reader.ReadBytes(count * 2)) : Encoding.Default.GetString(reader.ReadBytes(count));
        }

        /// <summary>
        /// Writes the link file, replacing any existing one.
        /// </summary>
        public void Save()
        {
            byte[] basePath = Encoding.Default.GetBytes(Path + "\0");
            const int infoHeaderSize = 0x1C;
            const int volumeIdSize = 0x11;
            // LinkInfo header, VolumeID, the zero-terminated path, and one more zero byte for the
            // empty suffix; for Path "C:\a.txt" this is 28 + 17 + 9 + 1 = 55.
            int infoSize = infoHeaderSize + volumeIdSize + basePath.Length + 1;

            using (BinaryWriter writer = new BinaryWriter(File.Create(linkPath)))
            {
                writer.Write(HeaderSize);
                writer.Write(LinkClsid.ToByteArray());
                // No ID list, relative path or working directory, so Load finds the Name string
                // and then the Arguments string right after the LinkInfo.
                writer.Write(HasLinkInfo | HasName | HasArguments | IsUnicode);
                // Attributes, times, size, icon, show command, hot key and reserved fields.
                writer.Write(new byte[HeaderSize - 24]);

                writer.Write(infoSize);
                writer.Write(infoHeaderSize);
                writer.Write(VolumeIDAndLocalBasePath);
                // VolumeID follows the 28-byte LinkInfo header and the base path follows the
                // VolumeID. There is no network link (0), and the suffix offset infoSize - 1
                // points at the final zero byte, giving an empty suffix.
                writer.Write(infoHeaderSize);
                writer.Write(infoHeaderSize + volumeIdSize);
                writer.Write(0);
                writer.Write(infoSize - 1);
                // VolumeID: a fixed drive with no serial number and an empty label.
                writer.Write(volumeIdSize);
                writer.Write(3);
                writer.Write(0);
                writer.Write(0x10);
                writer.Write((byte)0);
                writer.Write(basePath);
                writer.Write((byte)0);

                WriteString(writer, Description);
                WriteString(writer, Arguments);
                // Four zero bytes end the extra-data section, which Load never reaches.
                writer.Write(0);
            }
        }

        static void WriteString(BinaryWriter writer, string text)
        {
            text = text ?? "";
            writer.Write((ushort)text.Length);
            writer.Write(Encoding.Unicode.GetBytes(text));
        }
    }
}
