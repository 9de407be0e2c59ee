/*
 * Holding register addresses for the instrument, written in the 40001-based numbering common for
 * Modbus holding registers and typed as ushort, which holds every listed value. Most entries step
 * by two addresses from the one before, and the single-address steps are noted where they occur.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
    public enum Registers : ushort
    {
        PumpCurrent = 40001,
        PumpMaxFaultCurrent = 40003,
        PumpTimeForward = 40005,
        PumpTimeReverse = 40007,
        /// <summary>
        /// LastKeyPress and PowerSupplyAdcCounts each sit one address below the next entry, as does
        /// FullBottleStatus at 40017, unlike the two-address steps elsewhere.
        /// </summary>
        LastKeyPress = 40009,
        PowerSupplyAdcCounts = 40010,
        ThermalRefrigeratorTemperature = 40011,
        ThermalEvaporatorTemperature = 40013,
        ThermalAmbientTemperature = 40015,
        FullBottleStatus = 40017,
        /// <summary>
        /// The sixteen measurement values start at 40018 and step by two, so value n is at 40018 +
        /// 2(n - 1); for MeasurementValue5 that is 40018 + 8 = 40026.
        /// </summary>
        MeasurementValue1 = 40018,
        MeasurementValue2 = 40020,
        MeasurementValue3 = 40022,
        MeasurementValue4 = 40024,
        MeasurementValue5 = 40026,
        MeasurementValue6 = 40028,
        MeasurementValue7 = 40030,
        MeasurementValue8 = 40032,
        MeasurementValue9 = 40034,
        MeasurementValue10 = 40036,
        MeasurementValue11 = 40038,
        MeasurementValue12 = 40040,
        MeasurementValue13 = 40042,
        MeasurementValue14 = 40044,
        MeasurementValue15 = 40046,
        MeasurementValue16 = 40048,
        /// <summary>
        /// Each measurement has an A and a B description two addresses apart, so each pair takes
        /// four addresses: nA is 40050 + 4(n - 1) and nB is two higher, which gives 3A at 40058 and
        /// 3B at 40060.
        /// </summary>
        MeasurementDescription1A = 40050,
        MeasurementDescription1B = 40052,
        MeasurementDescription2A = 40054,
        MeasurementDescription2B = 40056,
        MeasurementDescription3A = 40058,
        MeasurementDescription3B = 40060,
        MeasurementDescription4A = 40062,
        MeasurementDescription4B = 40064,
        MeasurementDescription5A = 40066,
        MeasurementDescription5B = 40068,
        MeasurementDescription6A = 40070,
        MeasurementDescription6B = 40072,
        MeasurementDescription7A = 40074,
        MeasurementDescription7B = 40076,
        MeasurementDescription8A = 40078,
        MeasurementDescription8B = 40080,
        MeasurementDescription9A = 40082,
        MeasurementDescription9B = 40084,
        MeasurementDescription10A = 40086,
        MeasurementDescription10B = 40088,
        MeasurementDescription11A = 40090,
        MeasurementDescription11B = 40092,
        MeasurementDescription12A = 40094,
        MeasurementDescription12B = 40096,
        MeasurementDescription13A = 40098,
        MeasurementDescription13B = 40100,
        MeasurementDescription14A = 40102,
        MeasurementDescription14B = 40104,
        MeasurementDescription15A = 40106,
        MeasurementDescription15B = 40108,
        MeasurementDescription16A = 40110,
        MeasurementDescription16B = 40112,
        DataFlashSector = 40114,
        /// <summary>
        /// Each analog input block puts its ADC count one address before the loop values, then
        /// steps by two; the B block repeats the A layout 15 addresses higher, so MfgGainAiA 40122
        /// + 15 gives MfgGainAiB 40137.
        /// </summary>
        AdcCountsAiA = 40115,
        LoopValueMfgCalibrationAiA = 40116,
        LoopValueUserCalibrationAiA = 40118,
        ProcessValueAiA = 40120,
        MfgGainAiA = 40122,
        MfgOffsetAiA = 40124,
        UserGainAiA = 40126,
        UserOffsetAiA = 40128,
        AdcCountsAiB = 40130,
        LoopValueMfgCalibrationAiB = 40131,
        LoopValueUserCalibrationAiB = 40133,
        ProcessValueAiB = 40135,
        MfgGainAiB = 40137,
        MfgOffsetAiB = 40139,
        UserGainAiB = 40141,
        UserOffsetAiB = 40143,
        /// <summary>
        /// Output blocks A, B and C share one layout 13 addresses apart: the DAC count, then the
        /// loop value one higher, then two-address steps; UserGainAoC is 40154 + 2 × 13 = 40180.
        /// </summary>
        DacCountsAoA = 40145,
        LoopValueAoA = 40146,
        ProcessValueAoA = 40148,
        MfgGainAoA = 40150,
        MfgOffsetAoA = 40152,
        UserGainAoA = 40154,
        UserOffsetAoA = 40156,
        DacCountsAoB = 40158,
        LoopValueAoB = 40159,
        ProcessValueAoB = 40161,
        MfgGainAoB = 40163,
        MfgOffsetAoB = 40165,
        UserGainAoB = 40167,
        UserOffsetAoB = 40169,
        DacCountsAoC = 40171,
        LoopValueAoC = 40172,
        ProcessValueAoC = 40174,
        MfgGainAoC = 40176,
        MfgOffsetAoC = 40178,
        UserGainAoC = 40180,
        UserOffsetAoC = 40182,
        InstrumentDescriptorSize = 40184,
        SystemAlarm1 = 40208,
    };
}
