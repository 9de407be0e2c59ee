/*
 * Groups the numeric constants for the instrument's command sequences, one static class per
 * sequence. Each class holds a Code for the sequence, the values its parameter may take and the
 * values its result may take; every class with results uses 0 for fail and 1 for success, and
 * further outcomes take higher numbers. Code values are not unique across classes, so a value such
 * as 0x8000 only gains meaning from the class it is taken from.
 */
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSequences
{
  #region File Tranfer Mode

  /// <summary>
  /// Shares Code 0x8000 with PumpOn; its two parameter values are 0 and 1.
  /// </summary>
  public static class FileTransferMode
  {
    public const ushort Code = 0x8000; // FID_File_Transfer_Mode(32768)
    public const ushort ParameterSinceLast = 0x0000;
    public const ushort ParameterAll = 0x0001;

    public const ushort ResultFail = 0x0000;
    public const ushort ResultSuccess = 0x0001;
  }

  #endregion

  #region Reboot Logger

  /// <summary>
  /// The two parameters are unrelated 16-bit patterns rather than 0 and 1, so one cannot be
  /// mistaken for the other by a single flipped low bit.
  /// </summary>
  public static class RebootLogger
  {
    public const ushort Code = 0x8009;  // FID_Reboot_Logger(32777) 
    public const ushort ParameterRebootOnly = 0xC3D4;               // = 50132
    public const ushort ParameterRebootAndRestoreDefaults = 0x4D3C; // = 19772

    public const ushort ResultFail = 0x0000;
    public const ushort ResultSuccess = 0x0001;
  }

  #endregion

  #region Restore Factory Defaults

  /// <summary>
  /// Shares Code 0x8001 with PumpOff. ParameterStart 0xAF23 is the same start value used by seven
  /// classes here, the erase sequences and ResetPumpTimeAccumulators included; this class has an
  /// in-progress result but no status parameter.
  /// </summary>
  public static class RestoreFactoryDefaults
  {
    public const ushort Code = 0x8001;  // FID_Restore_Factory_Defaults(32769)
    public const ushort ParameterStart = 0xAF23;   // 0xAF23(44835) - In Decimal

    public const ushort ResultFail = 0x0000;
    public const ushort ResultSuccess = 0x0001;
    public const ushort ResultInProgress = 0x0002;
  }

  #endregion

  #region Pump On

  /// <summary>
  /// Result codes skip 2: after fail and success, 3 to 6 name the further outcomes. Shares Code
  /// 0x8000 with FileTransferMode.
  /// </summary>
  public static class PumpOn
  {
    public const ushort Code = 0x8000;  // FID_Pump_On(32768)
    public const ushort ParameterForward = 0x0000;
    public const ushort ParameterReverse = 0x0001;

    public const ushort ResultFail = 0x0000;
    public const ushort ResultSuccess = 0x0001;
    public const ushort ResultSampleRunning = 0x0003;
    public const ushort ResultPumpRunning = 0x0004;
    public const ushort ResultMotorFault = 0x0005;
    public const ushort ResultLowPower = 0x0006;
  }

  #endregion

  #region Pump Off

  /// <summary>
  /// Takes one fixed parameter value of 0; no other value is defined.
  /// </summary>
  public static class PumpOff
  {
    public const ushort Code = 0x8001;  // FID_Pump_Off(32769)
    public const ushort ParameterDummy = 0x0000;

    public const ushort ResultFail = 0x0000;
    public const ushort ResultSuccess = 0x0001;
  }

  #endregion

  #region Pump Fuse Limit

  /// <summary>
  /// The parameter spans 0xAF00 to 0xAF1E, 31 values if both ends count; 0xAF10, for example, lies
  /// inside. Shares Code 0x8002 with EraseDataLog.
  /// </summary>
  public static class PumpFuseLimit
  {
    public const ushort Code = 0x8002;  // FID_Pump_Fuse_Limit(32770)
    public const ushort ParameterMinimum = 0xAF00; // 0xAF00(44800) - In Decimal
    public const ushort ParameterMaximum = 0xAF1E; // 0xAF1E(44830) - In Decimal

    public const ushort ResultFail = 0x0000;
    public const ushort ResultSuccess = 0x0001;
  }

  #endregion

  #region Perform Key Press

  /// <summary>
  /// Twelve keys take consecutive values 0x6700 to 0x670B, so the low byte runs 0 to 11; UpKey has
  /// low byte 6. Shares Code 0x8005 with EraseSampleHistory.
  /// </summary>
  public static class PerformKeyPress
  {
    public const ushort Code = 0x8005;  // FID_Perform_Key_Press(32773)
    public const ushort ParameterSoftLeftKey = 0x6700;
    public const ushort ParameterRunHaltKey = 0x6701;
    public const ushort ParameterStatusKey = 0x6702;
    public const ushort ParameterLeftKey = 0x6703;
    public const ushort ParameterManualKey = 0x6704;
    public const ushort ParameterCalibrationKey = 0x6705;
    public const ushort ParameterUpKey = 0x6706;
    public const ushort ParameterDownKey = 0x6707;
    public const ushort ParameterSoftRightKey = 0x6708;
    public const ushort ParameterStopKey = 0x6709;
    public const ushort ParameterMenuKey = 0x670A;
    public const ushort ParameterRightKey = 0x670B;

    public const ushort ResultFail = 0x0000;
    public const ushort ResultSuccess = 0x0001;
  }

  #endregion

  #region Erase Sample History

  /// <summary>
  /// A Start value of 0xAF23 and a Status value of 0 sit beside an in-progress result of 2, the
  /// same layout the erase sequences below use.
  /// </summary>
  public static class EraseSampleHistory
  {
    public const ushort Code = 0x8005;  // FID_Erase_Sample_History(32773)
    public const ushort ParameterStart = 0xAF23;   // 0xAF23(44835) - In Decimal
    public const ushort ParameterStatus = 0x0000;

    public const ushort ResultFail = 0x0000;
    public const ushort ResultSuccess = 0x0001;
    public const ushort ResultInProgress = 0x0002;
  }

  #endregion

  #region Resume Data Grab

  /// <summary>
  /// Code 0x8004 sits next to InhibitDataGrab's 0x8003.
  /// </summary>
  public static class ResumeDataGrab
  {
    public const ushort Code = 0x8004;  // FID_Resume_Data_Grab(32772)
    public const ushort ParameterDummy = 0x0000;

    public const ushort ResultFail = 0x0000;
    public const ushort ResultSuccess = 0x0001;
  }

  #endregion

  #region Inhibit Data Grab

  public static class InhibitDataGrab
  {
    public const ushort Code = 0x8003;  // FID_Inhibit_Data_Grab(32771)
    /// <summary>
    /// Seconds run 1 to 3600; a value of 0 or 3601 falls outside this range, and
    /// ResultParameterOutOfRange (3) names that outcome.
    /// </summary>
    public const ushort ParameterSecondsMinimum = 1;
    public const ushort ParameterSecondsMaximum = 3600;

    public const ushort ResultFail = 0x0000;
    public const ushort ResultSuccess = 0x0001;
    public const ushort ResultInProgress = 0x0002;
    public const ushort ResultParameterOutOfRange = 0x0003;
  }

  #endregion

  #region Erase Data Log

  /// <summary>
  /// Same Start, Status and result layout as EraseSampleHistory; shares Code 0x8002 with
  /// PumpFuseLimit.
  /// </summary>
  public static class EraseDataLog
  {
    public const ushort Code = 0x8002;  // FID_Erase_Data_Log(32770)
    public const ushort ParameterStart = 0xAF23;   // 0xAF23(44835) - In Decimal
    public const ushort ParameterStatus = 0x0000;

    public const ushort ResultFail = 0x0000;
    public const ushort ResultSuccess = 0x0001;
    public const ushort ResultInProgress = 0x0002;
  }

  #endregion

  #region Erase Alarm Log

  /// <summary>
  /// Code 0x800F is not shared with any other class here.
  /// </summary>
  public static class EraseAlarmLog
  {
    public const ushort Code = 0x800F;   // FID_Erase_Alarm_Log(32783)
    public const ushort ParameterStart = 0xAF23;   // 0xAF23(44835) - In Decimal
    public const ushort ParameterStatus = 0x0000;

    public const ushort ResultFail = 0x0000;
    public const ushort ResultSuccess = 0x0001;
    public const ushort ResultInProgress = 0x0002;
  }

  #endregion

  #region Extended Event Log

  public static class ExtendedEventLog
  {
    public const ushort Code = 0x8007;   // FID_Extended_Event_Log(32775)
    /// <summary>
    /// Enable and Disable differ only in their lowest bit: 0x5050 and 0x5051.
    /// </summary>
    public const ushort ParameterEnable = 0x5050;
    public const ushort ParameterDisable = 0x5051;

    public const ushort ResultFail = 0x0000;
    public const ushort ResultSuccess = 0x0001;
  }

  #endregion

  #region Erase Event Log

  /// <summary>
  /// Shares Code 0x8006 with RunDistributorDiagTest.
  /// </summary>
  public static class EraseEventLog
  {
    public const ushort Code = 0x8006;   // FID_Erase_Event_Log(32774)
    public const ushort ParameterStart = 0xAF23;   // 0xAF23(44835) - In Decimal
    public const ushort ParameterStatus = 0x0000;

    public const ushort ResultFail = 0x0000;
    public const ushort ResultSuccess = 0x0001;
    public const ushort ResultInProgress = 0x0002;
  }

  #endregion

  #region Erase File Log

  /// <summary>
  /// Code 0x8008 is not shared with any other class here.
  /// </summary>
  public static class EraseFileLog
  {
    public const ushort Code = 0x8008;   // FID_Erase_File_Log(32776)
    public const ushort ParameterStart = 0xAF23;   // 0xAF23(44835) - In Decimal
    public const ushort ParameterStatus = 0x0000;

    public const ushort ResultFail = 0x0000;
    public const ushort ResultSuccess = 0x0001;
    public const ushort ResultInProgress = 0x0002;
  }

  #endregion

  #region Resume Data Logging

  public static class ResumeDataLogging
  {
    /// <summary>
    /// One of only two Codes below 0x8000, the other being InhibitDataLogging's 0x0001.
    /// </summary>
    public const ushort Code = 0x0002;
    public const ushort ParameterDummy = 0x0000;

    public const ushort ResultFail = 0x0000;
    public const ushort ResultSuccess = 0x0001;
  }

  #endregion

  #region Inhibit Data Logging

  public static class InhibitDataLogging
  {
    public const ushort Code = 0x0001;  // FID_Inhibit_Data_Logging(1)
    public const ushort ParameterSecondsMinimum = 1;    // 1 second
    public const ushort ParameterSecondsMaximum = 3600; // 60 minutes = 1 hour

    public const ushort ResultFail = 0x0000;
    public const ushort ResultSuccess = 0x0001;
    public const ushort ResultInProgress = 0x0002;
    public const ushort ResultParameterOutOfRange = 0x0003;
  }

  #endregion

  #region Liquid Sensor Calibration

  public static class LiquidSensorCalibration
  {
    /// <summary>
    /// Shares Code 0x800A with SensorQuery. The wet and dry parameters mirror each other's nibbles,
    /// and result 3 names a running program rather than an out-of-range value.
    /// </summary>
    public const ushort Code = 0x800A;    // FID_Liquid_Sensor_Calibration(32778)
    public const ushort ParameterWetTubeCalibration = 0xABAB; // = 43947
    public const ushort ParameterDryTubeCalibration = 0xBABA; // = 47802

    public const ushort ResultFail = 0x0000;
    public const ushort ResultSuccess = 0x0001;
    public const ushort ResultInProgress = 0x0002;
    public const ushort ResultProgramRunning = 0x0003;
  }

  #endregion

  #region Reset Pump Time Accumulators

  public static class ResetPumpTimeAccumulators
  {
    public const ushort Code = 0x800B;    // FID_Reset_Pump_Time_Accumulators(32779)
    public const ushort ParameterStart = 0xAF23;  // 0xAF23(44835) - In Decimal

    public const ushort ResultFail = 0x0000;
    public const ushort ResultSuccess = 0x0001;
  }

  #endregion

  #region Run Distributor Diag Test

  /// <summary>
  /// Start and Status are 0x1234 and 0x2345 here, not the 0xAF23 and 0 pair used elsewhere; result
  /// 4 adds a jam outcome. Shares Code 0x8006 with EraseEventLog.
  /// </summary>
  public static class RunDistributorDiagTest
  {
    public const ushort Code = 0x8006;  // FID_Run_Distributor_Diag_Test(32774)
    public const ushort ParameterStart = 0x1234;   // 0x1234(4660) - In Decimal
    public const ushort ParameterStatus = 0x2345;  // 0x2345(9029) - In Decimal

    public const ushort ResultFail = 0x0000;
    public const ushort ResultSuccess = 0x0001;
    public const ushort ResultInProgress = 0x0002;
    public const ushort ResultSampleProgramRunning = 0x0003;
    public const ushort ResultDistributorJam = 0x0004;
  }

  #endregion

  #region Sensor Query

  public static class SensorQuery
  {
    public const ushort Code = 0x800A;    // FID_Sensor_Query(32778)
    /// <summary>
    /// The port parameters use the high byte for the mode, 0x01 with calibrations and 0x02 without,
    /// and the low byte for the port 1 to 4; 0x0203 is port 3 without calibrations.
    /// </summary>
    public const ushort ParameterPort1WithCalibrations = 0x0101;
    public const ushort ParameterPort1WithoutCalibrations = 0x0201;
    public const ushort ParameterPort2WithCalibrations = 0x0102;
    public const ushort ParameterPort2WithoutCalibrations = 0x0202;
    public const ushort ParameterPort3WithCalibrations = 0x0103;
    public const ushort ParameterPort3WithoutCalibrations = 0x0203;
    public const ushort ParameterPort4WithCalibrations = 0x0104;
    public const ushort ParameterPort4WithoutCalibrations = 0x0204;
    public const ushort ParameterStatus = 0x0000;
    public const ushort ParameterAll = 0x0001;

    public const ushort ResultFail = 0x0000;
    public const ushort ResultSuccess = 0x0001;
    public const ushort ResultInProgress = 0x0002;
  }

  #endregion

  #region Refresh IO Module

  public static class RefreshIoModule
  {
    /// <summary>
    /// Takes one fixed key value as its parameter; Code 0x800D is not shared.
    /// </summary>
    public const ushort Code = 0x800D;    // FID_Refresh_IO_Module(32781)
    public const ushort ParameterKey = 0xCDBA;     // 0xCDBA(52666) - In Decimal

    public const ushort ResultFail = 0x0000;
    public const ushort ResultSuccess = 0x0001;
  }

  #endregion

  #region Clear Analog Output Hold Value

  public static class ClearAnalogOutputHoldValue
  {
    public const ushort Code = 0x800C;    // FID_Cleard_Analog_Output_Hold_Value(32780)
    /// <summary>
    /// Channels A, B and C map to parameters 0, 1 and 2.
    /// </summary>
    public const ushort ParameterChannelA = 0x0000;
    public const ushort ParameterChannelB = 0x0001;
    public const ushort ParameterChannelC = 0x0002;

    public const ushort ResultFail = 0x0000;
    public const ushort ResultSuccess = 0x0001;
  }

  #endregion

  #region Sample Program

  public static class BL9000ProgramSequence
  {
    /// <summary>
    /// Three consecutive Codes, 0x8017 to 0x8019, with no parameter or result values defined in
    /// this class.
    /// </summary>
    public const ushort Code = 0x8017;    // FID_BL_Program_Sequeunce(32791)
    public const ushort ManualPurgeCode = 0x8018;
    public const ushort UncalibratedLevelCode = 0x8019;
  }
  #endregion

  #region TestThermalInterface

  public static class TestThermalInterface
  {

    /// <summary>
    /// Code 0x8011 has no other user here; the five parameters step by 0x11 from 0x3311 to 0x3355.
    /// </summary>
    public const ushort Code = 0x8011;
    public const ushort ParameterEnableThermalInterface = 0x3311;
    public const ushort ParameterEnableCompressor = 0x3322;
    public const ushort ParameterDisableCompressor = 0x3333;
    public const ushort ParameterEnableEvaporator = 0x3344;
    public const ushort ParameterDisableEvaporator = 0x3355;

    public const ushort ResultFail = 0x0000;
    public const ushort ResultSuccess = 0x0001;
  }
  #endregion
}
