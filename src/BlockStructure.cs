/*
 * Opens a file read-only and turns consecutive byte blocks into structs, one block for each call
 * to Reading. FetchRecType looks at the next byte without consuming it, so a caller can choose the
 * struct type before reading. The reader and the stream stay open until Dispose.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Mitavel.Enos
{
    public class BlockStructure:IDisposable
    {
        private FileStream fs = null;
        private BinaryReader br = null;       

        public BlockStructure(string filePath)
        {
            // A path that does not exist raises FileNotFoundException, so a constructed instance
            // always holds an open reader.
            if (!File.Exists(filePath))
            {
                Debug.Fail("路径名不能为空");
                throw new FileNotFoundException("路径名不能为空", filePath);
            }
            else
            {
                fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                // Latin1 maps each byte to one char, so PeekChar gives the raw next byte value
                // from 0 to 255, or -1 at the end of the file.
                br = new BinaryReader(fs, Encoding.Latin1);
            }
        }

        public int FetchRecType()
        {
            return br.PeekChar();
        }

        public void Dispose()
        {
            if (br != null)
            {
                br.Close();
                br = null;
            }
            if (fs != null)
            {
                fs.Close();
                fs = null;
            }
        }

        public T Reading<T>()
        {
            // The block length is the struct's marshalled size, for example 64 bytes for AdmRec;
            // near the end of the file fewer bytes may come back.
            byte[] tb = br.ReadBytes(Marshal.SizeOf(typeof(T)));
            return (T)this.Bytes2Struct(tb, typeof(T));
        }

        private object Bytes2Struct(byte[] rawdatas, Type anytype)
        {
            int size = Marshal.SizeOf(anytype);

            IntPtr ip = Marshal.AllocHGlobal(size);
            // When fewer bytes arrived than the struct needs, the buffer is zeroed first, so the
            // fields past the data read as zero.
            if (size > rawdatas.Length)
            {
                byte[] tb = new byte[size];
                Marshal.Copy(tb, 0, ip, size);
            }
            Marshal.Copy(rawdatas, 0, ip, rawdatas.Length);

            // The struct is built from the buffer before it is freed, because PtrToStructure reads
            // that memory.
            object rt = Marshal.PtrToStructure(ip, anytype);
            Marshal.FreeHGlobal(ip);
            return rt;
        }
        
    }
}
