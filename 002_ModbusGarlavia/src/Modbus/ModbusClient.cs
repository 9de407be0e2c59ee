/*
 * Simulates a Modbus RTU slave device by turning one raw request frame into a reply frame.
 * ModbusRTUCmd checks the frame's length and trailing CRC, dispatches on the function code and
 * builds each reply with a freshly computed CRC. Holding-register reads go through
 * ReadHoldingRegisters, which returns fixed, generated or descriptor-derived values for a set of
 * known absolute register addresses. Variable block file reads serve a serialized program template
 * or fixed event and sample tables, each table being a header plus ten copies of its data.
 * InitializeDefaults must run before identity or file requests, and a single-register write to the
 * file-number register selects which file size a later register read reports.
 */
namespace Modbus
{
    using IODevice;
    using Modbus.Garlavia;
    using Modbus.Garlavia.NBL;
    using Modbus.Garlavia.NBL.NBLTimeZones;
    using Modbus.Garlavia.NBL.RPTemplate;
    using System;
    using System.IO;
    using System.IO.Ports;

    /// <summary>
    /// Keeps all simulated device state in static fields, so every instance and every caller shares
    /// the same descriptor, template, thread ID and selected file number.
    /// </summary>
    public abstract class ModbusClient
    {
        /// <summary>
        /// Bounds passed to Random.Next for the simulated site ID; the upper bound is exclusive, so
        /// the generated value is 1 through 19.
        /// </summary>
        private const int SITEID_MIN = 1;
        private const int SITEID_MAX = 20;
        /// <summary>
        /// Overwritten by SetThreadID and by every ModbusRTUCmd call; the latest value is stamped
        /// into the serial number and site strings of identity and program-template replies.
        /// </summary>
        public static int m_ThreadID = 0;
        /// <summary>
        /// Header placed at the start of the block file served for file number 3, ahead of ten
        /// back-to-back copies of EventTableData.
        /// </summary>
        private static byte[] EventTableHeader = new byte[] { 0x1F, 0x01, 0x00, 0x00, 0x20, 0x10, 0x01, 0x11, 0x26, 0x00, 0x00, 0x00, 0x95, 0x44 };
        /// <summary>
        /// Body repeated ten times after EventTableHeader for file 3; its length also feeds the
        /// file size reported through the LargeFileSize register, so both uses must change
        /// together.
        /// </summary>
        private static byte[] EventTableData = new byte[] { 
            170, 170, 0x21, 0x00, 0xBC, 0x85, 80, 0x13, 0x24, 0x00, 12, 0x45, 0x56, 0x54, 0x20, 0x54, 0x58, 0x52, 
            0x20, 0x54, 0x59, 80, 0x45, 5, 0x33, 0x33, 0x37, 0x39, 0x33, 1, 0x30, 0xf3, 12, 170, 
            170, 30, 0, 0xc0, 0x86, 80, 0x13, 0x29, 0x00, 15, 0x53, 0x41, 0x4d, 80, 0x20, 0x4c, 0x4f, 
            0x47, 0x20, 0x45, 0x52, 0x41, 0x53, 0x45, 0x44, 0, 0, 0x53, 0x65, 170, 170, 30, 0, 
            0x92, 0x8c, 80, 0x13, 0x29, 0x00, 15, 0x53, 0x41, 0x4d, 80, 0x20, 0x4c, 0x4f, 0x47, 0x20, 
            0x45, 0x52, 0x41, 0x53, 0x45, 0x44, 0, 0, 70, 0x88, 170, 170, 30, 0, 0x92, 140, 80, 0x13, 
            0x29, 0x00, 15, 0x53, 0x41, 0x4d, 80, 0x20, 0x4c, 0x4f, 0x47, 0x20, 0x45, 0x52, 0x41, 0x53, 
            0x45, 0x44, 0, 0, 70, 0x88, 170, 170, 30, 0, 0x92, 140, 80, 0x13, 0x29, 0x00, 15, 
            0x53, 0x41, 0x4d, 80, 0x20, 0x4c, 0x4f, 0x47, 0x20, 0x45, 0x52, 0x41, 0x53, 0x45, 0x44, 0, 
            0, 70, 0x88, 170, 170, 30, 0, 0x9c, 140, 80, 0x13, 0x29, 0x00, 15, 0x53, 0x41, 0x4d, 
            80, 0x20, 0x4c, 0x4f, 0x47, 0x20, 0x45, 0x52, 0x41, 0x53, 0x45, 0x44, 0, 0, 0x75, 0x92, 
            170, 170, 30, 0, 0x9c, 140, 80, 0x13, 0x29, 0x00, 15, 0x53, 0x41, 0x4d, 80, 0x20, 0x4c, 
            0x4f, 0x47, 0x20, 0x45, 0x52, 0x41, 0x53, 0x45, 0x44, 0, 0, 0x75, 0x92, 170, 170, 30, 
            0, 0x9c, 140, 80, 0x13, 0x29, 0x00, 15, 0x53, 0x41, 0x4d, 80, 0x20, 0x4c, 0x4f, 0x47, 
            0x20, 0x45, 0x52, 0x41, 0x53, 0x45, 0x44, 0, 0, 0x75, 0x92, 170, 170, 30, 0, 0xa6, 
            140, 80, 0x13, 0x29, 0x00, 15, 0x53, 0x41, 0x4d, 80, 0x20, 0x4c, 0x4f, 0x47, 0x20, 0x45, 
            0x52, 0x41, 0x53, 0x45, 0x44, 0, 0, 0xbf, 0x94, 170, 170, 30, 0, 0xa6, 140, 80, 
            0x13, 0x29, 0x00, 15, 0x53, 0x41, 0x4d, 80, 0x20, 0x4c, 0x4f, 0x47, 0x20, 0x45, 0x52, 0x41, 
            0x53, 0x45, 0x44, 0, 0, 0xbf, 0x94, 170, 170, 30, 0, 0xb0, 140, 80, 0x13, 0x29, 
            0x00, 15, 0x53, 0x41, 0x4d, 80, 0x20, 0x4c, 0x4f, 0x47, 0x20, 0x45, 0x52, 0x41, 0x53, 0x45, 
            0x44, 0, 0, 230, 0x66, 170, 170, 30, 0, 0xb0, 140, 80, 0x13, 0x29, 0x00, 15, 
            0x53, 0x41, 0x4d, 80, 0x20, 0x4c, 0x4f, 0x47, 0x20, 0x45, 0x52, 0x41, 0x53, 0x45, 0x44, 0, 
            0, 230, 0x66, 170, 170, 30, 0, 0xb0, 140, 80, 0x13, 0x29, 0x00, 15, 0x53, 0x41, 
            0x4d, 80, 0x20, 0x4c, 0x4f, 0x47, 0x20, 0x45, 0x52, 0x41, 0x53, 0x45, 0x44, 0, 0, 230, 
            0x66, 170, 170, 30, 0, 0xba, 140, 80, 0x13, 0x29, 0x00, 15, 0x53, 0x41, 0x4d, 80, 
            0x20, 0x4c, 0x4f, 0x47, 0x20, 0x45, 0x52, 0x41, 0x53, 0x45, 0x44, 0, 0, 0xd9, 160, 170, 
            170, 30, 0, 0xba, 140, 80, 0x13, 0x29, 0x00, 15, 0x53, 0x41, 0x4d, 80, 0x20, 0x4c, 
            0x4f, 0x47, 0x20, 0x45, 0x52, 0x41, 0x53, 0x45, 0x44, 0, 0, 0xd9, 160, 170, 170, 30, 
            0, 0xba, 140, 80, 0x13, 0x29, 0x00, 15, 0x53, 0x41, 0x4d, 80, 0x20, 0x4c, 0x4f, 0x47, 
            0x20, 0x45, 0x52, 0x41, 0x53, 0x45, 0x44, 0, 0, 0xd9, 160, 170, 170, 30, 0, 0xc4, 
            140, 80, 0x13, 0x29, 0x00, 15, 0x53, 0x41, 0x4d, 80, 0x20, 0x4c, 0x4f, 0x47, 0x20, 0x45, 
            0x52, 0x41, 0x53, 0x45, 0x44, 0, 0, 0x72, 0x6b, 170, 170, 30, 0, 0xc4, 140, 80, 
            0x13, 0x29, 0x00, 15, 0x53, 0x41, 0x4d, 80, 0x20, 0x4c, 0x4f, 0x47, 0x20, 0x45, 0x52, 0x41, 
            0x53, 0x45, 0x44, 0, 0, 0x72, 0x6b, 170, 170, 30, 0, 0xc4, 140, 80, 0x13, 0x29, 
            0x00, 15, 0x53, 0x41, 0x4d, 80, 0x20, 0x4c, 0x4f, 0x47, 0x20, 0x45, 0x52, 0x41, 0x53, 0x45, 
            0x44, 0, 0, 0x72, 0x6b, 170, 170, 30, 0, 0xce, 140, 80, 0x13, 0x29, 0x00, 15, 
            0x53, 0x41, 0x4d, 80, 0x20, 0x4c, 0x4f, 0x47, 0x20, 0x45, 0x52, 0x41, 0x53, 0x45, 0x44, 0, 
            0, 0x4d, 0xad, 170, 170, 0x25, 0, 0xce, 140, 80, 0x13, 12, 0, 15, 0x53, 0x45, 
            0x52, 0x56, 0x45, 0x52, 0x20, 0x43, 0x4f, 0x4d, 0x4d, 0x20, 0x45, 0x52, 0x52, 7, 0x55, 0x4e, 
            0x4b, 0x4e, 0x4f, 0x57, 0x4e, 0, 0x2c, 0x19, 170, 170, 30, 0, 0xce, 140, 80, 0x13, 
            0x29, 0x00, 15, 0x53, 0x41, 0x4d, 80, 0x20, 0x4c, 0x4f, 0x47, 0x20, 0x45, 0x52, 0x41, 0x53, 
            0x45, 0x44, 0, 0, 0x4d, 0xad, 170, 170, 30, 0, 0x1c, 0x8f, 80, 0x13, 0x29, 0x00, 
            15, 0x53, 0x41, 0x4d, 0x5d, 0x20, 0x4c, 0x4f, 0x47, 0x20, 0x45, 0x52, 0x41, 0x53, 0x45, 0x44, 
            0, 0, 0xb2, 0x1f, 170, 170, 0x21, 0, 0x7c, 0x8f, 80, 0x13, 4, 0, 8, 0x50, 
            0x4f, 0x57, 0x45, 0x52, 0x20, 0x4f, 0x4e, 7, 0x30, 0x39, 0x2e, 0x31, 0x56, 0x44, 0x43, 3, 
            80, 0x4f, 0x52, 0x1c, 0x5b, 170, 170, 0x23, 0, 0x86, 0x8f, 80, 0x13, 14, 0, 14, 0x43, 
            0x4c, 0x4f, 0x43, 0x4b, 0x20, 0x41, 0x44, 0x4a, 0x55, 0x53, 0x54, 0x45, 0x44, 6, 0x2d, 0x39, 
            0x36, 0x73, 0x65, 0x63, 0, 0x4e, 0xf7, 170, 170, 0x1a, 0, 0x3a, 0x8f, 80, 0x13, 0x2b, 
            0x00, 11, 0x4e, 0x4f, 0x20, 0x4d, 0x44, 0x4d, 0x20, 0x43, 0x4f, 0x4d, 0x4d, 0, 0, 0xb7, 
            0xab, 170, 170, 0x2a, 0, 0x44, 0x8f, 80, 0x13, 11, 0, 12, 0x4d, 0x44, 0x4d, 0x20, 0x43, 
            0x4f, 0x4d, 0x4d, 0x20, 0x45, 0x52, 0x52, 14, 0x49, 0x4e, 0x49, 0x54, 0x49, 0x41, 0x4c, 0x49, 
            90, 0x41, 0x54, 0x49, 0x4f, 0x4e, 1, 0x30, 0x72, 0xde, 170, 170, 30, 0, 0x44, 0x8f, 
            80, 0x13, 10, 0, 15, 0x4e, 0x4f, 0x20, 0x4d, 0x44, 0x4d, 0x20, 0x44, 0x45, 0x54, 0x45, 0x43, 
            0x54, 0x45, 0x44, 0, 0, 0xdb, 0xe9, 170, 170, 0x1d, 0, 0x9c, 0x85, 0x8e, 0x13, 0x28, 0, 
            14, 0x45, 0x56, 0x54, 0x20, 0x4c, 0x4f, 0x47, 0x20, 0x45, 0x52, 0x41, 0x53, 0x45, 0x44, 0, 
            0, 0xa9, 210, 170, 170, 0x25, 0, 0x99, 3, 0x91, 0x13, 14, 0, 14, 0x43, 0x4c, 0x4f, 
            0x43, 0x4b, 0x20, 0x41, 0x44, 0x4a, 0x55, 0x53, 0x54, 0x45, 0x44, 8, 0x2d, 0x33, 0x35, 0x39, 
            0x31, 0x73, 0x65, 0x63, 0, 0xd0, 0xd3
         };
        /// <summary>
        /// Header placed at the start of the block file served for file number 38, ahead of ten
        /// copies of SampleTableData.
        /// </summary>
        private static byte[] SampleTableHeader = new byte[] { 0x1E, 0x01, 0x00, 0x00, 0x20, 0x09, 0x09, 0x02, 0x26, 0x00, 0x00, 0x00, 0x99, 0x0E };
        /// <summary>
        /// Body repeated ten times after SampleTableHeader for file 38; the same
        /// header-plus-ten-copies length is reported as the file size when file 38 is selected.
        /// </summary>
        private static byte[] SampleTableData = new byte[] { 
            170, 170, 0x20, 0, 0x2e, 0x84, 0x44, 0x13, 1, 0, 13, 0x53, 0x41, 0x4d, 80, 0x4c, 0x45, 
            0x20, 70, 0x41, 0x49, 0x4c, 0x45, 0x44, 1, 0, 0, 0, 1, 0, 0xfd, 0x18, 170, 
            170, 0x20, 0, 0x6a, 0x84, 0x44, 0x13, 1, 0, 13, 0x53, 0x41, 0x4d, 80, 0x4c, 0x45, 0x20, 
            70, 0x41, 0x49, 0x4c, 0x45, 0x44, 2, 0, 0, 0, 1, 0, 0x92, 0xca, 170, 170, 
            0x20, 0, 170, 0x84, 0x44, 0x13, 1, 0, 13, 0x53, 0x41, 0x4d, 80, 0x4c, 0x45, 0x20, 70, 
            0x41, 0x49, 0x4c, 0x45, 0x44, 3, 0, 0, 0, 1, 0, 200, 8, 170, 170, 0x20, 
            0, 0xe2, 0x84, 0x44, 0x13, 1, 0, 13, 0x53, 0x41, 0x4d, 80, 0x4c, 0x45, 0x20, 70, 0x41, 
            0x49, 0x4c, 0x45, 0x44, 4, 0, 0, 0, 1, 0, 0x6d, 0x7e, 170, 170, 0x20, 0, 
            30, 0x85, 0x44, 0x13, 1, 0, 13, 0x53, 0x41, 0x4d, 80, 0x4c, 0x45, 0x20, 70, 0x41, 0x49, 
            0x4c, 0x45, 0x44, 5, 0, 0, 0, 1, 0, 6, 0xf2, 170, 170, 0x20, 0, 0x5c, 
            0x85, 0x44, 0x13, 1, 0, 13, 0x53, 0x41, 0x4d, 80, 0x4c, 0x45, 0x20, 70, 0x41, 0x49, 0x4c, 
            0x45, 0x44, 6, 0, 0, 0, 1, 0, 0x4c, 0xf9, 170, 170, 0x20, 0, 0x9a, 0x85, 
            0x44, 0x13, 1, 0, 13, 0x53, 0x41, 0x4d, 80, 0x4c, 0x45, 0x20, 70, 0x41, 0x49, 0x4c, 0x45, 
            0x44, 7, 0, 0, 0, 1, 0, 0x33, 0xe2, 170, 170, 0x20, 0, 210, 0x85, 0x44, 0x13, 
            1, 0, 13, 0x53, 0x41, 0x4d, 80, 0x4c, 0x45, 0x20, 70, 0x41, 0x49, 0x4c, 0x45, 0x44, 8, 
            0, 0, 0, 1, 0, 0xd4, 0x99, 170, 170, 0x20, 0, 14, 0x86, 0x44, 0x13, 1, 0, 
            13, 0x53, 0x41, 0x4d, 80, 0x4c, 0x45, 0x20, 70, 0x41, 0x49, 0x4c, 0x45, 0x44, 9, 0, 0, 
            0, 1, 0, 0x63, 80, 170, 170, 0x20, 0, 0x4a, 0x86, 0x44, 0x13, 1, 0, 13, 
            0x53, 0x41, 0x4d, 80, 0x4c, 0x45, 0x20, 70, 0x41, 0x49, 0x4c, 0x45, 0x44, 10, 0, 0, 0, 
            1, 0, 12, 130, 170, 170, 0x20, 0, 0x86, 0x86, 0x44, 0x13, 1, 0, 13, 0x53, 
            0x41, 0x4d, 80, 0x4c, 0x45, 0x20, 70, 0x41, 0x49, 0x4c, 0x45, 0x44, 11, 0, 0, 0, 1, 
            0, 0x3d, 0xe2, 170, 170, 0x20, 0, 0xc5, 0x86, 0x44, 0x13, 1, 0, 13, 0x53, 0x41, 
            0x4d, 80, 0x4c, 0x45, 0x20, 70, 0x41, 0x49, 0x4c, 0x45, 0x44, 12, 0, 0, 0, 1, 0, 
            0xb7, 0x43, 170, 170, 0x20, 0, 2, 0x87, 0x44, 0x13, 1, 0, 13, 0x53, 0x41, 0x4d, 
            80, 0x4c, 0x45, 0x20, 70, 0x41, 0x49, 0x4c, 0x45, 0x44, 13, 0, 0, 0, 1, 0, 0x1d, 
            0xb1, 170, 170, 0x20, 0, 0x3a, 0x87, 0x44, 0x13, 1, 0, 13, 0x53, 0x41, 0x4d, 80, 
            0x4c, 0x45, 0x20, 70, 0x41, 0x49, 0x4c, 0x45, 0x44, 14, 0, 0, 0, 1, 0, 190, 
            0xe5, 170, 170, 0x20, 0, 0x76, 0x87, 0x44, 0x13, 1, 0, 13, 0x53, 0x41, 0x4d, 80, 0x4c, 
            0x45, 0x20, 70, 0x41, 0x49, 0x4c, 0x45, 0x44, 15, 0, 0, 0, 1, 0, 60, 0x8f, 
            170, 170, 0x20, 0, 0xb2, 0x87, 0x44, 0x13, 1, 0, 13, 0x53, 0x41, 0x4d, 80, 0x4c, 0x45, 
            0x20, 70, 0x41, 0x49, 0x4c, 0x45, 0x44, 0x10, 0, 0, 0, 1, 0, 0x87, 70, 170, 170, 
            0x20, 0, 0xee, 0x87, 0x44, 0x13, 1, 0, 13, 0x53, 0x41, 0x4d, 80, 0x4c, 0x45, 0x20, 
            70, 0x41, 0x49, 0x4c, 0x45, 0x44, 0x11, 0, 0, 0, 1, 0, 0x5f, 0x4b, 170, 170, 
            0x20, 0, 0x2a, 0x88, 0x44, 0x13, 1, 0, 13, 0x53, 0x41, 0x4d, 80, 0x4c, 0x45, 0x20, 70, 
            0x41, 0x49, 0x4c, 0x45, 0x44, 0x12, 0, 0, 0, 1, 0, 0x4c, 0x56, 170, 170, 0x20, 0, 
            0x66, 0x88, 0x44, 0x13, 1, 0, 13, 0x53, 0x41, 0x4d, 80, 0x4c, 0x45, 0x20, 70, 0x41, 0x49, 
            0x4c, 0x45, 0x44, 0x13, 0, 0, 0, 1, 0, 0xce, 60, 170, 170, 0x20, 0, 0xa2, 0x88, 
            0x44, 0x13, 1, 0, 13, 0x53, 0x41, 0x4d, 80, 0x4c, 0x45, 0x20, 70, 0x41, 0x49, 0x4c, 0x45, 
            0x44, 20, 0, 0, 0, 1, 0, 0xb3, 0xe2, 170, 170, 0x20, 0, 0xde, 0x88, 0x44, 0x13, 
            1, 0, 13, 0x53, 0x41, 0x4d, 80, 0x4c, 0x45, 0x20, 70, 0x41, 0x49, 0x4c, 0x45, 0x44, 0x15, 
            0, 0, 0, 1, 0, 0xdf, 0x21, 170, 170, 0x20, 0, 0x1a, 0x89, 0x44, 0x13, 1, 0, 
            13, 0x53, 0x41, 0x4d, 80, 0x4c, 0x45, 0x20, 70, 0x41, 0x49, 0x4c, 0x45, 0x44, 0x16, 0, 0, 
            0, 1, 0, 0xb7, 0xbc, 170, 170, 0x21, 0, 0x4e, 0x1d, 70, 0x13, 0, 0, 14, 0x53, 
            0x41, 0x4d, 80, 0x4c, 0x45, 0x20, 0x53, 0x55, 0x43, 0x43, 0x45, 0x53, 0x53, 0x17, 0, 0, 0, 
            1, 0, 0x6b, 0xf7, 170, 170, 0x21, 0, 0x84, 0x1d, 70, 0x13, 0, 0, 14, 0x53, 0x41, 
            0x4d, 80, 0x4c, 0x45, 0x20, 0x53, 0x55, 0x43, 0x43, 0x45, 0x53, 0x53, 0x18, 0, 0, 0, 2, 
            0, 0xa8, 0xfd, 170, 170, 0x21, 0, 0xc0, 0x1d, 70, 0x13, 0, 0, 14, 0x53, 0x41, 0x4d, 
            80, 0x4c, 0x45, 0x20, 0x53, 0x55, 0x43, 0x43, 0x45, 0x53, 0x53, 0x19, 0, 0, 0, 3, 0, 
            0x84, 0xd7, 170, 170, 0x21, 0, 0xfc, 0x1d, 70, 0x13, 0, 0, 14, 0x53, 0x41, 0x4d, 80, 
            0x4c, 0x45, 0x20, 0x53, 0x55, 0x43, 0x43, 0x45, 0x53, 0x53, 0x1a, 0, 0, 0, 4, 0, 0x98, 
            180
         };

