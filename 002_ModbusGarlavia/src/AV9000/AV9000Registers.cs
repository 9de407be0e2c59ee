using System;

namespace Modbus.Garlavia.AV9000
{
    /// <summary>
    /// AV9000 Modbus Device registers
    /// All addresses start at 40001.
    /// All types shown on right are value type. Actual type is determined by Modbus Manager Center instrument definition file.
    /// </summary>
    public static class AV9000Registers
    {
        #region Modbus Registers
     /// <summary>
     /// 40001 - Velocity in fps - as measured
     /// f32[p=7],n=93ck,r=1.04,qv:53
     /// </summary>
          public static ushort VelocitySOSCompFps = 40001;// f32[p=7],n=93ck,r=1.04,qv:53
          /// <summary>
     /// 40003 - Temperature in Centigrade
     /// f32[p=1],ck,r=1.04
     /// </summary>
          public static ushort TemperatureC = 40003;// f32[p=1],ck,r=1.04
          /// <summary>
     /// 40005 - Level in Inches,  after applying draw-down correction
     /// f32[p=6],n=24,ck,r=1.04
     /// </summary>
          public static ushort DrawDownCorrectedLevelInches = 40005;// f32[p=6],n=24,ck,r=1.04
          /// <summary>
     /// 40007 - Level in Inches, as measured
     /// f32[p=6],n=12,ck,r=1.04
     /// </summary>
          public static ushort RawLevel = 40007;// f32[p=6],n=12,ck,r=1.04
          /// <summary>
     /// 40009 - Flow in CFS
     /// f32[p=6],n=31,ck,r=1.04
     /// </summary>
          public static ushort FlowCfs = 40009;// f32[p=6],n=31,ck,r=1.04
          /// <summary>
     /// 40011 - Measurement gain
     /// u32,ck,r=1.04
     /// </summary>
          public static ushort MeasurementGain = 40011;// u32,ck,r=1.04
          /// <summary>
     /// 40013 - Measurement Flags
     /// u16,ck,r=1.04
     /// </summary>
          public static ushort MeasurementFlags = 40013;// u16,ck,r=1.04
          /// <summary>
     /// 40015 - BestScale
     /// u16,ck,r=1.04
     /// </summary>
          public static ushort BestScale = 40015;// u16,ck,r=1.04
          /// <summary>
     /// 40016 - Quality
     /// u16,ck,r=1.04
     /// </summary>
          public static ushort Quality = 40016;// u16,ck,r=1.04
          /// <summary>
     /// 40017 - Max Velocity in FPS
     /// f32,ck,r=1.04
     /// </summary>
          public static ushort MaxVelFps = 40017;// f32,ck,r=1.04
          /// <summary>
     /// 40019 - Effective Level
     /// f32,ck,r=1.04
     /// </summary>
          public static ushort EffectiveLevel = 40019;// f32,ck,r=1.04
          /// <summary>
     /// 40021 - Draw down correction value
     /// f32,ck,r=1.04
     /// </summary>
          public static ushort DrawDownCorrectionValue = 40021;// f32,ck,r=1.04
          /// <summary>
     /// 40055 - Hzppps
     /// u32,ck,r=1.04
     /// </summary>
          public static ushort HzPerPps = 40055;// u32,ck,r=1.04
          /// <summary>
     /// 40057 - ZoomedCentroid
     /// s32,ck,r=1.04
     /// </summary>
          public static ushort ZoomedCentroid = 40057;// s32,ck,r=1.04
          /// <summary>
     /// 40059 - Doppler Shift 3 Hz
     /// f32,ck,r=1.04
     /// </summary>
          public static ushort DopplerShift3Hz = 40059;// f32,ck,r=1.04
          /// <summary>
     /// 40061 - Doppler Shift 4 Hz
     /// f32,ck,r=1.04
     /// </summary>
          public static ushort DopplerShift4Hz = 40061;// f32,ck,r=1.04
          /// <summary>
     /// 40063 - Doppler 5 Shift Hz
     /// f32,ck,r=1.04
     /// </summary>
          public static ushort DopplerShift5Hz = 40063;// f32,ck,r=1.04
          /// <summary>
     /// 40065 - levelMeasTime
     /// u32,ck,r=1.04
     /// </summary>
          public static ushort LevelMeasTime = 40065;// u32,ck,r=1.04
          /// <summary>
     /// 40066 - velocityMeasTime
     /// u32,ck,r=1.04
     /// </summary>
          public static ushort VelocityMeasTime = 40066;// u32,ck,r=1.04
          /// <summary>
     /// 40067 - Velocity as corrected for SOS measured via Temperature sensor in Metric
     /// f32[p=7],n=93ck,r=1.04,qv:53
     /// </summary>
          public static ushort VelocitySOSCompMps = 40067;// f32[p=7],n=93ck,r=1.04,qv:53
          /// <summary>
     /// 40069 - Temperature in Fahrenheit
     /// f32[p=1],ck,r=1.04
     /// </summary>
          public static ushort TemperatureF = 40069;// f32[p=1],ck,r=1.04
          /// <summary>
     /// 40071 - Level in Feet, after applying draw-down correction
     /// f32[p=6],ck,r=1.04
     /// </summary>
          public static ushort DrawDownCorrectedLevelFeet = 40071;// f32[p=6],ck,r=1.04
          /// <summary>
     /// 40073 - Level in Centimeters, after applying draw-down correction
     /// f32[p=6],ck,r=1.04
     /// </summary>
          public static ushort DrawDownCorrectedLevelCm = 40073;// f32[p=6],ck,r=1.04
          /// <summary>
     /// 40075 - Level in Meters, after applying draw-down correction
     /// f32[p=6],ck,r=1.04
     /// </summary>
          public static ushort DrawDownCorrectedLevelM = 40075;// f32[p=6],ck,r=1.04
          /// <summary>
     /// 40077 - Level in Millimeters, after applying draw-down correction
     /// f32[p=6],ck,r=1.04
     /// </summary>
          public static ushort DrawDownCorrectedLevelMm = 40077;// f32[p=6],ck,r=1.04
          /// <summary>
     /// 40079 - Level offset to offset
     /// f32,ck,r=1.04
     /// </summary>
          public static ushort LvlCalOffset = 40079;// f32,ck,r=1.04
          /// <summary>
     /// 40081 - Current Level offset to site datum
     /// f32,ck,r=1.04
     /// </summary>
          public static ushort LvlSiteOffset = 40081;// f32,ck,r=1.04
          /// <summary>
     /// 40083 - Option Flags
     /// u32,ck,r=1.04
     /// </summary>
          public static ushort OptionFlags = 40083;// u32,ck,r=1.04
          /// <summary>
     /// 40085 - Salinity
     /// f32,ck,r=1.04
     /// </summary>
          public static ushort Salinity = 40085;// f32,ck,r=1.04
          /// <summary>
     /// 40087 - Level Averages
     /// u8,ck,r=1.04
     /// </summary>
          public static ushort LevelAverages = 40087;// u8,ck,r=1.04
          /// <summary>
     /// 40088 - Average Scale 3 FFT
     /// f32,ck,r=1.04
     /// </summary>
          public static ushort FFTAvgScale3 = 40088;// f32,ck,r=1.04
          /// <summary>
     /// 40089 - Average Scale 4 FFT
     /// f32,ck,r=1.04
     /// </summary>
          public static ushort FFTAvgScale4 = 40089;// f32,ck,r=1.04
          /// <summary>
     /// 40090 - Average Scale 5 FFT
     /// f32,ck,r=1.04
     /// </summary>
          public static ushort FFTAvgScale5 = 40090;// f32,ck,r=1.04
          /// <summary>
     /// 40091 - Repeat Count
     /// u8,ck,r=1.04
     /// </summary>
          public static ushort RepeatCount = 40091;// u8,ck,r=1.04
          /// <summary>
     /// 40092 - Delay
     /// u32,ck,r=1.04
     /// </summary>
          public static ushort DelayTime = 40092;// u32,ck,r=1.04
          /// <summary>
     /// 40093 - Threshholding Margin Scale 3
     /// f32,ck,r=1.04
     /// </summary>
          public static ushort ThresholdingMarginScale3 = 40093;// f32,ck,r=1.04
          /// <summary>
     /// 40095 - Threshholding Margin Scale 4
     /// f32,ck,r=1.04
     /// </summary>
          public static ushort ThresholdingMarginScale4 = 40095;// f32,ck,r=1.04
          /// <summary>
     /// 40097 - Threshholding Margin Scale 5
     /// f32,ck,r=1.04
     /// </summary>
          public static ushort ThresholdingMarginScale5 = 40097;// f32,ck,r=1.04
          /// <summary>
     /// 40099 - Velocity Headroom
     /// f32,ck,r=1.04
     /// </summary>
          public static ushort VelocityHeadroom = 40099;// f32,ck,r=1.04
          /// <summary>
     /// 40101 - Primary Device
     /// u32,ck,r=1.04
     /// </summary>
          public static ushort PrimaryDevice = 40101;// u32,ck,r=1.04
          /// <summary>
     /// 40102 - Dimension 1
     /// f32,ck,r=1.04
     /// </summary>
          public static ushort Dimension1 = 40102;// f32,ck,r=1.04
          /// <summary>
     /// 40104 - Dimension 2
     /// f32,ck,r=1.04
     /// </summary>
          public static ushort Dimension2 = 40104;// f32,ck,r=1.04
          /// <summary>
     /// 40106 - Dimension 3
     /// f32,ck,r=1.04
     /// </summary>
          public static ushort Dimension3 = 40106;// f32,ck,r=1.04
          /// <summary>
     /// 40108 - Doppler Limit Low
     /// u32,ck,r=1.04
     /// </summary>
          public static ushort DopplerLimLow = 40108;// u32,ck,r=1.04
          /// <summary>
     /// 40110 - Doppler Limit High
     /// u32,ck,r=1.04
     /// </summary>
          public static ushort DopplerLimHigh = 40110;// u32,ck,r=1.04
          /// <summary>
     /// 40112 - Hint Mode
     /// u16,ck,r=1.04
     /// </summary>
          public static ushort HintMode = 40112;// u16,ck,r=1.04
          /// <summary>
     /// 40113 - Expected Velocity
     /// f32,ck,r=1.04
     /// </summary>
          public static ushort ExpectedVelocity = 40113;// f32,ck,r=1.04
          /// <summary>
     /// 40115 - Expected Level
     /// f32,ck,r=1.04
     /// </summary>
          public static ushort ExpectedLevel = 40115;// f32,ck,r=1.04
          /// <summary>
     /// 40127 - Locate String
     /// str,ck,r=1.04
     /// </summary>
          public static ushort LocateStr = 40127;// str,ck,r=1.04
          /// <summary>
     /// 40127 - Locate String - Register Count
     /// str,ck,r=1.04
     /// </summary>
          public static ushort LocateStrRegisterCount = 6;// str,ck,r=1.04
          /// <summary>
     /// 40133 - Log Interval
     /// u16,ck,r=1.04
     /// </summary>
          public static ushort LogInterval = 40133;// u16,ck,r=1.04
          /// <summary>
     /// 40134 - File Transfer Raw data log start address
     /// s32,ck,r=1.04
     /// </summary>
          public static ushort DL_StartAddr = 40134;// s32,ck,r=1.04
          /// <summary>
     /// 40136 - File Transfer Raw data log length to be overwritten
     /// s32,ck,r=1.04
     /// </summary>
          public static ushort DL_OldLen = 40136;// s32,ck,r=1.04
          /// <summary>
     /// 40138 - File Transfer Raw data log length of written data
     /// s32,ck,r=1.04
     /// </summary>
          public static ushort DL_Len = 40138;// s32,ck,r=1.04
          /// <summary>
     /// 40140 - File Transfer Raw data log length of new record
     /// u16,ck,r=1.04
     /// </summary>
          public static ushort DL_NewRecLen = 40140;// u16,ck,r=1.04
          /// <summary>
     /// 40142 - File Transfer Raw data log length of open record
     /// u16,ck,r=1.04
     /// </summary>
          public static ushort DL_OpenRecLen = 40142;// u16,ck,r=1.04
          /// <summary>
     /// 40144 - File Transfer Event log start address
     /// s32,ck,r=1.04
     /// </summary>
          public static ushort EL_StartAddr = 40144;// s32,ck,r=1.04
          /// <summary>
     /// 40146 - File Transfer Event log length to be overwritten
     /// s32,ck,r=1.04
     /// </summary>
          public static ushort EL_OldLen = 40146;// s32,ck,r=1.04
          /// <summary>
     /// 40148 - File Transfer Event log length of written data
     /// s32,ck,r=1.04
     /// </summary>
          public static ushort EL_Len = 40148;// s32,ck,r=1.04
          /// <summary>
     /// 40150 - File Transfer Event log length of new record
     /// u32,ck,r=1.04
     /// </summary>
          public static ushort EL_NewRecLen = 40150;// u32,ck,r=1.04
          /// <summary>
     /// 40152 - File Transfer Log erase validation
     /// u16,ck,r=1.04
     /// </summary>
          public static ushort DL_Valid = 40152;// u16,ck,r=1.04
          /// <summary>
     /// 40153 - File Transfer Log erase validation
     /// u16,ck,r=1.04
     /// </summary>
          public static ushort EL_Valid = 40153;// u16,ck,r=1.04
          /// <summary>
     /// 40154 - File Transfer Raw data log current location
     /// u32,ck,r=1.04
     /// </summary>
          public static ushort DL_Loc = 40154;// u32,ck,r=1.04
          /// <summary>
     /// 40156 - File Transfer Event log current location
     /// u32,ck,r=1.04
     /// </summary>
          public static ushort EL_Loc = 40156;// u32,ck,r=1.04
          /// <summary>
     /// 40158 - File Transfer Erase Raw data log
     /// u16,ck,r=1.04
     /// </summary>
          public static ushort DL_Erase = 40158;// u16,ck,r=1.04
          /// <summary>
     /// 40159 - File Transfer Erase Event log
     /// u16,ck,r=1.04
     /// </summary>
          public static ushort EL_Erase = 40159;// u16,ck,r=1.04
        #endregion
    }
}
