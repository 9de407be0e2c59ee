/*
 * Declares the contract for talking to an instrument over a serial port using register addresses.
 * Callers open the port, then use typed reads and writes, identity, clock and language queries,
 * and firmware update starters. Most operations report success as a bool rather than throwing.
 * Port status changes, raw traffic and file-transfer progress are published through events.
 */
using System;
using System.Drawing;
using BrariDex.Infrastructure;

namespace BrariDex.ModbusCommService
{
  /// <summary>
  /// Shared by OnDataReceive and OnDataSend, so a handler learns the direction only from which
  /// event it is attached to.
  /// </summary>
  public delegate void DataTransferEvent(object sender, int bytes, string data);
  /// <summary>
  /// A handler turning this into a fraction must allow for maxBytes being zero; for example, 512 of
  /// 2048 bytes is 25 percent.
  /// </summary>
  public delegate void FileTransferProgressEvent(object sender, ulong curBytes, ulong maxBytes);
  public delegate void FileTransferStartingEvent(object sender);
  public delegate void FileTransferCompletedEvent(object sender, bool success);

  public interface IModbusComm
  {
    string PortName { get; set; }
    Byte ModbusAddress { get; set; }
    bool IsPortOpen { get; }
    bool IsFileTransferInProgress { get; }
    event EventHandler OnPortStatusChanged;
    event DataTransferEvent OnDataReceive;
    event DataTransferEvent OnDataSend;
    event FileTransferProgressEvent OnFileTransferProgress;
    event FileTransferStartingEvent OnFileTransferStarting;
    event FileTransferCompletedEvent OnFileTransferCompleted;
    void OpenPort();
    void ClosePort();
    /// <summary>
    /// C# requires an out value to be assigned even when the call returns false, so check the
    /// result before using the value.
    /// </summary>
    bool ReadSerialNumber(out string serialNumber);
    bool ReadBootVersion(out float version);
    bool ReadAppVersion(out float version);
    bool ReadTime(out DateTime instrumentClock);
    bool WriteTime(DateTime value);
    void DoFileTransferStarting();
    void DoFileTransferCompleted(bool success);
    void StartAppFirmwareUpdate(string fileName);
    void StartSensorFirmwareUpdate(string fileName);
    bool ReadModel(out eFH950Models value);
    bool ReadActiveLanguage(out FH950Languages.eLanguageID value);
    bool WriteActiveLanguage(FH950Languages.eLanguageID value);
    bool ReadScreenBitmap(out Image screenCapture);
    /// <summary>
    /// Modbus registers are 16 bits wide, so numRegisters bounds the string; for example, 8
    /// registers hold at most 16 bytes.
    /// </summary>
    bool ReadString(UInt16 regAddr, UInt16 numRegisters, out string value);
    bool WriteString(UInt16 regAddr, UInt16 numRegisters, string value);
    //
    //Read/Write single register values.
    //
    bool ReadSingleRegister(UInt16 regAddr, out Byte value);
    bool WriteSingleRegister(UInt16 regAddr, Byte value);
    bool ReadSingleRegister(UInt16 regAddr, out UInt16 value);
    bool WriteSingleRegister(UInt16 regAddr, UInt16 value);
    /// <summary>
    /// A 32-bit value spans two 16-bit registers, and reverseWordOrder selects which register holds
    /// the high word; double values span four.
    /// </summary>
    bool ReadSingleRegister(UInt16 regAddr, bool reverseWordOrder, out UInt32 value);
    bool WriteSingleRegister(UInt16 regAddr, bool reverseWordOrder, UInt32 value);
    bool ReadSingleRegister(UInt16 regAddr, bool reverseWordOrder, out float value);
    bool WriteSingleRegister(UInt16 regAddr, bool reverseWordOrder, float value);
    bool ReadSingleRegister(UInt16 regAddr, bool reverseWordOrder, out double value);
    bool WriteSingleRegister(UInt16 regAddr, bool reverseWordOrder, double value);
    //
    //Read/Write multiple register values.
    //
    bool ReadMultipleValues(UInt16 regAddr, UInt16 numRegisters, ref UInt16[] regValues);
    bool WriteMultipleValues(UInt16 regAddr, UInt16 numRegisters, UInt16[] regValues);
    bool ReadMultipleValues(UInt16 regAddr, UInt16 numRegisters, bool reverseWordOrder, ref float[] regValues);
    bool WriteMultipleValues(UInt16 regAddr, UInt16 numRegisters, bool reverseWordOrder, float[] regValues);
    bool ReadMultipleValues(UInt16 regAddr, UInt16 numRegisters, bool reverseWordOrder, ref double[] regValues);
    bool WriteMultipleValues(UInt16 regAddr, UInt16 numRegisters, bool reverseWordOrder, double[] regValues);
    bool RunProgramSequence(UInt16 progSeqCode, UInt16 progSeqParam, UInt64 waitForResultTimeout, bool wakeController, out UInt16 progSeqResult);
  }
}
