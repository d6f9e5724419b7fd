/*
 * Tests BlockStructure against temporary files built from 64-byte slots whose bytes encode their
 * own offsets, so every field read back shows where in the record it came from. WriteFile records
 * each temp path and Dispose deletes them when the test ends. The tests cover walking a file by
 * peeking types and then reading records, and the field offsets of all six layouts. They also
 * cover zero-filling of a truncated last record and how a missing path is reported through
 * Debug.Fail before the constructor throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Mitavel.Enos.Tests
{
    public class BlockStructureTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test and disposes it afterwards, so each test
        /// removes only its own files.
        /// </summary>
        private readonly List<string> files = new List<string>();

        public void Dispose()
        {
            foreach (string file in files)
                File.Delete(file);
        }

        /// <summary>
        /// One 64-byte slot whose byte at each offset is first plus the offset, so a field's value
        /// tells where it was read from.
        /// </summary>
        private static byte[] Slot(byte first)
        {
            byte[] slot = new byte[64];
            for (int i = 0; i < slot.Length; i++)
                slot[i] = (byte)(first + i);
            return slot;
        }

        private string WriteFile(params byte[][] parts)
        {
            // GetTempFileName creates an empty file, and FileMode.Create truncates it before the
            // parts are written back to back with no padding.
            string path = Path.GetTempFileName();
            files.Add(path);
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                foreach (byte[] part in parts)
                    fs.Write(part, 0, part.Length);
            }
            return path;
        }

        private static T ReadOne<T>(string path)
        {
            // Each call opens the file afresh, so every layout is read from the first slot.
            using (BlockStructure bs = new BlockStructure(path))
            {
                return bs.Reading<T>();
            }
        }

        [Fact]
        public void WalkingAFileReadsEachRecordAfterPeekingItsType()
        {
            // 0xF0 0xF1 is no UTF-8 character: the peek must still give the byte, not a decoded char.
            byte[] adm = Slot(0x01), evt = Slot(0x02), mea = Slot(0xF0);
            using (BlockStructure bs = new BlockStructure(WriteFile(adm, evt, mea)))
            {
                Assert.Equal(0x01, bs.FetchRecType());
                // A second peek gives the same code, showing FetchRecType does not advance;
                // Reading then consumes the whole slot, type byte included.
                Assert.Equal(0x01, bs.FetchRecType());
                AdmRec a = bs.Reading<AdmRec>();
                Assert.Equal(0x01, a.RecType);
                Assert.Equal(BitConverter.ToUInt16(adm, 44), a.CellP);

                Assert.Equal(0x02, bs.FetchRecType());
                EventRec e = bs.Reading<EventRec>();
                Assert.Equal(0x02, e.RecType);
                Assert.Equal(BitConverter.ToInt16(evt, 8), e.EventCode);

                Assert.Equal(0xF0, bs.FetchRecType());
                Assert.Equal(0xF0, bs.FetchRecType());
                MeaRec m = bs.Reading<MeaRec>();
                Assert.Equal(0xF0, m.RecType);
                Assert.Equal(BitConverter.ToInt16(mea, 62), m.ConnRef);

                // After three full slots nothing is left to peek, so the result is -1.
                Assert.Equal(-1, bs.FetchRecType());
            }
        }

        [Fact]
        public void EachLayoutHasItsFieldsAtTheOffsetsItsCommentsGive()
        {
            // With first 0 every byte equals its offset, so a one-byte field reading 32 sits at
            // offset 32, and a two-byte field is rebuilt from the same slot bytes with
            // BitConverter.
            byte[] slot = Slot(0);
            string path = WriteFile(slot);

            AdmRec adm = ReadOne<AdmRec>(path);
            Assert.Equal(32, adm.RecArea);
            Assert.Equal(BitConverter.ToInt16(slot, 40), adm.RecInf);
            Assert.Equal(BitConverter.ToUInt16(slot, 44), adm.CellP);
            // filler1 covers offsets 48 to 63, the last 16 bytes of the slot.
            Assert.Equal(48, adm.filler1[0]);
            Assert.Equal(63, adm.filler1[15]);

            EventRec evt = ReadOne<EventRec>(path);
            Assert.Equal(15, evt.SNTNS);
            Assert.Equal(BitConverter.ToInt16(slot, 18), evt.MulAllocS);
            Assert.Equal(BitConverter.ToInt16(slot, 26), evt.MulAllocT);
            // filler3 starts at offset 37, so its element 22 is the byte at 59.
            Assert.Equal(59, evt.filler3[22]);
            Assert.Equal(BitConverter.ToInt16(slot, 60), evt.ConnRefOld);
            Assert.Equal(63, evt.EDataAdd);

            EventRecAddit addit = ReadOne<EventRecAddit>(path);
            Assert.Equal(BitConverter.ToUInt16(slot, 26), addit.CellP7);
            Assert.Equal(BitConverter.ToInt16(slot, 30), addit.CCode11);
            Assert.Equal(44, addit.HighHORate);
            Assert.Equal(62, addit.ConnRef);
            Assert.Equal(63, addit.filler2);

            HopRec hop = ReadOne<HopRec>(path);
            Assert.Equal(28, hop.MsAllocLen);
            Assert.Equal(37, hop.filler1[0]);
            // HopRec's filler1 runs from offset 37 to 61, which is 25 bytes.
            Assert.Equal(61, hop.filler1[24]);
            Assert.Equal(BitConverter.ToInt16(slot, 62), hop.ConnRef);

            MeaRec mea = ReadOne<MeaRec>(path);
            Assert.Equal(BitConverter.ToUInt16(slot, 24), mea.CellP1);
            Assert.Equal(BitConverter.ToUInt16(slot, 54), mea.CellP6);
            Assert.Equal(60, mea.CellPStatu);
            Assert.Equal(BitConverter.ToInt16(slot, 62), mea.ConnRef);

            TransRec trans = ReadOne<TransRec>(path);
            // TransRec's four cell fields sit 12 bytes apart, at 16, 28, 40 and 52.
            Assert.Equal(BitConverter.ToUInt16(slot, 16), trans.CellP2);
            Assert.Equal(BitConverter.ToUInt16(slot, 28), trans.CellP3);
            Assert.Equal(BitConverter.ToUInt16(slot, 40), trans.CellP4);
            Assert.Equal(BitConverter.ToUInt16(slot, 52), trans.CellP5);
            Assert.Equal(63, trans.CGI5[9]);
        }

        [Fact]
        public void ALastRecordCutShortIsZeroPastTheShortRead()
        {
            // The second record holds only 10 bytes, leaving the file 54 bytes short of a full
            // second slot.
            byte[] full = Slot(0x01), cut = new byte[] { 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D };
            using (BlockStructure bs = new BlockStructure(WriteFile(full, cut)))
            {
                bs.Reading<MeaRec>();
                MeaRec m = bs.Reading<MeaRec>();
                // powerLevel is at offsets 8 and 9, inside the short read, so it keeps the file's
                // bytes, while the fields checked past offset 9 come back zero.
                Assert.Equal(BitConverter.ToInt16(cut, 8), m.powerLevel);
                Assert.Equal(0, m.timingAdv);
                Assert.Equal(0, m.CellP6);
                Assert.Equal(0, m.ConnRef);
                // The short record still counts as consumed, so there is nothing left to peek.
                Assert.Equal(-1, bs.FetchRecType());
            }
        }

        /// <summary>
        /// This listener keeps only the message given to Fail and drops ordinary trace output, so
        /// the report is captured instead of reaching the default listeners.
        /// </summary>
        private class FailListener : TraceListener
        {
            public string Message;

            public override void Write(string message)
            {
            }

            public override void WriteLine(string message)
            {
            }

            public override void Fail(string message, string detailMessage)
            {
                Message = message;
            }
        }

        [Fact]
        public void APathThatDoesNotExistIsReportedThroughDebugFailAndThrows()
        {
            FailListener listener = new FailListener();
            // Trace.Listeners is process-wide and also serves Debug, so the current listeners are
            // saved and restored in finally even if the assertion fails.
            TraceListener[] saved = new TraceListener[Trace.Listeners.Count];
            Trace.Listeners.CopyTo(saved, 0);
            Trace.Listeners.Clear();
            Trace.Listeners.Add(listener);
            try
            {
                // A new GUID under the temp folder names a file that does not exist.
                Assert.Throws<FileNotFoundException>(() => new BlockStructure(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())));
            }
            finally
            {
                Trace.Listeners.Clear();
                Trace.Listeners.AddRange(saved);
            }
            // This compares the exact text the constructor passed to Debug.Fail, checked only
            // after the listeners are restored.
            Assert.Equal("路径名不能为空", listener.Message);
        }
    }
}