        public ModbusClient(IIODevice IODevice)
        {
        }

        protected bool m_PurgeIOBuffersBeforeSendCmd;
        /// <summary>
        /// File number last written to the LargeFileNumber register through PresetSingleReg;
        /// ReadHoldingRegisters reads it to pick the size returned for LargeFileSize (24, 3 and 38
        /// are recognised).
        /// </summary>
        private static int m_CurrentFileNumber;

        /// <summary>
        /// Descriptor object set by InitializeDefaults, filled in and serialized on
        /// ReadCustomSlaveID, and read for the instrument, manufacturer and descriptor-size
        /// registers.
        /// </summary>
        private static NBLCustomSlaveID m_NBLCustomSlaveID;

        /// <summary>
        /// Template set by InitializeDefaults; file 24 reads serialize it, and its size is reported
        /// when file 24 is selected.
        /// </summary>
        private static TProgramTemplate m_ProgramTemplate;
        /// <summary>
        /// Verification string copied into the slave ID descriptor on every ReadCustomSlaveID
        /// request.
        /// </summary>
        private static string m_SVC;
        private enum CommEventType
        {
            // Events
            Transmit = 0,
            Receive = 1,
        }

        public enum ModbusMode
        {
            RTU,
            ASCII
        }

        /// <summary>
        /// Sets the shared thread ID without handling a command; ModbusRTUCmd also overwrites it
        /// with its own argument.
        /// </summary>
        public void SetThreadID(int f_ID)
        {
            m_ThreadID = f_ID;
        }

