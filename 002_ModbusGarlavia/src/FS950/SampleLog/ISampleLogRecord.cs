/*
 * Defines one read-only sample record: its time as raw seconds and as a DateTime, sample number,
 * status, CRC, bottle number and a result text id that GetSampleResultText turns into text.
 */
using System;

namespace Modbus.Garlavia.FS950.SampleLog
{
    public interface ISampleLogRecord
    {
        /// <summary>
        /// The raw UInt32 count of seconds and the RecordTime DateTime express the same time in two
        /// forms.
        /// </summary>
        UInt32 SecondsSinceY2K { get; }
        DateTime RecordTime { get; }
        UInt32 SampleNumber { get; }
        Boolean SampleStatus { get; }
        UInt16 Crc { get; }
        UInt16 BottleNumber { get; }
        Byte ResultTextId { get; }

        String GetSampleResultText();
    }
}
