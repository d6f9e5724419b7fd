/*
 * Declares five record structs whose marshaled form under default sequential layout is 64 bytes
 * each. Each record starts with a RecType byte at offset 0. ByValArray attributes give every array
 * field a fixed inline length, so each total size stays constant. Filler fields keep every 2-byte
 * field on an even offset, so the marshaler adds no implicit padding.
 */
using System;
using System.Runtime.InteropServices;

namespace Mitavel.Enos
{
    #region Record Structs

    /// <summary>
    /// Layout traced: 8 bytes of type and timestamp, then EventCode at 8 and CauseCode at 10.
    /// DisChanTN sits at 36, filler3 spans 37–59, ConnRefOld is at 60, ConnRef at 62 and EDataAdd
    /// at 63, giving 64 bytes.
    /// </summary>
    public struct EventRec
    {
        public byte RecType;
        public byte year;
        public byte month;
        public byte day;
        public byte hour;
        public byte minute;
        public byte second;
        public byte decisecond;
        public short EventCode;
        public short CauseCode;
        public byte ChanDesSC;
        /// <summary>
        /// Occupies offsets 13–14 inline, so when the struct is marshaled back to unmanaged memory
        /// the managed array must hold exactly 2 elements.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] filler0;
        public byte SNTNS;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] TSCHS;
        public short MulAllocS;
        public byte ChanDesTC;
        public byte filler1;
        public byte SpeechVer;
        public byte SNTNT;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] TSCHT;
        public short MulAllocT;
        public ushort CPTRSC;
        public ushort CPTRTC;
        public byte MsLevel;
        public byte MsFreq;
        public byte filler2;
        public byte FirstEvent;
        public byte DisChanTN;

        /// <summary>
        /// Covers offsets 37–59 so that ConnRefOld lands on the even offset 60.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 23)]
        public byte[] filler3;
        public short ConnRefOld;
        public byte ConnRef;
        public byte EDataAdd;

    };

    /// <summary>
    /// Seven 4-byte groups of CellP, RankValue and RankType fill offsets 2–29, and the seven CCode
    /// values fill 30–43. HighHORate is at 44, filler1 spans 45–61, and ConnRef is at 62, giving 64
    /// bytes.
    /// </summary>
    public struct EventRecAddit
    {
        public byte RecType;
        public byte filler0;
        public ushort CellP1;
        public byte RankValue1;
        public byte RankType1;
        public ushort CellP2;
        public byte RankValue2;
        public byte RankType2;
        public ushort CellP3;
        public byte RankValue3;
        public byte RankType3;
        public ushort CellP4;
        public byte RankValue4;
        public byte RankType4;
        public ushort CellP5;
        public byte RankValue5;
        public byte RankType5;
        public ushort CellP6;
        public byte RankValue6;
        public byte RankType6;
        public ushort CellP7;
        public byte RankValue7;
        public byte RankType7;
        public Int16 CCode11;
        public Int16 CCode22;
        public Int16 CCode33;
        public Int16 CCode44;
        public Int16 CCode55;
        public Int16 CCode66;
        public Int16 CCode77;
        public byte HighHORate;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
        public byte[] filler1;
        public byte ConnRef;
        public byte filler2;
    };

    /// <summary>
    /// Uses the same first 8 bytes as EventRec. TypeFreq is at 8, FreqInf spans 10–27, MsAllocLen
    /// is at 28 and MsAlloc spans 29–36. filler1 spans 37–61 and puts the 2-byte ConnRef at offset
    /// 62.
    /// </summary>
    public struct HopRec
    {
        public byte RecType;

        public byte year;
        public byte month;
        public byte day;
        public byte hour;
        public byte minute;
        public byte second;
        public byte decisecond;
        public byte TypeFreq; // тип частоты
        public byte filler0;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public byte[] FreqInf; // информация о частотах

        /// <summary>
        /// MsAlloc reserves 8 inline bytes whatever value this length holds.
        /// </summary>
        public byte MsAllocLen; // длина информации о последовательности перескоков
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] MsAlloc; // массив частот последовательности перескоков

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 25)]
        public byte[] filler1;
        public short ConnRef;

    };


    /// <summary>
    /// The header fields fill offsets 0–23, with NumCell at 22. Six 6-byte groups of CellP, RxLevN,
    /// RankValue and RankType then span 24–59, followed by CellPStatu at 60 and ConnRef at 62.
    /// </summary>
    public struct MeaRec
    {
        public byte RecType;
        public byte TNCT;
        public Int16 Counter;

        public byte MeaRes;
        public byte InfStat;
        public Int16 subUplink;
        public Int16 powerLevel;
        public Int16 timingAdv;
        public byte SpeechQIndex;
        public byte RxLevFulS;
        public Int16 subSC;
        public Int16 LocVal;
        public Int16 RegState;
        public byte PathLssFu;
        public byte PathLssSu;
        public Int16 NumCell;
        public ushort CellP1;
        public Int16 RxLevN1;
        public byte RankValue1;
        public byte RankType1;
        public ushort CellP2;
        public Int16 RxLevN2;
        public byte RankValue2;
        public byte RankType2;
        public ushort CellP3;
        public Int16 RxLevN3;
        public byte RankValue3;
        public byte RankType3;
        public ushort CellP4;
        public Int16 RxLevN4;
        public byte RankValue4;
        public byte RankType4;
        public ushort CellP5;
        public Int16 RxLevN5;
        public byte RankValue5;
        public byte RankType5;
        public ushort CellP6;
        public Int16 RxLevN6;
        public byte RankValue6;
        public byte RankType6;
        public byte CellPStatu;
        /// <summary>
        /// Keeps the 2-byte ConnRef on the even offset 62, so the record ends exactly at 64 bytes.
        /// </summary>
        public byte filler0;
        public Int16 ConnRef;
    }

    /// <summary>
    /// CellCount is at 2, followed by five 12-byte groups spanning 4–63, each a 2-byte CellP and a
    /// 10-byte CGI. Because 12 is even, every CellP stays 2-byte aligned.
    /// </summary>
    public struct TransRec
    {
        public byte RecType;
        public byte filler0;
        public Int16 CellCount;

        public ushort CellP1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] CGI1;

        public ushort CellP2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] CGI2;

        public ushort CellP3;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] CGI3;

        public ushort CellP4;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] CGI4;

        public ushort CellP5;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] CGI5;
    }
    #endregion
}