        /// <summary>
        /// Stores the three objects that later requests depend on; because the fields are static,
        /// the values apply to every instance until the next call.
        /// </summary>
        public void InitializeDefaults(NBLCustomSlaveID f_NBLCustomSlaveID, TProgramTemplate f_ProgramTemplate, string f_SVC)
        {
            m_NBLCustomSlaveID = f_NBLCustomSlaveID;
            m_ProgramTemplate = f_ProgramTemplate;
            m_SVC = f_SVC;
        }

        /// <summary>
        /// Returns Success with a complete reply frame in response, or an error code with response
        /// left null; the caller's f_ID becomes the shared thread ID before any parsing.
        /// </summary>
        public ModbusErrors.ModbusErrorCodes ModbusRTUCmd(byte[] command, out byte[] response, int f_ID)
        {
            // BadQuery is the default, so a too-short frame or a short block-read request returns
            // it without further work.
            ModbusErrors.ModbusErrorCodes retMessage = ModbusErrors.ModbusErrorCodes.BadQuery;
            m_ThreadID = f_ID;
            response = null;
            // The last two bytes of the frame are its CRC, so at least 4 bytes are needed for
            // address, function code and CRC.
            int cmdLength = command.Length;

            if (cmdLength < 4)
            {
                return retMessage;
            }

            // CRC is computed over every byte except the last two and compared with them, taking
            // the second-to-last byte as the first MakeWord argument, the same order in which
            // replies store the CRC low byte first.
            if (ModbusChecksum.CalculateCrc(command, (ushort)(cmdLength - 2)) != Utility.MakeWord(command[cmdLength - 2], command[cmdLength - 1]))
            {
                return ModbusErrors.ModbusErrorCodes.ChecksumErr;
            }
            // Bytes 2 and 3 are the big-endian start register; it is decoded here once for every
            // function code, and the single-write, custom holding-register and ReadHoldingReg
            // cases all use it.
            ushort startReg = Utility.MakeWord(command[3], command[2]);
            ushort regCount;
            int idx;

            // Byte 0 is the slave address and byte 1 the function code; any code not handled below
            // falls to the default case and throws.
            byte functionCode = command[1];
            switch (functionCode)
            {
                case (byte)ModbusFunctions.FunctionCodes.ReadHoldingReg:
                    byte[] Data;
                    startReg = Utility.MakeWord(command[3], command[2]);
                    // Bytes 4 and 5 hold the register count, which only the LargeFileSize register
                    // uses to size its data; other registers return a fixed length.
                    regCount = Utility.MakeWord(command[5], command[4]);
                    // An unknown register yields InvalidRegisterAddress, which is passed straight
                    // back with no reply frame.
                    retMessage = ReadHoldingRegisters(startReg, regCount, out Data);

                    if (retMessage != ModbusErrors.ModbusErrorCodes.Success)
                    {
                        return retMessage;
                    }
                    // Reply is address, function code, byte count, data and two CRC bytes; for
                    // example 4 data bytes give a 9-byte frame.
                    idx = Data.Length + 5;

                    response = new byte[idx]; // len(reg) + id(2) + crc(2) + byte_cnt(1)
                    for (int j = 0; j < 2; j++)      // copy command
                    {
                        response[j] = command[j];
                    }

                    // Byte count is the data length as a single byte, so the data must not exceed
                    // 255 bytes to be described correctly.
                    response[2] = (byte)Data.Length;  // byte_cnt
                    for (int j = 0; j < Data.Length; j++)
                    {
                        response[j + 3] = Data[j];
                    }

                    // CRC covers everything before the last two bytes and is stored low byte
                    // first, matching the order checked on incoming frames.
                    ushort crc = ModbusChecksum.CalculateCrc(response, (ushort)(idx - 2));
                    response[idx - 2] = (byte)crc;
                    response[idx - 1] = (byte)(crc >> 8);
                    break;
                case (byte)ModbusFunctions.FunctionCodes.PresetSingleReg:
                    // Adding 40001 turns the zero-based protocol address into the 4xxxx
                    // holding-register number the register constants use; for example start
                    // register 100 becomes 40101. Writing the file-number register records the
                    // requested file number for later size reads.
                    if (startReg + 40001 == Registers.LargeFileNumber)
                    {
                        m_CurrentFileNumber = Utility.MakeWord(command[5], command[4]);
                    }
                    // Reply to a single-register write is the first six request bytes echoed
                    // (address, function, register, value) plus a new CRC.
                    idx = 8;
                    response = new byte[idx];
                    for (int j = 0; j < 6; j++)
                    {
                        response[j] = command[j];
                    }

                    crc = ModbusChecksum.CalculateCrc(response, (ushort)(idx - 2));
                    response[idx - 2] = (byte)crc;
                    response[idx - 1] = (byte)(crc >> 8);
                    retMessage = ModbusErrors.ModbusErrorCodes.Success;
                    break;
                // Multiple-register writes are acknowledged without storing any values: the reply
                // echoes address, function, start register and register count, then a new CRC.
                case (byte)ModbusFunctions.FunctionCodes.PresetMultipleReg:
                    idx = 8;
                    response = new byte[idx];
                    for (int j = 0; j < 6; j++)
                    {
                        response[j] = command[j];
                    }

                    crc = ModbusChecksum.CalculateCrc(response, (ushort)(idx - 2));
                    response[idx - 2] = (byte)crc;
                    response[idx - 1] = (byte)(crc >> 8);
                    retMessage = ModbusErrors.ModbusErrorCodes.Success;
                    break;
                // Fills the shared descriptor from the request and fixed simulation values,
                // serializes it and sends the serialized bytes as the whole reply.
                case (byte)ModbusNBLFunctions.FunctionCodes.ReadCustomSlaveID:   // custom slave ID report
                    Data = new byte[m_NBLCustomSlaveID.GetInstrumentDescriptorSize()];
                    m_NBLCustomSlaveID.BroadcastSlaveAddress = command[0];
                    m_NBLCustomSlaveID.FunctionCode = command[1];
                    // Thread ID is zero-padded to four digits after the fixed prefix; thread 12
                    // gives "999999990012".
                    m_NBLCustomSlaveID.SerialNumber = string.Format("99999999{0}", m_ThreadID.ToString("0000"));
                    m_NBLCustomSlaveID.ServerVerificationCode = m_SVC;
                    m_NBLCustomSlaveID.SiteID = string.Format("Stress Test {0}", m_ThreadID);
                    // Reported limits are 1360 bytes per packet and 2000 as the maximum response
                    // time, as the inline comments state.
                    m_NBLCustomSlaveID.DeviceBufferSize = 1360;        //max packet size
                    m_NBLCustomSlaveID.DeviceMaxResponseTime = 2000;   //2 seconds
                    m_NBLCustomSlaveID.SensorTypeTable = Utility.MakeLong(Utility.MakeWord(1, 1), Utility.MakeWord(1, 1));
                    m_NBLCustomSlaveID.TimeZoneID = 8;
                    m_NBLCustomSlaveID.TransactionField = 577u;


                    // The serialized stream becomes the reply frame itself, so its layout,
                    // including the address and function code set above, is decided by
                    // SaveToStream.
                    MemoryStream MStream = new MemoryStream();
                    m_NBLCustomSlaveID.SaveToStream(MStream);

                    Data = MStream.ToArray();

                    retMessage = ModbusErrors.ModbusErrorCodes.Success;

                    idx = Data.Length;
                    response = new byte[idx];

                    // All but the last two serialized bytes are copied; those two positions are
                    // then filled with a CRC over the copied bytes, which assumes the stream ends
                    // with room for a CRC.
                    for (int j = 0; j < Data.Length - 2; j++)  //-2 take out crc
                    {
                        response[j] = Data[j];
                    }
                    crc = ModbusChecksum.CalculateCrc(response, (ushort)(idx - 2));
                    response[idx - 2] = (byte)crc;
                    response[idx - 1] = (byte)(crc >> 8);
                    break;
                // Request layout is slave ID, function, file number (2), offset (4), size (2) and
                // CRC (2), so at least 12 bytes are required before any field is read.
                case (byte)ModbusNBLFunctions.FunctionCodes.ReadVarBlockFile:   // block read
                    {
                        if (cmdLength < 12)     // slaveID, fcn, file(2), offset(4), size(2), crc(2)
                        {
                            return retMessage;
                        }
                        // Bytes 2 and 3 select the file; only 24, 3 and 38 build a reply, and the
                        // number comes from the request itself, not from m_CurrentFileNumber.
                        uint fileNum = Utility.MakeWord(command[3], command[2]);
                        if (fileNum == 24)
                        {
                            // File 24 is the program template serialized after stamping its site
                            // ID with the current thread ID and setting a fixed location and time
                            // zone.
                            Data = new byte[m_ProgramTemplate.GetProgramTemplateSize()];
                            m_ProgramTemplate.SiteID = string.Format("Stress Test {0}", m_ThreadID);
                            m_ProgramTemplate.TimeZoneID = TimeZoneID.Mountain_Time;        //don't care
                            m_ProgramTemplate.Location = "Stress Lab";
                            MemoryStream PStream = new MemoryStream();
                            m_ProgramTemplate.SaveToStream(PStream);
                            Data = PStream.ToArray();

                            // The four offset bytes 4 through 7 are combined as two big-endian
                            // words, with bytes 6 and 7 passed as the first MakeLong argument.
                            uint startOffset = Utility.MakeLong(Utility.MakeWord(command[7], command[6]), Utility.MakeWord(command[5], command[4]));
                            ushort fSize = Utility.MakeWord(command[9], command[8]);
                            // Rejects ranges past the end of the file; with a 500-byte file,
                            // offset 450 and size 50 reaches exactly the end and is allowed, while
                            // size 60 returns BadQuery.
                            if (startOffset > Data.Length || fSize > Data.Length - startOffset)
                            {
                                return ModbusErrors.ModbusErrorCodes.BadQuery;
                            }

                            // Reply is slave ID, function, the echoed offset and size (6 bytes),
                            // the requested data and CRC, so fSize + 10 bytes; a 100-byte read
                            // gives 110.
                            idx = fSize + 10;
                            response = new byte[idx];
                            for (int j = 0; j < 2; j++)      // copy command bSlaveID, x69
                            {
                                response[j] = command[j];
                            }
                            // Request bytes 4 to 9 are copied unchanged into reply bytes 2 to 7,
                            // so the reply states the same offset and size that were asked for.
                            response[2] = command[4];
                            response[3] = command[5];
                            response[4] = command[6];
                            response[5] = command[7];
                            response[6] = command[8];
                            response[7] = command[9];

                            // Data starts at reply byte 8, right after the echoed offset and size.
                            for (int j = 0; j < fSize; j++)
                            {
                                response[j + 8] = Data[startOffset + j];
                            }

                            ushort crc16 = ModbusChecksum.CalculateCrc(response, (ushort)(idx - 2));
                            response[idx - 2] = (byte)crc16;
                            response[idx - 1] = (byte)(crc16 >> 8);
                        }
                        // File 3 is built as EventTableHeader followed by ten copies of
                        // EventTableData; this total must match the size ReadHoldingRegisters
                        // reports for file 3.
                        if (fileNum == 3)
                        {
                            // Each Array.Copy places another copy of the data at header length
                            // plus k times the data length, for k from 0 to 9.
                            Data = new byte[EventTableHeader.Length + (EventTableData.Length * 10)];
                            Array.Copy(EventTableHeader, 0, Data, 0, EventTableHeader.Length);
                            Array.Copy(EventTableData, 0, Data, EventTableHeader.Length, EventTableData.Length);
                            Array.Copy(EventTableData, 0, Data, EventTableHeader.Length + EventTableData.Length, EventTableData.Length);
                            Array.Copy(EventTableData, 0, Data, EventTableHeader.Length + (2 * EventTableData.Length), EventTableData.Length);
                            Array.Copy(EventTableData, 0, Data, EventTableHeader.Length + (3 * EventTableData.Length), EventTableData.Length);
                            Array.Copy(EventTableData, 0, Data, EventTableHeader.Length + (4 * EventTableData.Length), EventTableData.Length);
                            Array.Copy(EventTableData, 0, Data, EventTableHeader.Length + (5 * EventTableData.Length), EventTableData.Length);
                            Array.Copy(EventTableData, 0, Data, EventTableHeader.Length + (6 * EventTableData.Length), EventTableData.Length);
                            Array.Copy(EventTableData, 0, Data, EventTableHeader.Length + (7 * EventTableData.Length), EventTableData.Length);
                            Array.Copy(EventTableData, 0, Data, EventTableHeader.Length + (8 * EventTableData.Length), EventTableData.Length);
                            Array.Copy(EventTableData, 0, Data, EventTableHeader.Length + (9 * EventTableData.Length), EventTableData.Length);

                            // Offset, size, range check and reply layout are identical to the file
                            // 24 branch; only the source bytes differ.
                            uint startOffset = Utility.MakeLong(Utility.MakeWord(command[7], command[6]), Utility.MakeWord(command[5], command[4]));
                            ushort fSize = Utility.MakeWord(command[9], command[8]);
                            if (startOffset > Data.Length || fSize > Data.Length - startOffset)
                            {
                                return ModbusErrors.ModbusErrorCodes.BadQuery;
                            }

                            idx = fSize + 10;
                            response = new byte[idx];
                            for (int j = 0; j < 2; j++)      // copy command bSlaveID, x69
                            {
                                response[j] = command[j];
                            }
                            response[2] = command[4];
                            response[3] = command[5];
                            response[4] = command[6];
                            response[5] = command[7];
                            response[6] = command[8];
                            response[7] = command[9];

                            for (int j = 0; j < fSize; j++)
                            {
                                response[j + 8] = Data[startOffset + j];
                            }

                            ushort crc16 = ModbusChecksum.CalculateCrc(response, (ushort)(idx - 2));
                            response[idx - 2] = (byte)crc16;
                            response[idx - 1] = (byte)(crc16 >> 8);
                        }
                        // File 38 is built as SampleTableHeader followed by ten copies of
                        // SampleTableData, matching the size reported for file 38.
                        if (fileNum == 38)
                        {
                            Data = new byte[SampleTableHeader.Length + (SampleTableData.Length * 10)];
                            Array.Copy(SampleTableHeader, 0, Data, 0, SampleTableHeader.Length);
                            Array.Copy(SampleTableData, 0, Data, SampleTableHeader.Length, SampleTableData.Length);
                            Array.Copy(SampleTableData, 0, Data, SampleTableHeader.Length + SampleTableData.Length, SampleTableData.Length);
                            Array.Copy(SampleTableData, 0, Data, SampleTableHeader.Length + (2 * SampleTableData.Length), SampleTableData.Length);
                            Array.Copy(SampleTableData, 0, Data, SampleTableHeader.Length + (3 * SampleTableData.Length), SampleTableData.Length);
                            Array.Copy(SampleTableData, 0, Data, SampleTableHeader.Length + (4 * SampleTableData.Length), SampleTableData.Length);
                            Array.Copy(SampleTableData, 0, Data, SampleTableHeader.Length + (5 * SampleTableData.Length), SampleTableData.Length);
                            Array.Copy(SampleTableData, 0, Data, SampleTableHeader.Length + (6 * SampleTableData.Length), SampleTableData.Length);
                            Array.Copy(SampleTableData, 0, Data, SampleTableHeader.Length + (7 * SampleTableData.Length), SampleTableData.Length);
                            Array.Copy(SampleTableData, 0, Data, SampleTableHeader.Length + (8 * SampleTableData.Length), SampleTableData.Length);
                            Array.Copy(SampleTableData, 0, Data, SampleTableHeader.Length + (9 * SampleTableData.Length), SampleTableData.Length);

                            // Same offset, size, range check and framing as the other two files.
                            uint startOffset = Utility.MakeLong(Utility.MakeWord(command[7], command[6]), Utility.MakeWord(command[5], command[4]));
                            ushort fSize = Utility.MakeWord(command[9], command[8]);
                            if (startOffset > Data.Length || fSize > Data.Length - startOffset)
                            {
                                return ModbusErrors.ModbusErrorCodes.BadQuery;
                            }

                            idx = fSize + 10;
                            response = new byte[idx];
                            for (int j = 0; j < 2; j++)      // copy command bSlaveID, x69
                            {
                                response[j] = command[j];
                            }
                            response[2] = command[4];
                            response[3] = command[5];
                            response[4] = command[6];
                            response[5] = command[7];
                            response[6] = command[8];
                            response[7] = command[9];

                            for (int j = 0; j < fSize; j++)
                            {
                                response[j + 8] = Data[startOffset + j];
                            }

                            ushort crc16 = ModbusChecksum.CalculateCrc(response, (ushort)(idx - 2));
                            response[idx - 2] = (byte)crc16;
                            response[idx - 1] = (byte)(crc16 >> 8);
                        }
                        // Status is set to Success after the file branches, with response holding
                        // the frame built by whichever branch matched.
                        retMessage = ModbusErrors.ModbusErrorCodes.Success;
                        break;
                    }
                // Same register lookup as ReadHoldingReg, but the reply also echoes the start
                // register ahead of the byte count.
                case (byte)ModbusNBLFunctions.FunctionCodes.ReadCustomHoldingRegisters:   //107
                    {
                        // Bytes 4 and 5 are the register count; the start register comes from the
                        // shared decode of bytes 2 and 3.
                        ushort NumReg = Utility.MakeWord(command[5], command[4]);
                        retMessage = ReadHoldingRegisters(startReg, NumReg, out Data);

                        if (retMessage != ModbusErrors.ModbusErrorCodes.Success)
                        {
                            return retMessage;
                        }
                        // Reply is address, function, start register (2), byte count, data and
                        // CRC; for example 2 data bytes give a 9-byte frame.
                        idx = Data.Length + 2 + 5;      //data.length + crc + (slaveID, fcn, byte cnt)

                        response = new byte[idx];
                        for (int j = 0; j < 4; j++)      // copy command
                        {
                            response[j] = command[j];
                        }

                        // Byte count sits at offset 4 here instead of 2 because of the echoed
                        // start register, and the data follows from offset 5.
                        response[4] = (byte)Data.Length;  // byte_cnt
                        for (int j = 0; j < Data.Length; j++)
                        {
                            response[j + 5] = Data[j];
                        }

                        crc = ModbusChecksum.CalculateCrc(response, (ushort)(idx - 2));
                        response[idx - 2] = (byte)crc;
                        response[idx - 1] = (byte)(crc >> 8);
                        break;
                    }
                // Unhandled function codes throw with the code in the message instead of returning
                // an error status.
                default:
                    throw new Exception(string.Format("Reached else case: {0}", command[1]));
            }
            return retMessage;
        }

