/*
 * Defines a fixed-layout record that is filled by marshalling raw bytes; the MarshalAs sizes fix
 * its unmanaged size at 64 bytes.
 */
using System.Runtime.InteropServices;

namespace Mitavel.Enos
{
    public struct AdmRec
    {
        public byte RecType;
        public byte FormatNo;
        public byte year;
        public byte month;
        public byte day;
        public byte hour;
        public byte minute;
        public byte second;
        public byte decisecond;
        /// <summary>
        /// Marshalled as exactly 23 inline bytes, so the fields after it keep fixed offsets.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst =23)]
        public byte[] BscDes;
        public byte RecArea;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
        public byte[] filler0;
        /// <summary>
        /// The nine single-byte fields and the 23-, 1- and 7-byte blocks come to 40 bytes, so this
        /// short starts at offset 40.
        /// </summary>
        public short RecInf;
        public byte     RecTrigEvent ;
        public byte     TypeofRec   ;
        public ushort       CellP       ;
        public byte     TimeWin    ;
        public byte     DurTime    ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[]       filler1    ;
    }
}
