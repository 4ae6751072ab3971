using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using System.Windows;
using System.Xml.Serialization;
using System.Media;

namespace Obberen.Util.Clipboard
{
    public class ClipboardHelper
    {


        public static bool EmptyClipboard()
        {
            return Win32ClipboardAPI.EmptyClipboard();
        }

        public static bool SetClipboard(ReadOnlyCollection<DataClip> clipData)
        {
            if (!Win32ClipboardAPI.OpenClipboard(System.IntPtr.Zero))
                return false;

            ClipboardHelper.EmptyClipboard();

            var enumerator = clipData.GetEnumerator();
            while (enumerator.MoveNext())
            {
                DataClip clip = enumerator.Current;

                //
                // We first need to allocate memory that will be globally addressable,
                // write the data to it, and unlock it before passing the data off to
                // the clipboard. The clipboard will be responsible for the data itself
                // after that.
                //


                // we need some unmanaged memory. this is handed off to the clipboard later on. malloc, calloc etc won't work
                // GMEM_MOVEABLE | GMEM_DDESHARE
                IntPtr unmanagedHandle = Win32MemoryAPI.GlobalAlloc(0x2002u, clip.Size);
                
                // lock and get pointer
                IntPtr globalLockHandle = Win32MemoryAPI.GlobalLock(unmanagedHandle);

                // copy data into the unmanaged memory
                if (clip.Size.ToUInt32() > 0)
                    Marshal.Copy(clip.Buffer, 0, globalLockHandle, clip.Buffer.GetLength(0));

                //
                // NOTE: The docs say to unlock the memory once it has been written to, 
                // and we should not free it. The clipboard will take care of that after
                // it is populated.
                //
                Win32MemoryAPI.GlobalUnlock(unmanagedHandle);

                // add the data to the clipboard, under the number its format's name has in this session
                Win32ClipboardAPI.SetClipboardData(clip.Format >= 0xC000 ? Win32ClipboardAPI.RegisterClipboardFormat(clip.FormatName) : clip.Format, unmanagedHandle);
            }



            Win32ClipboardAPI.CloseClipboard();

            return true;
        }

        public static void SaveToFile(ReadOnlyCollection<DataClip> clipData, string clipName)
        {
            IEnumerator<DataClip> enumer = clipData.GetEnumerator();

            int i = 0;
            if (Directory.Exists(clipName))
                Directory.Delete(clipName, true);
            DirectoryInfo inf = Directory.CreateDirectory(clipName);

            while (enumer.MoveNext())
            {
                XmlSerializer srlz = new XmlSerializer(typeof(DataClip));
                using (StreamWriter wr = new StreamWriter((inf.FullName + "\\" + i.ToString() + ".cli"), false))
                {
                    srlz.Serialize(wr, enumer.Current);
                }


                i++;
            }
        }

        private static ReadOnlyCollection<DataClip> ReadFromFile(string clipName)
        {
            List<DataClip> data = new List<DataClip>();

            if (Directory.Exists(clipName))
            {
                DirectoryInfo inf = new DirectoryInfo(clipName);

                for (int x = 0; x < inf.GetFiles().GetLength(0); x++)
                {
                    XmlSerializer srlz = new XmlSerializer(typeof(DataClip));
                    FileInfo file = new FileInfo(inf.FullName + "\\" + x.ToString() + ".cli");
                    using (FileStream fs = file.Open(FileMode.Open))
                    {
                        data.Add((DataClip)srlz.Deserialize(fs));
                    }
                }
            }
            
            
            return new ReadOnlyCollection<DataClip>(data);
        }


        public static void Serialize(string clipName)
        {
            SaveToFile(GetClipboard(), clipName);
        }


        public static bool Deserialize(string clipName)
        {
            return SetClipboard(ReadFromFile(clipName));
        }

        public static ReadOnlyCollection<DataClip> GetClipboard()
        {
            List<DataClip> clipData = new List<DataClip>();

            if (!Win32ClipboardAPI.OpenClipboard(System.IntPtr.Zero))
                return new ReadOnlyCollection<DataClip>(clipData);

            // enumerate each format on the clipboard
            uint currentFmt = 0;
            while ((currentFmt = Win32ClipboardAPI.EnumClipboardFormats(currentFmt)) != 0)
            {
                // get the name of the clipboard format, by which a registered format is found again
                // store the format and the name

                string clipboardFormatName = "0";
                if (currentFmt > 14)
                {
                    StringBuilder ptrSb = new StringBuilder(100);
                    if (Win32ClipboardAPI.GetClipboardFormatName(currentFmt, ptrSb, 100) > 0)
                        clipboardFormatName = ptrSb.ToString();
                }
                // get the data buffer associates with the current format
                IntPtr dataPtr = Win32ClipboardAPI.GetClipboardData(currentFmt);
                if (dataPtr != System.IntPtr.Zero)
                {

                    // lock the buffer and gather the data -- only do this if there
                    // is a buffer!
                    UIntPtr dataSize = Win32MemoryAPI.GlobalSize(dataPtr);
                    IntPtr dataPtrLock = Win32MemoryAPI.GlobalLock(dataPtr);
                    byte[] data;

                    // if this is an actual piece of data -- it might actually contain
                    // a valid handle but no size, in which case CopyMemory will fail
                    // because NULL was passed as the destination
                    if (dataSize.ToUInt32() > 0)
                    {
                        data = new byte[dataSize.ToUInt32()];
                        int dataSizeI = Convert.ToInt32(dataSize.ToString());
                        // copy the data from the unmanaged heap into an instance on the 
                        // managed heap
                        Marshal.Copy(dataPtrLock, data, 0, dataSizeI);
                    }
                    else
                        data = new byte[0];
                    Win32MemoryAPI.GlobalUnlock(dataPtr);

                    DataClip dat = new DataClip(currentFmt, clipboardFormatName, data);
                    dat.FormatName = clipboardFormatName;
                    clipData.Add(dat);
                }
            }

            Win32ClipboardAPI.CloseClipboard();

            return new ReadOnlyCollection<DataClip>(clipData);
        }
    }

    [Serializable()]
    public class DataClip
    {
        private uint format;
        private string formatName;
        private byte[] buffer;
        private int size;

        public uint Format
        {
            get { return format; }
            set { format = value; }
        }

        public string FormatName
        {
            get { return formatName; }
            set { formatName = value; }
        }

        public byte[] Buffer
        {
            get { return buffer; }
            set { buffer = value; }
        }

        public UIntPtr Size
        {
            get 
            {
                if (buffer != null)
                    return new UIntPtr(Convert.ToUInt32(buffer.GetLength(0)));
                return new UIntPtr(Convert.ToUInt32(size)); 
            }
        }

        public DataClip(uint format, string formatName, byte[] buffer)
        {
            this.format = format;
            this.formatName = formatName;
            this.buffer = buffer;
            this.size = 0;
        }

        public DataClip()
        {

        }
    }

}
