/*
 * Declares one read-only sample-log record: timing, sample and bottle numbers, volume, status,
 * CRC, program and result text.
 */
using System;
using Modbus.Garlavia.AS950.SampleLog;

namespace Modbus.Garlavia.AS950.SampleLog
{
    public interface ISampleLogRecord
    {
        uint SecondsSinceY2K { get; }
        DateTime RecordTime { get; }
        ushort SampleNumber { get; }
        bool SampleStatus { get; }
        ushort Crc { get; }

        ushort BottleNumber { get; }
        ushort VolumeMl { get; }
        CustomProgramEnum CustomProgram { get; }

        /// <summary>
        /// Byte id, so at most 256 distinct values.
        /// </summary>
        byte ResultTextId { get; }
        string GetSampleResultText();
    }
}