        /// <summary>
        /// Each supported register address is tested in turn; a matching branch sets data and
        /// Success, and if none matches the result stays InvalidRegisterAddress with data null.
        /// Data length is fixed per register except for LargeFileSize, which uses numRegisters.
        /// </summary>
        private static ModbusErrors.ModbusErrorCodes ReadHoldingRegisters(ushort startRegisters, ushort numRegisters, out byte[] data)
        {
            ModbusErrors.ModbusErrorCodes retMessage = ModbusErrors.ModbusErrorCodes.InvalidRegisterAddress;
            data = null;
            int idx = 0;
            // Converts the zero-based protocol address to the 4xxxx holding-register number used
            // by the register constants; start 0 becomes 40001.
            ushort regAddress = (ushort)(startRegisters + 40001);

            if (regAddress == Registers.Location)
            {
                // A new random site number from 1 to 19 is drawn on each read, so repeated reads
                // can return different locations.
                int siteId = new Random().Next(SITEID_MIN, SITEID_MAX);
                string str = siteId.ToString();

                // Sixteen ASCII '0' bytes (eight registers) form the padding for a right-aligned
                // number.
                data = new byte[16];//filling with "0"
                for (idx = 0; idx < 16; idx++)
                {
                    data[idx] = (byte)0x30;
                }
                // Copies the digits from the end of the string into the end of the buffer; site 15
                // gives fourteen '0' characters followed by '1' and '5'.
                for (idx = 0; idx < str.Length; idx++)
                {
                    data[15 - idx] = Convert.ToByte(str[str.Length - 1 - idx]);
                }
                retMessage = ModbusErrors.ModbusErrorCodes.Success;
            }

            if (regAddress == Registers.ControllerTime)
            {
                // Seconds since 1 January 2000 in local time, truncated to a whole number and cast
                // to 32 bits.
                TimeSpan sinceY2K = DateTime.Now.Subtract(new DateTime(2000, 1, 1));
                data = new byte[4];
                uint seconds = (uint)(sinceY2K.TotalSeconds);
                // Low 16-bit word goes into the first register and high word into the second, each
                // big-endian; 0x12345678 is sent as 56 78 12 34.
                data[0] = (byte)(seconds >> 8);
                data[1] = (byte)(seconds);
                data[2] = (byte)(seconds >> 24);
                data[3] = (byte)(seconds >> 16);
                retMessage = ModbusErrors.ModbusErrorCodes.Success;
            }

            if (regAddress == Registers.SerialNumber)
            {
                // Fixed six-byte serial number, three registers.
                data = new byte[6] { 0xCB, 0xA9, 0x87, 0x65, 0x43, 0x21 };
                retMessage = ModbusErrors.ModbusErrorCodes.Success;
            }

            if (regAddress == Registers.InstrumentID)
            {
                data = new byte[2];
                data[0] = 0;
                // One register with a zero high byte; only the low 8 bits of the descriptor's
                // InstrumentID are sent.
                data[1] = (byte)m_NBLCustomSlaveID.InstrumentID;
                retMessage = ModbusErrors.ModbusErrorCodes.Success;
            }

            if (regAddress == Registers.ManufactureID)
            {
                data = new byte[2];
                data[0] = 0;
                // Same one-register format as InstrumentID, using only the low 8 bits of
                // ManufactureID.
                data[1] = (byte)m_NBLCustomSlaveID.ManufactureID;
                retMessage = ModbusErrors.ModbusErrorCodes.Success;
            }

            if (regAddress == NBLRegisters.InstrumentDescriptorSize)
            {
                data = new byte[2];
                data[0] = 0;
                // Reports the descriptor size as one register, keeping only its low byte.
                data[1] = (byte)m_NBLCustomSlaveID.GetInstrumentDescriptorSize();
                retMessage = ModbusErrors.ModbusErrorCodes.Success;
            }

            if (regAddress == Registers.LargeFileXferCtrl)
            {
                // Constant transfer-control value 0x0003 in one register.
                data = new byte[2];
                data[0] = 0x00;
                data[1] = 0x03;
                retMessage = ModbusErrors.ModbusErrorCodes.Success;
            }

            // Returns the size of the file chosen by m_CurrentFileNumber; numRegisters sets the
            // data length, and with 2 registers the second register is zero.
            if (regAddress == Registers.LargeFileSize)
            {
                ushort fSize = 0;
                // File 24's size comes from the current program template rather than a fixed
                // table.
                if (m_CurrentFileNumber == 24)
                {
                    fSize = m_ProgramTemplate.GetProgramTemplateSize();
                    // Data is numRegisters * 2 bytes; only counts of 1 and 2 fill it, and any
                    // other count leaves it all zero.
                    data = new byte[numRegisters * 2];
                    if (numRegisters == 1)
                    {
                        // Size is sent big-endian in the first register; for example 1000 is sent
                        // as 03 E8.
                        data[0] = (byte)(fSize >> 8);
                        data[1] = (byte)fSize;
                    }
                    if (numRegisters == 2)
                    {
                        data[0] = (byte)(fSize >> 8);
                        data[1] = (byte)fSize;
                        data[2] = 0;
                        data[3] = 0;
                    }
                }
                if (m_CurrentFileNumber == 3)
                {
                    // Header plus ten copies of the event data, the same layout file 3 block reads
                    // build, cast to 16 bits.
                    fSize = (ushort)(EventTableHeader.Length + (EventTableData.Length * 10));
                    data = new byte[numRegisters * 2];
                    if (numRegisters == 1)
                    {
                        data[0] = (byte)(fSize >> 8);
                        data[1] = (byte)fSize;
                    }
                    if (numRegisters == 2)
                    {
                        data[0] = (byte)(fSize >> 8);
                        data[1] = (byte)fSize;
                        data[2] = 0;
                        data[3] = 0;
                    }
                }
                if (m_CurrentFileNumber == 38)
                {
                    // Header plus ten copies of the sample data, matching what file 38 block reads
                    // serve.
                    fSize = (ushort)(SampleTableHeader.Length + (SampleTableData.Length * 10));
                    data = new byte[numRegisters * 2];
                    if (numRegisters == 1)
                    {
                        data[0] = (byte)(fSize >> 8);
                        data[1] = (byte)fSize;
                    }
                    if (numRegisters == 2)
                    {
                        data[0] = (byte)(fSize >> 8);
                        data[1] = (byte)fSize;
                        data[2] = 0;
                        data[3] = 0;
                    }
                }
                // Success is set for any LargeFileSize read, whichever file number is selected.
                retMessage = ModbusErrors.ModbusErrorCodes.Success;
            }

            if (regAddress == NBLRegisters.EventLogRequestField)
            {
                retMessage = ModbusErrors.ModbusErrorCodes.Success;
            }

            // Program sequence result is reported as 1 in one register.
            if (regAddress == Registers.ProgramSequenceResult)
            {
                data = new byte[2];
                data[0] = 0;
                data[1] = 1;
                retMessage = ModbusErrors.ModbusErrorCodes.Success;
            }

            if (regAddress == NBLRegisters.RealtimeChannelData)
            {
                // Thirty-two zero bytes, sixteen registers of channel data all reading zero.
                data = new byte[32];
                for (idx = 0; idx < 32; idx++)
                {
                    data[idx] = 0;
                }
                retMessage = ModbusErrors.ModbusErrorCodes.Success;
            }

            // Caller turns a non-Success result into its own return and builds a frame only on
            // Success.
            return retMessage;
        }
    }
}
