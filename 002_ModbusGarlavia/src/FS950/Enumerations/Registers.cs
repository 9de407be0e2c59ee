/*
 * Maps named MELMEDOR values to Modbus holding-register addresses held as ushort, most written as
 * 40000 plus an offset. The groups are: measurement values and descriptions at offsets 4 to 98,
 * analog input and output calibration at 100 to 152, supply, rain and alarm at 154 to 158, and
 * data-log information at 174 to 184. Control fields are given as literal numbers. Several members
 * share an address, so a number read back cannot be mapped to one unique name.
 */
namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible MELMEDOR's register addresses.
    /// </summary>
    public enum Registers : ushort
    {
        /// <summary>
        /// The cast is not needed for range, since 40180 fits in a ushort (at most 65535). Cast and
        /// uncast members compile to the same kind of value. This address equals DataLogLength,
        /// 40000 + 180.
        /// </summary>
        ServerVerificationCode8	                = (ushort)(40000 + 180),
        /// <summary>
        /// 40008 is also MeasurementValue3, so one switch with case labels for both members would
        /// not compile because the case labels duplicate.
        /// </summary>
        SectorReadNum                            =     40008,
        ModemType                                =     40009,
        /// <summary>
        /// 40010 is also MeasurementValue4, and the next field, TransactionField at 40011, is also
        /// ThermalRefrigeratorTemperature.
        /// </summary>
        ModemCallStatus                          =     40010,
        TransactionField                         =     40011,
        /// <summary>
        /// 40004 is the same address as MeasurementValue1, the first member of the measurement
        /// block.
        /// </summary>
        RealtimeChannelData                      =     40004,
        EventLogRequestField                     =     40106,
        SampleLogRequestField                    =     40123,
        /// <summary>
        /// 40128 is shared with UserOffsetAiA and DacCountsAoB.
        /// </summary>
        AlarmLogRequestField                     =     40128,
        /// <summary>
        /// 40178 is shared with DataLogOldLength.
        /// </summary>
        ModelType                                =     40178,
        CallResultCode                           =     40191,
        ModemActivationStatus                    =     40193,
        DataLogReadSuccessfully                  =     40283,

        /// <summary>
        /// Offsets 1, 2 and 3 (LastKeyPress, PowerSupplyAdcCounts and InstrumentDescriptorSize)
        /// step by one, up to the measurement block at offset 4.
        /// </summary>
        LastKeyPress                             = (ushort)(40000 +  1),		// Data Values
        PowerSupplyAdcCounts                     = (ushort)(40000 +  2),		// Data Values

        /// <summary>
        /// The thermal values and FullBottleStatus sit on the odd offsets 11, 13, 15 and 17. These
        /// fall between the even offsets used by MeasurementValue4 to MeasurementValue8.
        /// </summary>
        ThermalRefrigeratorTemperature           = (ushort)(40000 + 11),		// 9104; FreezerTemperature
        ThermalEvaporatorTemperature             = (ushort)(40000 + 13),		// 9105; EvaporatorTemperature
        ThermalAmbientTemperature                = (ushort)(40000 + 15),		// 9108; AmbientTemperature
        FullBottleStatus                         = (ushort)(40000 + 17),		// 9102

        /// <summary>
        /// Measurement value n sits at offset 4 + 2(n − 1). For example, MeasurementValue16 is
        /// 40000 + 4 + 30 = 40034, just below MeasurementDescription1A at 40036.
        /// </summary>
        MeasurementValue1                        = (ushort)(40000 +  4),		// 9001  Measurement Configuration (Most should be read only)
        MeasurementValue2                        = (ushort)(40000 +  6),
        MeasurementValue3                        = (ushort)(40000 +  8),
        MeasurementValue4                        = (ushort)(40000 + 10),
        MeasurementValue5                        = (ushort)(40000 + 12),
        MeasurementValue6                        = (ushort)(40000 + 14),
        MeasurementValue7                        = (ushort)(40000 + 16),
        MeasurementValue8                        = (ushort)(40000 + 18),
        MeasurementValue9                        = (ushort)(40000 + 20),
        MeasurementValue10                       = (ushort)(40000 + 22),
        MeasurementValue11                       = (ushort)(40000 + 24),
        MeasurementValue12                       = (ushort)(40000 + 26),
        MeasurementValue13                       = (ushort)(40000 + 28),
        MeasurementValue14                       = (ushort)(40000 + 30),
        MeasurementValue15                       = (ushort)(40000 + 32),
        MeasurementValue16                       = (ushort)(40000 + 34),
        /// <summary>
        /// Each measurement has an A and a B description two addresses apart, and measurement n's A
        /// is at offset 36 + 4(n − 1). For example, MeasurementDescription3A is 40000 + 36 + 8 =
        /// 40044 and 3B is 40046. The block ends with 16B at 40098.
        /// </summary>
        MeasurementDescription1A                 = (ushort)(40000 + 36),
        MeasurementDescription1B                 = (ushort)(40000 + 38),
        MeasurementDescription2A                 = (ushort)(40000 + 40),
        MeasurementDescription2B                 = (ushort)(40000 + 42),
        MeasurementDescription3A                 = (ushort)(40000 + 44),
        MeasurementDescription3B                 = (ushort)(40000 + 46),
        MeasurementDescription4A                 = (ushort)(40000 + 48),
        MeasurementDescription4B                 = (ushort)(40000 + 50),
        MeasurementDescription5A                 = (ushort)(40000 + 52),
        MeasurementDescription5B                 = (ushort)(40000 + 54),
        MeasurementDescription6A                 = (ushort)(40000 + 56),
        MeasurementDescription6B                 = (ushort)(40000 + 58),
        MeasurementDescription7A                 = (ushort)(40000 + 60),
        MeasurementDescription7B                 = (ushort)(40000 + 62),
        MeasurementDescription8A                 = (ushort)(40000 + 64),
        MeasurementDescription8B                 = (ushort)(40000 + 66),
        MeasurementDescription9A                 = (ushort)(40000 + 68),
        MeasurementDescription9B                 = (ushort)(40000 + 70),
        MeasurementDescription10A                = (ushort)(40000 + 72),
        MeasurementDescription10B                = (ushort)(40000 + 74),
        MeasurementDescription11A                = (ushort)(40000 + 76),
        MeasurementDescription11B                = (ushort)(40000 + 78),
        MeasurementDescription12A                = (ushort)(40000 + 80),
        MeasurementDescription12B                = (ushort)(40000 + 82),
        MeasurementDescription13A                = (ushort)(40000 + 84),
        MeasurementDescription13B                = (ushort)(40000 + 86),
        MeasurementDescription14A                = (ushort)(40000 + 88),
        MeasurementDescription14B                = (ushort)(40000 + 90),
        MeasurementDescription15A                = (ushort)(40000 + 92),
        MeasurementDescription15B                = (ushort)(40000 + 94),
        MeasurementDescription16A                = (ushort)(40000 + 96),
        MeasurementDescription16B                = (ushort)(40000 + 98),


        /// <summary>
        /// 40114 is declared before the internal input block, but its value lies one past that
        /// block's last member, UserOffsetAiInternal at 40113.
        /// </summary>
        DataFlashSector                          = (ushort)(40000 + 114),     // 9014  DataFlashSector

        /// <summary>
        /// Each analog input block opens with its ADC count. The next member is one address later
        /// and the rest are two apart, so the internal block runs 100, 101, 103 and on to 113.
        /// </summary>
        AdcCountsAiInternal                      = (ushort)(40000 + 100),      // 9015  Internal Analog Input Channel
        LoopValueMfgCalibrationAiInternal        = (ushort)(40000 + 101),
        LoopValueUserCalibrationAiInternal       = (ushort)(40000 + 103),
        ProcessValueAiInternal                   = (ushort)(40000 + 105),
        MfgGainAiInternal                        = (ushort)(40000 + 107),
        MfgOffsetAiInternal                      = (ushort)(40000 + 109),
        UserGainAiInternal                       = (ushort)(40000 + 111),
        UserOffsetAiInternal                     = (ushort)(40000 + 113),

        /// <summary>
        /// Channel A repeats the pattern from offset 115 and channel B from 130. Channel B's first
        /// member, at 40130, is two past UserOffsetAiA at 40128.
        /// </summary>
        AdcCountsAiA                             = (ushort)(40000 + 115),      // 9016  Analog Input Channel A
        LoopValueMfgCalibrationAiA               = (ushort)(40000 + 116),
        LoopValueUserCalibrationAiA              = (ushort)(40000 + 118),
        ProcessValueAiA                          = (ushort)(40000 + 120),
        MfgGainAiA                               = (ushort)(40000 + 122),
        MfgOffsetAiA                             = (ushort)(40000 + 124),
        UserGainAiA                              = (ushort)(40000 + 126),
        UserOffsetAiA                            = (ushort)(40000 + 128),

        AdcCountsAiB                             = (ushort)(40000 + 130),      // 9017  Analog Input Channel B
        LoopValueMfgCalibrationAiB               = (ushort)(40000 + 131),
        LoopValueUserCalibrationAiB              = (ushort)(40000 + 133),
        ProcessValueAiB                          = (ushort)(40000 + 135),
        MfgGainAiB                               = (ushort)(40000 + 137),
        MfgOffsetAiB                             = (ushort)(40000 + 139),
        UserGainAiB                              = (ushort)(40000 + 141),
        UserOffsetAiB                            = (ushort)(40000 + 143),


        /// <summary>
        /// The output blocks reuse input addresses. Every AoA member matches an AiA member, for
        /// example DacCountsAoA and AdcCountsAiA are both 40115. Output blocks have one loop value
        /// instead of two, so they end two addresses sooner.
        /// </summary>
        DacCountsAoA                             = (ushort)(40000 + 115),      // 9017  Analog Output Channel A
        LoopValueAoA                             = (ushort)(40000 + 116),
        ProcessValueAoA                          = (ushort)(40000 + 118),
        MfgGainAoA                               = (ushort)(40000 + 120),
        MfgOffsetAoA                             = (ushort)(40000 + 122),
        UserGainAoA                              = (ushort)(40000 + 124),
        UserOffsetAoA                            = (ushort)(40000 + 126),

        /// <summary>
        /// DacCountsAoB (40128) equals UserOffsetAiA. Its members from 40131 to 40139 equal channel
        /// B input members, for example ProcessValueAoB and LoopValueMfgCalibrationAiB are both
        /// 40131.
        /// </summary>
        DacCountsAoB                             = (ushort)(40000 + 128),      // 9018  Analog Output Channel B
        LoopValueAoB                             = (ushort)(40000 + 129),
        ProcessValueAoB                          = (ushort)(40000 + 131),
        MfgGainAoB                               = (ushort)(40000 + 133),
        MfgOffsetAoB                             = (ushort)(40000 + 135),
        UserGainAoB                              = (ushort)(40000 + 137),
        UserOffsetAoB                            = (ushort)(40000 + 139),

        /// <summary>
        /// Channel C starts at 40141, the same address as UserGainAiB, and ends at 40152, just
        /// below PowerSupplyVoltage.
        /// </summary>
        DacCountsAoC                             = (ushort)(40000 + 141),      // 9019  Analog Output Channel C
        LoopValueAoC                             = (ushort)(40000 + 142),
        ProcessValueAoC                          = (ushort)(40000 + 144),
        MfgGainAoC                               = (ushort)(40000 + 146),
        MfgOffsetAoC                             = (ushort)(40000 + 148),
        UserGainAoC                              = (ushort)(40000 + 150),
        UserOffsetAoC                            = (ushort)(40000 + 152),

        /// <summary>
        /// The supply voltage, rain counts and SystemAlarm1 continue two apart at 154, 156 and 158.
        /// </summary>
        PowerSupplyVoltage                       = (ushort)(40000 + 154),    // 9096
        RainCounts                               = (ushort)(40000 + 156),    //(u16)EngineeringUnits


        /// <summary>
        /// 40000 + 3 fills the gap between PowerSupplyAdcCounts (40002) and MeasurementValue1
        /// (40004).
        /// </summary>
        InstrumentDescriptorSize                 = (ushort)(40000 +3),

        // XML Values

        SystemAlarm1                              	= 40000 + 158,

        // Data Log Information

        DataLogLastUpdateTime                     	= 40000 + 174,
        /// <summary>
        /// The data-log fields step by two from 40174 to 40184. DataLogOldLength and DataLogLength
        /// share 40178 and 40180 with ModelType and ServerVerificationCode8.
        /// </summary>
        DataLogStartAddress                       	= 40000 + 176,
        DataLogOldLength                          	= 40000 + 178,
        DataLogLength                             	= 40000 + 180,
        DataLogNewRecordLength                    	= 40000 + 182,
        /// <summary>
        /// 40184 is the last data-log offset. CallResultCode (40191) and ModemActivationStatus
        /// (40193) lie just beyond it, and DataLogReadSuccessfully (40283) is the highest address
        /// in the enum.
        /// </summary>
        DataLogPercentUsed                      	= 40000 + 184
    }
}
