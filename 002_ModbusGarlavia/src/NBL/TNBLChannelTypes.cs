/*
 * Holds the lookup tables for logger measurement channels: one enum with 117 channel identifiers
 * and four static switch-based mappings over it. A caller that holds a data source and a data
 * parameter calls GetChannelID to get a channel. It then passes that channel to GetName,
 * GetNameAbbr or GetBaseUnit to get a display label or the unit its value is expressed in. No
 * fields are shared and the methods can be called in any order, because each one is a pure lookup
 * over its arguments. Unknown (0) is the common fallback: unmapped pairs produce it, and it yields
 * empty names and the Unknown unit. Adding a channel means updating the enum and every switch
 * below, or the new member silently falls through to those fallbacks.
 */
#region Imports

using System;
using System.Collections.Generic;

#endregion

namespace Modbus.Garlavia.NBL
{
    /// <summary>
    /// Static class with no fields, so each member answers from its arguments alone and nothing
    /// carries over between calls or threads.
    /// </summary>
    public static class TNBLChannelTypes
    {
        /// <summary>
        /// Only Unknown and PowerSupply have explicit values; every later member takes the previous
        /// value plus one. Inserting, removing or reordering a member therefore shifts the int of
        /// every member after it. That changes the list GetIDList reports and the meaning of any
        /// int that code elsewhere has stored or exchanged for a channel.
        /// </summary>
        public enum eChannelID
        {
            /// <summary>
            /// Zero, so it is also default(eChannelID). GetChannelID returns it for any
            /// source/parameter pair it does not map. GetName and GetNameAbbr turn it into
            /// String.Empty, and GetBaseUnit turns it into the Unknown unit, because none of those
            /// switches has a case for it.
            /// </summary>
            Unknown        = 0,
            /// <summary>
            /// Value 1, the supply that GetChannelID reports only for the PowerSupply parameter
            /// from the Logger source. The same parameter from a port maps to the Pwr9xx members
            /// further down instead.
            /// </summary>
            PowerSupply    = 1,
            /// <summary>
            /// Value 2, and ModemSignalQuality below is 3. Neither has per-port variants, so
            /// GetChannelID returns them whatever source is passed.
            /// </summary>
            ModemSignalStrength,
            ModemSignalQuality,
            /// <summary>
            /// Value 4, opening the first four-member block. In each block the port number is the
            /// trailing digit, and values run in port order. Example: Level3 = Level1 + 2 = 6. No
            /// switch computes this offset; every mapping lists each member explicitly, so the
            /// arithmetic only matters for the stored int values.
            /// </summary>
            Level1,
            Level2,
            Level3,
            Level4,
            /// <summary>
            /// Velocity1..Velocity4 take 8..11.
            /// </summary>
            Velocity1,
            Velocity2,
            Velocity3,
            Velocity4,
            /// <summary>
            /// Flow1..Flow4 take 12..15.
            /// </summary>
            Flow1,
            Flow2,
            Flow3,
            Flow4,
            /// <summary>
            /// Temperature1..Temperature4 take 16..19.
            /// </summary>
            Temperature1,
            Temperature2,
            Temperature3,
            Temperature4,
            /// <summary>
            /// SurchargeLevel1..SurchargeLevel4 take 20..23.
            /// </summary>
            SurchargeLevel1,
            SurchargeLevel2,
            SurchargeLevel3,
            SurchargeLevel4,
            /// <summary>
            /// SurchargeVelocity1..SurchargeVelocity4 take 24..27.
            /// </summary>
            SurchargeVelocity1,
            SurchargeVelocity2,
            SurchargeVelocity3,
            SurchargeVelocity4,
            /// <summary>
            /// SurfaceVelocity1..SurfaceVelocity4 take 28..31. GetBaseUnit gives all three velocity
            /// families the same unit.
            /// </summary>
            SurfaceVelocity1,
            SurfaceVelocity2,
            SurfaceVelocity3,
            SurfaceVelocity4,
            /// <summary>
            /// Conductivity1..Conductivity4 take 32..35.
            /// </summary>
            Conductivity1,
            Conductivity2,
            Conductivity3,
            Conductivity4,
            /// <summary>
            /// Distance1..Distance4 take 36..39. The Min, Max and reading-count blocks that follow
            /// continue in steps of four: 40, 44 and 48.
            /// </summary>
            Distance1,
            Distance2,
            Distance3,
            Distance4,
            MinDistance1,
            MinDistance2,
            MinDistance3,
            MinDistance4,
            MaxDistance1,
            MaxDistance2,
            MaxDistance3,
            MaxDistance4,
            /// <summary>
            /// DistanceReadingCount1..DistanceReadingCount4 take 48..51 and carry no unit in
            /// GetBaseUnit.
            /// </summary>
            DistanceReadingCount1,
            DistanceReadingCount2,
            DistanceReadingCount3,
            DistanceReadingCount4,
            /// <summary>
            /// PMR1..PMR4 take 52..55.
            /// </summary>
            PMR1,
            PMR2,
            PMR3,
            PMR4,
            /// <summary>
            /// NOS1..NOS4 take 56..59.
            /// </summary>
            NOS1,
            NOS2,
            NOS3,
            NOS4,
            /// <summary>
            /// Value 60, a single member with no port variants between two four-member blocks.
            /// Every block after it starts at a value one higher than a multiple of four, e.g.
            /// Gain1 = 61, so a block's first value cannot be assumed to be divisible by four.
            /// </summary>
            Rain,
            /// <summary>
            /// Gain1..Gain4 take 61..64.
            /// </summary>
            Gain1,
            Gain2,
            Gain3,
            Gain4,
            /// <summary>
            /// MeasurementFlag1..MeasurementFlag4 take 65..68.
            /// </summary>
            MeasurementFlag1,
            MeasurementFlag2,
            MeasurementFlag3,
            MeasurementFlag4,
            /// <summary>
            /// RawLevel1..RawLevel4 take 69..72.
            /// </summary>
            RawLevel1,
            RawLevel2,
            RawLevel3,
            RawLevel4,
            /// <summary>
            /// PH_ORP1..PH_ORP4 take 73..76.
            /// </summary>
            PH_ORP1,
            PH_ORP2,
            PH_ORP3,
            PH_ORP4,
            /// <summary>
            /// Seven input blocks, lettered A through G, each with one member per port. Together
            /// they span 77..104: InputChA1 = 77 and InputChG4 = 104. The letter picks the input
            /// and the trailing digit picks the port.
            /// </summary>
            InputChA1,
            InputChA2,
            InputChA3,
            InputChA4,
            InputChB1,
            InputChB2,
            InputChB3,
            InputChB4,
            InputChC1,
            InputChC2,
            InputChC3,
            InputChC4,
            InputChD1,
            InputChD2,
            InputChD3,
            InputChD4,
            InputChE1,
            InputChE2,
            InputChE3,
            InputChE4,
            InputChF1,
            InputChF2,
            InputChF3,
            InputChF4,
            InputChG1,
            InputChG2,
            InputChG3,
            InputChG4,
            /// <summary>
            /// Pwr9xx1..Pwr9xx4 take 105..108. GetChannelID produces them for the PowerSupply
            /// parameter from Port1..Port4, while the Logger source gives PowerSupply.
            /// </summary>
            Pwr9xx1,        // Power Supply measured at the sensor by the Sensor Monitoring/Diagnostic system. (hard-wired sensor)
            Pwr9xx2,
            Pwr9xx3,
            Pwr9xx4,
            /// <summary>
            /// BestScale1..BestScale4 take 109..112.
            /// </summary>
            BestScale1,
            BestScale2,
            BestScale3,
            BestScale4,
            /// <summary>
            /// Quality1..Quality4 take 113..116. Quality4 is the largest value, so the enum covers
            /// exactly the range 0..116.
            /// </summary>
            Quality1,
            Quality2,
            Quality3,
            /// <summary>
            /// Members appended after Quality4 get 117 onward and leave every existing value
            /// unchanged. Appending is the only kind of edit that does not renumber anything.
            /// </summary>
            Quality4,
        }

        /// <summary>
        /// Returns the int value of every enum member, Unknown included, in ascending order,
        /// because Enum.GetValues sorts by value. With the current members that is 0, 1, 2, …, 116:
        /// 117 entries with no gaps, since all values past PowerSupply are implicit.
        /// </summary>
        public static IList<int> GetIDList()
        {
            // A new list is built on every call, so a caller may modify the result without
            // affecting later calls.
            IList<int> ids = new List<int>();

            // The foreach unboxes each element to int. That works only while the enum's underlying
            // type stays int; with another underlying type the unboxing would throw
            // InvalidCastException.
            foreach (int id in Enum.GetValues(typeof(eChannelID)))
            {
                ids.Add(id);
            }

            return ids;
        }

        /// <summary>
        /// Maps a channel to its full display name. Port 1 members get the bare name and ports 2–4
        /// append a space and the port digit, e.g. Flow1 gives "Flow" and Flow3 gives "Flow 3".
        /// Single members such as Rain have no suffix. The result is never null: anything without a
        /// case yields String.Empty.
        /// </summary>
        public static string GetName( eChannelID channelID )
        {
            switch (channelID)
            {
                // "Power Supply" names the logger's own supply. The port supplies further down
                // carry a "9xx" prefix, so the two families stay distinct in a list of names.
                case eChannelID.PowerSupply:            return "Power Supply";
                case eChannelID.ModemSignalStrength:    return "Modem Signal Strength";
                case eChannelID.ModemSignalQuality:     return "Modem Signal Quality";
                // Level1 has no "1" in its name, unlike Level2..Level4. Every per-port family in
                // this switch follows that pattern.
                case eChannelID.Level1:                 return "Level";
                case eChannelID.Level2:                 return "Level 2";
                case eChannelID.Level3:                 return "Level 3";
                case eChannelID.Level4:                 return "Level 4";
                case eChannelID.Velocity1:              return "Velocity";
                case eChannelID.Velocity2:              return "Velocity 2";
                case eChannelID.Velocity3:              return "Velocity 3";
                case eChannelID.Velocity4:              return "Velocity 4";
                case eChannelID.Flow1:                  return "Flow";
                case eChannelID.Flow2:                  return "Flow 2";
                case eChannelID.Flow3:                  return "Flow 3";
                case eChannelID.Flow4:                  return "Flow 4";
                case eChannelID.Temperature1:           return "Temperature";
                case eChannelID.Temperature2:           return "Temperature 2";
                case eChannelID.Temperature3:           return "Temperature 3";
                case eChannelID.Temperature4:           return "Temperature 4";
                case eChannelID.SurchargeLevel1:        return "Surcharge Level";
                case eChannelID.SurchargeLevel2:        return "Surcharge Level 2";
                case eChannelID.SurchargeLevel3:        return "Surcharge Level 3";
                case eChannelID.SurchargeLevel4:        return "Surcharge Level 4";
                case eChannelID.SurchargeVelocity1:     return "Surcharge Velocity";
                case eChannelID.SurchargeVelocity2:     return "Surcharge Velocity 2";
                case eChannelID.SurchargeVelocity3:     return "Surcharge Velocity 3";
                case eChannelID.SurchargeVelocity4:     return "Surcharge Velocity 4";
                case eChannelID.SurfaceVelocity1:       return "Surface Velocity";
                case eChannelID.SurfaceVelocity2:       return "Surface Velocity 2";
                case eChannelID.SurfaceVelocity3:       return "Surface Velocity 3";
                case eChannelID.SurfaceVelocity4:       return "Surface Velocity 4";
                case eChannelID.Conductivity1:          return "Conductivity";
                case eChannelID.Conductivity2:          return "Conductivity 2";
                case eChannelID.Conductivity3:          return "Conductivity 3";
                case eChannelID.Conductivity4:          return "Conductivity 4";
                case eChannelID.Distance1:              return "Distance";
                case eChannelID.Distance2:              return "Distance 2";
                case eChannelID.Distance3:              return "Distance 3";
                case eChannelID.Distance4:              return "Distance 4";
                case eChannelID.MinDistance1:           return "Min Distance";
                case eChannelID.MinDistance2:           return "Min Distance 2";
                case eChannelID.MinDistance3:           return "Min Distance 3";
                case eChannelID.MinDistance4:           return "Min Distance 4";
                case eChannelID.MaxDistance1:           return "Max Distance";
                case eChannelID.MaxDistance2:           return "Max Distance 2";
                case eChannelID.MaxDistance3:           return "Max Distance 3";
                case eChannelID.MaxDistance4:           return "Max Distance 4";
                case eChannelID.DistanceReadingCount1:  return "Distance Reading Count";
                case eChannelID.DistanceReadingCount2:  return "Distance Reading Count 2";
                case eChannelID.DistanceReadingCount3:  return "Distance Reading Count 3";
                case eChannelID.DistanceReadingCount4:  return "Distance Reading Count 4";
                // PMR and NOS names repeat the member names unchanged, with the same port-suffix
                // rule.
                case eChannelID.PMR1:                   return "PMR";
                case eChannelID.PMR2:                   return "PMR 2";
                case eChannelID.PMR3:                   return "PMR 3";
                case eChannelID.PMR4:                   return "PMR 4";
                case eChannelID.NOS1:                   return "NOS";
                case eChannelID.NOS2:                   return "NOS 2";
                case eChannelID.NOS3:                   return "NOS 3";
                case eChannelID.NOS4:                   return "NOS 4";
                // Rain has one member and therefore one name, with no port suffix.
                case eChannelID.Rain:                   return "Rain";
                case eChannelID.Gain1:                  return "Gain";
                case eChannelID.Gain2:                  return "Gain 2";
                case eChannelID.Gain3:                  return "Gain 3";
                case eChannelID.Gain4:                  return "Gain 4";
                case eChannelID.MeasurementFlag1:       return "Measurement Flag";
                case eChannelID.MeasurementFlag2:       return "Measurement Flag 2";
                case eChannelID.MeasurementFlag3:       return "Measurement Flag 3";
                case eChannelID.MeasurementFlag4:       return "Measurement Flag 4";
                case eChannelID.RawLevel1:              return "Raw Level";
                case eChannelID.RawLevel2:              return "Raw Level 2";
                case eChannelID.RawLevel3:              return "Raw Level 3";
                case eChannelID.RawLevel4:              return "Raw Level 4";
                // The slash in "pH/ORP" is part of the text; any caller that splits or escapes
                // labels has to allow for it.
                case eChannelID.PH_ORP1:                return "pH/ORP";
                case eChannelID.PH_ORP2:                return "pH/ORP 2";
                case eChannelID.PH_ORP3:                return "pH/ORP 3";
                case eChannelID.PH_ORP4:                return "pH/ORP 4";
                // The input letter sits directly after "Channel" with no space, and the port digit
                // follows after a space. Example: InputChC2 gives "Input ChannelC 2".
                case eChannelID.InputChA1:              return "Input ChannelA";
                case eChannelID.InputChA2:              return "Input ChannelA 2";
                case eChannelID.InputChA3:              return "Input ChannelA 3";
                case eChannelID.InputChA4:              return "Input ChannelA 4";
                case eChannelID.InputChB1:              return "Input ChannelB";
                case eChannelID.InputChB2:              return "Input ChannelB 2";
                case eChannelID.InputChB3:              return "Input ChannelB 3";
                case eChannelID.InputChB4:              return "Input ChannelB 4";
                case eChannelID.InputChC1:              return "Input ChannelC";
                case eChannelID.InputChC2:              return "Input ChannelC 2";
                case eChannelID.InputChC3:              return "Input ChannelC 3";
                case eChannelID.InputChC4:              return "Input ChannelC 4";
                case eChannelID.InputChD1:              return "Input ChannelD";
                case eChannelID.InputChD2:              return "Input ChannelD 2";
                case eChannelID.InputChD3:              return "Input ChannelD 3";
                case eChannelID.InputChD4:              return "Input ChannelD 4";
                case eChannelID.InputChE1:              return "Input ChannelE";
                case eChannelID.InputChE2:              return "Input ChannelE 2";
                case eChannelID.InputChE3:              return "Input ChannelE 3";
                case eChannelID.InputChE4:              return "Input ChannelE 4";
                case eChannelID.InputChF1:              return "Input ChannelF";
                case eChannelID.InputChF2:              return "Input ChannelF 2";
                case eChannelID.InputChF3:              return "Input ChannelF 3";
                case eChannelID.InputChF4:              return "Input ChannelF 4";
                case eChannelID.InputChG1:              return "Input ChannelG";
                case eChannelID.InputChG2:              return "Input ChannelG 2";
                case eChannelID.InputChG3:              return "Input ChannelG 3";
                case eChannelID.InputChG4:              return "Input ChannelG 4";
                // The port supply names start with the "9xx" prefix and otherwise follow the usual
                // port-suffix rule.
                case eChannelID.Pwr9xx1:                return "9xx Power Supply";
                case eChannelID.Pwr9xx2:                return "9xx Power Supply 2";
                case eChannelID.Pwr9xx3:                return "9xx Power Supply 3";
                case eChannelID.Pwr9xx4:                return "9xx Power Supply 4";
                // BestScale and Quality are the last families and follow the same port-suffix
                // rule.
                case eChannelID.BestScale1:             return "Best Scale";
                case eChannelID.BestScale2:             return "Best Scale 2";
                case eChannelID.BestScale3:             return "Best Scale 3";
                case eChannelID.BestScale4:             return "Best Scale 4";
                case eChannelID.Quality1:               return "Quality";
                case eChannelID.Quality2:               return "Quality 2";
                case eChannelID.Quality3:               return "Quality 3";
                case eChannelID.Quality4:               return "Quality 4";
                // Reached by Unknown, which has no case, and by any int outside 0..116 cast to
                // eChannelID. Callers can detect an unnamed channel by comparing with
                // String.Empty.
                default:                                return String.Empty;
            }
        }

        /// <summary>
        /// Short-label counterpart of GetName. It covers the same members, uses the same
        /// port-suffix rule and falls back to String.Empty in the same way. Several channels keep
        /// their full name here, e.g. "Flow", "Rain", "Gain", "Quality", "NOS", "PMR" and "pH/ORP".
        /// A short label therefore does not always differ from the long one.
        /// </summary>
        public static string GetNameAbbr(eChannelID channelID)
        {
            switch (channelID)
            {
                // The logger supply becomes "Pwr Sply". Port supplies get "9xx Pwr" further down,
                // so these labels stay distinct from it too.
                case eChannelID.PowerSupply:            return "Pwr Sply";
                case eChannelID.ModemSignalStrength:    return "Sig Str";
                case eChannelID.ModemSignalQuality:     return "Sig Qual";
                // Level1 gives "Lvl" and Level4 gives "Lvl 4": the same port-suffix scheme as in
                // GetName.
                case eChannelID.Level1:                 return "Lvl";
                case eChannelID.Level2:                 return "Lvl 2";
                case eChannelID.Level3:                 return "Lvl 3";
                case eChannelID.Level4:                 return "Lvl 4";
                case eChannelID.Velocity1:              return "Vel";
                case eChannelID.Velocity2:              return "Vel 2";
                case eChannelID.Velocity3:              return "Vel 3";
                case eChannelID.Velocity4:              return "Vel 4";
                case eChannelID.Flow1:                  return "Flow";
                case eChannelID.Flow2:                  return "Flow 2";
                case eChannelID.Flow3:                  return "Flow 3";
                case eChannelID.Flow4:                  return "Flow 4";
                case eChannelID.Temperature1:           return "Temp";
                case eChannelID.Temperature2:           return "Temp 2";
                case eChannelID.Temperature3:           return "Temp 3";
                case eChannelID.Temperature4:           return "Temp 4";
                // The "Srg" prefix marks the surcharge families and "Srf" marks surface velocity,
                // so the three velocity families stay distinguishable: "Vel", "Srg Vel" and "Srf
                // Vel".
                case eChannelID.SurchargeLevel1:        return "Srg Lvl";
                case eChannelID.SurchargeLevel2:        return "Srg Lvl 2";
                case eChannelID.SurchargeLevel3:        return "Srg Lvl 3";
                case eChannelID.SurchargeLevel4:        return "Srg Lvl 4";
                case eChannelID.SurchargeVelocity1:     return "Srg Vel";
                case eChannelID.SurchargeVelocity2:     return "Srg Vel 2";
                case eChannelID.SurchargeVelocity3:     return "Srg Vel 3";
                case eChannelID.SurchargeVelocity4:     return "Srg Vel 4";
                case eChannelID.SurfaceVelocity1:       return "Srf Vel";
                case eChannelID.SurfaceVelocity2:       return "Srf Vel 2";
                case eChannelID.SurfaceVelocity3:       return "Srf Vel 3";
                case eChannelID.SurfaceVelocity4:       return "Srf Vel 4";
                case eChannelID.Conductivity1:          return "Cnd";
                case eChannelID.Conductivity2:          return "Cnd 2";
                case eChannelID.Conductivity3:          return "Cnd 3";
                case eChannelID.Conductivity4:          return "Cnd 4";
                // Distance becomes "Dst", and the Min, Max and reading-count labels build on it,
                // e.g. DistanceReadingCount2 gives "Dst Cnt 2".
                case eChannelID.Distance1:              return "Dst";
                case eChannelID.Distance2:              return "Dst 2";
                case eChannelID.Distance3:              return "Dst 3";
                case eChannelID.Distance4:              return "Dst 4";
                case eChannelID.MinDistance1:           return "Min Dst";
                case eChannelID.MinDistance2:           return "Min Dst 2";
                case eChannelID.MinDistance3:           return "Min Dst 3";
                case eChannelID.MinDistance4:           return "Min Dst 4";
                case eChannelID.MaxDistance1:           return "Max Dst";
                case eChannelID.MaxDistance2:           return "Max Dst 2";
                case eChannelID.MaxDistance3:           return "Max Dst 3";
                case eChannelID.MaxDistance4:           return "Max Dst 4";
                case eChannelID.DistanceReadingCount1:  return "Dst Cnt";
                case eChannelID.DistanceReadingCount2:  return "Dst Cnt 2";
                case eChannelID.DistanceReadingCount3:  return "Dst Cnt 3";
                case eChannelID.DistanceReadingCount4:  return "Dst Cnt 4";
                // NOS is listed before PMR here, the reverse of GetName. Case order has no effect
                // on a switch over constants.
                case eChannelID.NOS1:                   return "NOS";
                case eChannelID.NOS2:                   return "NOS 2";
                case eChannelID.NOS3:                   return "NOS 3";
                case eChannelID.NOS4:                   return "NOS 4";
                case eChannelID.PMR1:                   return "PMR";
                case eChannelID.PMR2:                   return "PMR 2";
                case eChannelID.PMR3:                   return "PMR 3";
                case eChannelID.PMR4:                   return "PMR 4";
                case eChannelID.Rain:                   return "Rain";
                case eChannelID.Gain1:                  return "Gain";
                case eChannelID.Gain2:                  return "Gain 2";
                case eChannelID.Gain3:                  return "Gain 3";
                case eChannelID.Gain4:                  return "Gain 4";
                // Measurement flags become "Meas Flg" plus the port suffix for ports 2–4.
                case eChannelID.MeasurementFlag1:       return "Meas Flg";
                case eChannelID.MeasurementFlag2:       return "Meas Flg 2";
                case eChannelID.MeasurementFlag3:       return "Meas Flg 3";
                case eChannelID.MeasurementFlag4:       return "Meas Flg 4";
                case eChannelID.RawLevel1:              return "Raw Lvl";
                case eChannelID.RawLevel2:              return "Raw Lvl 2";
                case eChannelID.RawLevel3:              return "Raw Lvl 3";
                case eChannelID.RawLevel4:              return "Raw Lvl 4";
                case eChannelID.PH_ORP1:                return "pH/ORP";
                case eChannelID.PH_ORP2:                return "pH/ORP 2";
                case eChannelID.PH_ORP3:                return "pH/ORP 3";
                case eChannelID.PH_ORP4:                return "pH/ORP 4";
                // Input labels drop the word "Channel" and keep the letter, e.g. InputChB3 gives
                // "InputB 3".
                case eChannelID.InputChA1:              return "InputA";
                case eChannelID.InputChA2:              return "InputA 2";
                case eChannelID.InputChA3:              return "InputA 3";
                case eChannelID.InputChA4:              return "InputA 4";
                case eChannelID.InputChB1:              return "InputB";
                case eChannelID.InputChB2:              return "InputB 2";
                case eChannelID.InputChB3:              return "InputB 3";
                case eChannelID.InputChB4:              return "InputB 4";
                case eChannelID.InputChC1:              return "InputC";
                case eChannelID.InputChC2:              return "InputC 2";
                case eChannelID.InputChC3:              return "InputC 3";
                case eChannelID.InputChC4:              return "InputC 4";
                case eChannelID.InputChD1:              return "InputD";
                case eChannelID.InputChD2:              return "InputD 2";
                case eChannelID.InputChD3:              return "InputD 3";
                case eChannelID.InputChD4:              return "InputD 4";
                case eChannelID.InputChE1:              return "InputE";
                case eChannelID.InputChE2:              return "InputE 2";
                case eChannelID.InputChE3:              return "InputE 3";
                case eChannelID.InputChE4:              return "InputE 4";
                case eChannelID.InputChF1:              return "InputF";
                case eChannelID.InputChF2:              return "InputF 2";
                case eChannelID.InputChF3:              return "InputF 3";
                case eChannelID.InputChF4:              return "InputF 4";
                case eChannelID.InputChG1:              return "InputG ";
                case eChannelID.InputChG2:              return "InputG 2";
                case eChannelID.InputChG3:              return "InputG 3";
                case eChannelID.InputChG4:              return "InputG 4";
                // Port supplies become "9xx Pwr" plus the port suffix for ports 2–4.
                case eChannelID.Pwr9xx1:                return "9xx Pwr";
                case eChannelID.Pwr9xx2:                return "9xx Pwr 2";
                case eChannelID.Pwr9xx3:                return "9xx Pwr 3";
                case eChannelID.Pwr9xx4:                return "9xx Pwr 4";
                // BestScale becomes "Best Scl". Quality keeps its full name.
                case eChannelID.BestScale1:             return "Best Scl";
                case eChannelID.BestScale2:             return "Best Scl 2";
                case eChannelID.BestScale3:             return "Best Scl 3";
                case eChannelID.BestScale4:             return "Best Scl 4";
                case eChannelID.Quality1:               return "Quality";
                case eChannelID.Quality2:               return "Quality 2";
                case eChannelID.Quality3:               return "Quality 3";
                case eChannelID.Quality4:               return "Quality 4";
                // Same fallback as GetName: Unknown and undefined values give String.Empty, never
                // null.
                default:                                return String.Empty;
            }
        }

        /// <summary>
        /// Turns a (data source, data parameter) pair into a channel. It switches first on the
        /// parameter and then, for per-port parameters, on the source. Examples: (Port2, Level)
        /// gives Level2, which is 5. (Logger, PowerSupply) gives PowerSupply, which is 1. (Logger,
        /// Level) gives Unknown, because Level has no Logger branch. Any source with Rain gives
        /// Rain. A parameter with no case here also gives Unknown, so callers must check for
        /// Unknown before relying on the result.
        /// </summary>
        public static eChannelID GetChannelID(TNBLDataSource.eDataSourceID nblDataSourceID, TNBLDataParamTypes.eDataParamID nblDataParamID)
        {
            // Switching on the parameter first lets source-independent parameters return at once,
            // without looking at the source.
            switch (nblDataParamID)
            {
                // PowerSupply is the only parameter with a Logger branch. It is also the only one
                // whose port results come from a differently named family, Pwr9xx rather than a
                // PowerSupply1..4 family, which does not exist.
                case TNBLDataParamTypes.eDataParamID.PowerSupply:
                    switch( nblDataSourceID )
                    {
                        // Ports 1–4 map one-to-one onto Pwr9xx1–Pwr9xx4.
                        case TNBLDataSource.eDataSourceID.Port1:           return eChannelID.Pwr9xx1;
                        case TNBLDataSource.eDataSourceID.Port2:           return eChannelID.Pwr9xx2;
                        case TNBLDataSource.eDataSourceID.Port3:           return eChannelID.Pwr9xx3;
                        case TNBLDataSource.eDataSourceID.Port4:           return eChannelID.Pwr9xx4;
                        // The logger's own supply lands on PowerSupply (1), separate from the four
                        // port supplies.
                        case TNBLDataSource.eDataSourceID.Logger:          return eChannelID.PowerSupply;
                    }
                    // A source other than the five listed leaves the inner switch. C# forbids
                    // falling into the next case, so control goes to the final return Unknown.
                    break;

                // The modem parameters ignore the source completely, so a request from any port or
                // from the logger collapses onto the same channel.
                case TNBLDataParamTypes.eDataParamID.ModemSignalStrength:   return eChannelID.ModemSignalStrength;
                case TNBLDataParamTypes.eDataParamID.ModemSignalQuality:    return eChannelID.ModemSignalQuality;

                // Rain also ignores the source. Rain from Port1 and Rain from Port3 are therefore
                // the same channel.
                case TNBLDataParamTypes.eDataParamID.Rain:      return eChannelID.Rain;

                // From here on, each per-port parameter maps only Port1..Port4, onto its family's
                // members 1..4. Logger and any other source break out and give Unknown.
                case TNBLDataParamTypes.eDataParamID.Level:
                    switch (nblDataSourceID)
                    {
                        case TNBLDataSource.eDataSourceID.Port1: return eChannelID.Level1;
                        case TNBLDataSource.eDataSourceID.Port2: return eChannelID.Level2;
                        case TNBLDataSource.eDataSourceID.Port3: return eChannelID.Level3;
                        case TNBLDataSource.eDataSourceID.Port4: return eChannelID.Level4;
                    }
                    // This break, like the one after each later block, sends an unmatched source
                    // to the shared Unknown return at the end of the method.
                    break;

                case TNBLDataParamTypes.eDataParamID.Velocity:
                    switch (nblDataSourceID)
                    {
                        case TNBLDataSource.eDataSourceID.Port1: return eChannelID.Velocity1;
                        case TNBLDataSource.eDataSourceID.Port2: return eChannelID.Velocity2;
                        case TNBLDataSource.eDataSourceID.Port3: return eChannelID.Velocity3;
                        case TNBLDataSource.eDataSourceID.Port4: return eChannelID.Velocity4;
                    }
                    break;

                // Flow follows the port pattern: Port4 gives Flow4, which is 15.
                case TNBLDataParamTypes.eDataParamID.Flow:
                    switch (nblDataSourceID)
                    {
                        case TNBLDataSource.eDataSourceID.Port1: return eChannelID.Flow1;
                        case TNBLDataSource.eDataSourceID.Port2: return eChannelID.Flow2;
                        case TNBLDataSource.eDataSourceID.Port3: return eChannelID.Flow3;
                        case TNBLDataSource.eDataSourceID.Port4: return eChannelID.Flow4;
                    }
                    break;

                case TNBLDataParamTypes.eDataParamID.Temperature:
                    switch (nblDataSourceID)
                    {
                        case TNBLDataSource.eDataSourceID.Port1: return eChannelID.Temperature1;
                        case TNBLDataSource.eDataSourceID.Port2: return eChannelID.Temperature2;
                        case TNBLDataSource.eDataSourceID.Port3: return eChannelID.Temperature3;
                        case TNBLDataSource.eDataSourceID.Port4: return eChannelID.Temperature4;
                    }
                    break;

                // The surcharge and surface parameters each map onto their own family, so a
                // velocity parameter never lands in the plain Velocity family.
                case TNBLDataParamTypes.eDataParamID.SurchargeLevel:
                    switch (nblDataSourceID)
                    {
                        case TNBLDataSource.eDataSourceID.Port1: return eChannelID.SurchargeLevel1;
                        case TNBLDataSource.eDataSourceID.Port2: return eChannelID.SurchargeLevel2;
                        case TNBLDataSource.eDataSourceID.Port3: return eChannelID.SurchargeLevel3;
                        case TNBLDataSource.eDataSourceID.Port4: return eChannelID.SurchargeLevel4;
                    }
                    break;

                case TNBLDataParamTypes.eDataParamID.SurchargeVelocity:
                    switch (nblDataSourceID)
                    {
                        case TNBLDataSource.eDataSourceID.Port1: return eChannelID.SurchargeVelocity1;
                        case TNBLDataSource.eDataSourceID.Port2: return eChannelID.SurchargeVelocity2;
                        case TNBLDataSource.eDataSourceID.Port3: return eChannelID.SurchargeVelocity3;
                        case TNBLDataSource.eDataSourceID.Port4: return eChannelID.SurchargeVelocity4;
                    }
                    break;

                case TNBLDataParamTypes.eDataParamID.SurfaceVelocity:
                    switch (nblDataSourceID)
                    {
                        case TNBLDataSource.eDataSourceID.Port1: return eChannelID.SurfaceVelocity1;
                        case TNBLDataSource.eDataSourceID.Port2: return eChannelID.SurfaceVelocity2;
                        case TNBLDataSource.eDataSourceID.Port3: return eChannelID.SurfaceVelocity3;
                        case TNBLDataSource.eDataSourceID.Port4: return eChannelID.SurfaceVelocity4;
                    }
                    break;

                case TNBLDataParamTypes.eDataParamID.Conductivity:
                    switch (nblDataSourceID)
                    {
                        case TNBLDataSource.eDataSourceID.Port1: return eChannelID.Conductivity1;
                        case TNBLDataSource.eDataSourceID.Port2: return eChannelID.Conductivity2;
                        case TNBLDataSource.eDataSourceID.Port3: return eChannelID.Conductivity3;
                        case TNBLDataSource.eDataSourceID.Port4: return eChannelID.Conductivity4;
                    }
                    break;

                // Distance, MinDistance, MaxDistance and DistanceReadingCount are four separate
                // parameters, each with its own four-member family.
                case TNBLDataParamTypes.eDataParamID.Distance:
                    switch (nblDataSourceID)
                    {
                        case TNBLDataSource.eDataSourceID.Port1: return eChannelID.Distance1;
                        case TNBLDataSource.eDataSourceID.Port2: return eChannelID.Distance2;
                        case TNBLDataSource.eDataSourceID.Port3: return eChannelID.Distance3;
                        case TNBLDataSource.eDataSourceID.Port4: return eChannelID.Distance4;
                    }
                    break;

                case TNBLDataParamTypes.eDataParamID.MinDistance:
                    switch (nblDataSourceID)
                    {
                        case TNBLDataSource.eDataSourceID.Port1: return eChannelID.MinDistance1;
                        case TNBLDataSource.eDataSourceID.Port2: return eChannelID.MinDistance2;
                        case TNBLDataSource.eDataSourceID.Port3: return eChannelID.MinDistance3;
                        case TNBLDataSource.eDataSourceID.Port4: return eChannelID.MinDistance4;
                    }
                    break;

                case TNBLDataParamTypes.eDataParamID.MaxDistance:
                    switch (nblDataSourceID)
                    {
                        case TNBLDataSource.eDataSourceID.Port1: return eChannelID.MaxDistance1;
                        case TNBLDataSource.eDataSourceID.Port2: return eChannelID.MaxDistance2;
                        case TNBLDataSource.eDataSourceID.Port3: return eChannelID.MaxDistance3;
                        case TNBLDataSource.eDataSourceID.Port4: return eChannelID.MaxDistance4;
                    }
                    break;

                case TNBLDataParamTypes.eDataParamID.DistanceReadingCount:
                    switch (nblDataSourceID)
                    {
                        case TNBLDataSource.eDataSourceID.Port1: return eChannelID.DistanceReadingCount1;
                        case TNBLDataSource.eDataSourceID.Port2: return eChannelID.DistanceReadingCount2;
                        case TNBLDataSource.eDataSourceID.Port3: return eChannelID.DistanceReadingCount3;
                        case TNBLDataSource.eDataSourceID.Port4: return eChannelID.DistanceReadingCount4;
                    }
                    break;

                // PMR and NOS follow the port pattern. Their order here has no effect on the
                // result.
                case TNBLDataParamTypes.eDataParamID.PMR:
                    switch (nblDataSourceID)
                    {
                        case TNBLDataSource.eDataSourceID.Port1: return eChannelID.PMR1;
                        case TNBLDataSource.eDataSourceID.Port2: return eChannelID.PMR2;
                        case TNBLDataSource.eDataSourceID.Port3: return eChannelID.PMR3;
                        case TNBLDataSource.eDataSourceID.Port4: return eChannelID.PMR4;
                    }
                    break;

                case TNBLDataParamTypes.eDataParamID.NOS:
                    switch (nblDataSourceID)
                    {
                        case TNBLDataSource.eDataSourceID.Port1: return eChannelID.NOS1;
                        case TNBLDataSource.eDataSourceID.Port2: return eChannelID.NOS2;
                        case TNBLDataSource.eDataSourceID.Port3: return eChannelID.NOS3;
                        case TNBLDataSource.eDataSourceID.Port4: return eChannelID.NOS4;
                    }
                    break;

                // Gain follows the port pattern. Unlike Rain, it has per-port members.
                case TNBLDataParamTypes.eDataParamID.Gain:
                    switch (nblDataSourceID)
                    {
                        case TNBLDataSource.eDataSourceID.Port1: return eChannelID.Gain1;
                        case TNBLDataSource.eDataSourceID.Port2: return eChannelID.Gain2;
                        case TNBLDataSource.eDataSourceID.Port3: return eChannelID.Gain3;
                        case TNBLDataSource.eDataSourceID.Port4: return eChannelID.Gain4;
                    }
                    break;

                case TNBLDataParamTypes.eDataParamID.MeasurementFlag:
                    switch (nblDataSourceID)
                    {
                        case TNBLDataSource.eDataSourceID.Port1: return eChannelID.MeasurementFlag1;
                        case TNBLDataSource.eDataSourceID.Port2: return eChannelID.MeasurementFlag2;
                        case TNBLDataSource.eDataSourceID.Port3: return eChannelID.MeasurementFlag3;
                        case TNBLDataSource.eDataSourceID.Port4: return eChannelID.MeasurementFlag4;
                    }
                    break;

                case TNBLDataParamTypes.eDataParamID.RawLevel:
                    switch (nblDataSourceID)
                    {
                        case TNBLDataSource.eDataSourceID.Port1: return eChannelID.RawLevel1;
                        case TNBLDataSource.eDataSourceID.Port2: return eChannelID.RawLevel2;
                        case TNBLDataSource.eDataSourceID.Port3: return eChannelID.RawLevel3;
                        case TNBLDataSource.eDataSourceID.Port4: return eChannelID.RawLevel4;
                    }
                    break;

                // The parameter PH_ORP maps onto the PH_ORP1..PH_ORP4 family.
                case TNBLDataParamTypes.eDataParamID.PH_ORP:
                    switch (nblDataSourceID)
                    {
                        case TNBLDataSource.eDataSourceID.Port1: return eChannelID.PH_ORP1;
                        case TNBLDataSource.eDataSourceID.Port2: return eChannelID.PH_ORP2;
                        case TNBLDataSource.eDataSourceID.Port3: return eChannelID.PH_ORP3;
                        case TNBLDataSource.eDataSourceID.Port4: return eChannelID.PH_ORP4;
                    }
                    break;

                // Parameters named InputChanA..InputChanG map onto channels named
                // InputChA..InputChG. The letter carries over, and the port picks the trailing
                // digit, e.g. (Port3, InputChanA) gives InputChA3, which is 79.
                case TNBLDataParamTypes.eDataParamID.InputChanA:
                    switch (nblDataSourceID)
                    {
                        case TNBLDataSource.eDataSourceID.Port1: return eChannelID.InputChA1;
                        case TNBLDataSource.eDataSourceID.Port2: return eChannelID.InputChA2;
                        case TNBLDataSource.eDataSourceID.Port3: return eChannelID.InputChA3;
                        case TNBLDataSource.eDataSourceID.Port4: return eChannelID.InputChA4;
                    }
                    break;

                case TNBLDataParamTypes.eDataParamID.InputChanB:
                    switch (nblDataSourceID)
                    {
                        case TNBLDataSource.eDataSourceID.Port1: return eChannelID.InputChB1;
                        case TNBLDataSource.eDataSourceID.Port2: return eChannelID.InputChB2;
                        case TNBLDataSource.eDataSourceID.Port3: return eChannelID.InputChB3;
                        case TNBLDataSource.eDataSourceID.Port4: return eChannelID.InputChB4;
                    }
                    break;

                case TNBLDataParamTypes.eDataParamID.InputChanC:
                    switch (nblDataSourceID)
                    {
                        case TNBLDataSource.eDataSourceID.Port1: return eChannelID.InputChC1;
                        case TNBLDataSource.eDataSourceID.Port2: return eChannelID.InputChC2;
                        case TNBLDataSource.eDataSourceID.Port3: return eChannelID.InputChC3;
                        case TNBLDataSource.eDataSourceID.Port4: return eChannelID.InputChC4;
                    }
                    break;

                case TNBLDataParamTypes.eDataParamID.InputChanD:
                    switch (nblDataSourceID)
                    {
                        case TNBLDataSource.eDataSourceID.Port1: return eChannelID.InputChD1;
                        case TNBLDataSource.eDataSourceID.Port2: return eChannelID.InputChD2;
                        case TNBLDataSource.eDataSourceID.Port3: return eChannelID.InputChD3;
                        case TNBLDataSource.eDataSourceID.Port4: return eChannelID.InputChD4;
                    }
                    break;

                case TNBLDataParamTypes.eDataParamID.InputChanE:
                    switch (nblDataSourceID)
                    {
                        case TNBLDataSource.eDataSourceID.Port1: return eChannelID.InputChE1;
                        case TNBLDataSource.eDataSourceID.Port2: return eChannelID.InputChE2;
                        case TNBLDataSource.eDataSourceID.Port3: return eChannelID.InputChE3;
                        case TNBLDataSource.eDataSourceID.Port4: return eChannelID.InputChE4;
                    }
                    break;

                case TNBLDataParamTypes.eDataParamID.InputChanF:
                    switch (nblDataSourceID)
                    {
                        case TNBLDataSource.eDataSourceID.Port1: return eChannelID.InputChF1;
                        case TNBLDataSource.eDataSourceID.Port2: return eChannelID.InputChF2;
                        case TNBLDataSource.eDataSourceID.Port3: return eChannelID.InputChF3;
                        case TNBLDataSource.eDataSourceID.Port4: return eChannelID.InputChF4;
                    }
                    break;

                // The last input letter. InputChanG from Port1..Port4 gives 101..104.
                case TNBLDataParamTypes.eDataParamID.InputChanG:
                    switch (nblDataSourceID)
                    {
                        case TNBLDataSource.eDataSourceID.Port1: return eChannelID.InputChG1;
                        case TNBLDataSource.eDataSourceID.Port2: return eChannelID.InputChG2;
                        case TNBLDataSource.eDataSourceID.Port3: return eChannelID.InputChG3;
                        case TNBLDataSource.eDataSourceID.Port4: return eChannelID.InputChG4;
                    }
                    break;

                    
                // BestScale follows the port pattern, giving 109..112.
                case TNBLDataParamTypes.eDataParamID.BestScale:
                    switch (nblDataSourceID)
                    {
                        case TNBLDataSource.eDataSourceID.Port1: return eChannelID.BestScale1;
                        case TNBLDataSource.eDataSourceID.Port2: return eChannelID.BestScale2;
                        case TNBLDataSource.eDataSourceID.Port3: return eChannelID.BestScale3;
                        case TNBLDataSource.eDataSourceID.Port4: return eChannelID.BestScale4;
                    }
                    break;

                // Quality follows the port pattern. Port4 gives Quality4, the highest channel
                // value, 116.
                case TNBLDataParamTypes.eDataParamID.Quality:
                    switch (nblDataSourceID)
                    {
                        case TNBLDataSource.eDataSourceID.Port1: return eChannelID.Quality1;
                        case TNBLDataSource.eDataSourceID.Port2: return eChannelID.Quality2;
                        case TNBLDataSource.eDataSourceID.Port3: return eChannelID.Quality3;
                        case TNBLDataSource.eDataSourceID.Port4: return eChannelID.Quality4;
                    }
                    break;
            }

            // Shared fallback. It is reached when a per-port parameter comes with a source outside
            // Port1..Port4 (Logger included), when PowerSupply comes with an unlisted source, or
            // when the parameter has no case at all.
            return eChannelID.Unknown;
        }

        /// <summary>
        /// Maps a channel to the unit its value is expressed in. Volts covers both supply families,
        /// and Inches covers the level, surcharge level, distance, min/max distance, raw level and
        /// rain families. FeetPerSecond covers all three velocity families, GallonsPerMinute covers
        /// flow and Celsius covers temperature. Every other known channel returns Empty, and
        /// Unknown is returned only for the Unknown channel or undefined values.
        /// </summary>
        public static TNBLUnits.eNBLUnitID GetBaseUnit( eChannelID channelID )
        {
            switch (channelID)
            {
                // The logger supply uses Volts, the same unit as the four Pwr9xx port supplies
                // below.
                case eChannelID.PowerSupply:            return TNBLUnits.eNBLUnitID.Volts;

                // Empty marks a recognised channel that has no unit, as opposed to Unknown, which
                // marks an unrecognised one. The modem readings, counts, flags, gains, inputs,
                // pH/ORP, conductivity, PMR, NOS, BestScale and Quality all return Empty.
                case eChannelID.ModemSignalStrength:    return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.ModemSignalQuality:     return TNBLUnits.eNBLUnitID.Empty;
                // Level uses Inches on every port. The switch lists all four members instead of
                // deriving the unit from the family.
                case eChannelID.Level1:                 return TNBLUnits.eNBLUnitID.Inches;
                case eChannelID.Level2:                 return TNBLUnits.eNBLUnitID.Inches;
                case eChannelID.Level3:                 return TNBLUnits.eNBLUnitID.Inches;
                case eChannelID.Level4:                 return TNBLUnits.eNBLUnitID.Inches;
                // Velocity uses FeetPerSecond, as do SurchargeVelocity and SurfaceVelocity below.
                case eChannelID.Velocity1:              return TNBLUnits.eNBLUnitID.FeetPerSecond;
                case eChannelID.Velocity2:              return TNBLUnits.eNBLUnitID.FeetPerSecond;
                case eChannelID.Velocity3:              return TNBLUnits.eNBLUnitID.FeetPerSecond;
                case eChannelID.Velocity4:              return TNBLUnits.eNBLUnitID.FeetPerSecond;
                // Flow uses GallonsPerMinute on all four ports.
                case eChannelID.Flow1:                  return TNBLUnits.eNBLUnitID.GallonsPerMinute;
                case eChannelID.Flow2:                  return TNBLUnits.eNBLUnitID.GallonsPerMinute;
                case eChannelID.Flow3:                  return TNBLUnits.eNBLUnitID.GallonsPerMinute;
                case eChannelID.Flow4:                  return TNBLUnits.eNBLUnitID.GallonsPerMinute;
                // Temperature uses Celsius. The other families here use inch- and foot-based
                // units, so unit systems are mixed across channels.
                case eChannelID.Temperature1:           return TNBLUnits.eNBLUnitID.Celsius;
                case eChannelID.Temperature2:           return TNBLUnits.eNBLUnitID.Celsius;
                case eChannelID.Temperature3:           return TNBLUnits.eNBLUnitID.Celsius;
                case eChannelID.Temperature4:           return TNBLUnits.eNBLUnitID.Celsius;
                // Surcharge level uses Inches, the same unit as Level.
                case eChannelID.SurchargeLevel1:        return TNBLUnits.eNBLUnitID.Inches;
                case eChannelID.SurchargeLevel2:        return TNBLUnits.eNBLUnitID.Inches;
                case eChannelID.SurchargeLevel3:        return TNBLUnits.eNBLUnitID.Inches;
                case eChannelID.SurchargeLevel4:        return TNBLUnits.eNBLUnitID.Inches;
                case eChannelID.SurchargeVelocity1:     return TNBLUnits.eNBLUnitID.FeetPerSecond;
                case eChannelID.SurchargeVelocity2:     return TNBLUnits.eNBLUnitID.FeetPerSecond;
                case eChannelID.SurchargeVelocity3:     return TNBLUnits.eNBLUnitID.FeetPerSecond;
                case eChannelID.SurchargeVelocity4:     return TNBLUnits.eNBLUnitID.FeetPerSecond;
                case eChannelID.SurfaceVelocity1:       return TNBLUnits.eNBLUnitID.FeetPerSecond;
                case eChannelID.SurfaceVelocity2:       return TNBLUnits.eNBLUnitID.FeetPerSecond;
                case eChannelID.SurfaceVelocity3:       return TNBLUnits.eNBLUnitID.FeetPerSecond;
                case eChannelID.SurfaceVelocity4:       return TNBLUnits.eNBLUnitID.FeetPerSecond;
                // Conductivity returns Empty, so it carries no unit here.
                case eChannelID.Conductivity1:          return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.Conductivity2:          return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.Conductivity3:          return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.Conductivity4:          return TNBLUnits.eNBLUnitID.Empty;
                // Distance, MinDistance and MaxDistance all use Inches, so min/max values are
                // directly comparable with the plain distance of the same port.
                case eChannelID.Distance1:              return TNBLUnits.eNBLUnitID.Inches;
                case eChannelID.Distance2:              return TNBLUnits.eNBLUnitID.Inches;
                case eChannelID.Distance3:              return TNBLUnits.eNBLUnitID.Inches;
                case eChannelID.Distance4:              return TNBLUnits.eNBLUnitID.Inches;
                case eChannelID.MinDistance1:           return TNBLUnits.eNBLUnitID.Inches;
                case eChannelID.MinDistance2:           return TNBLUnits.eNBLUnitID.Inches;
                case eChannelID.MinDistance3:           return TNBLUnits.eNBLUnitID.Inches;
                case eChannelID.MinDistance4:           return TNBLUnits.eNBLUnitID.Inches;
                case eChannelID.MaxDistance1:           return TNBLUnits.eNBLUnitID.Inches;
                case eChannelID.MaxDistance2:           return TNBLUnits.eNBLUnitID.Inches;
                case eChannelID.MaxDistance3:           return TNBLUnits.eNBLUnitID.Inches;
                case eChannelID.MaxDistance4:           return TNBLUnits.eNBLUnitID.Inches;
                // DistanceReadingCount returns Empty.
                case eChannelID.DistanceReadingCount1:  return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.DistanceReadingCount2:  return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.DistanceReadingCount3:  return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.DistanceReadingCount4:  return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.PMR1:                   return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.PMR2:                   return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.PMR3:                   return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.PMR4:                   return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.NOS1:                   return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.NOS2:                   return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.NOS3:                   return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.NOS4:                   return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.Gain1:                  return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.Gain2:                  return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.Gain3:                  return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.Gain4:                  return TNBLUnits.eNBLUnitID.Empty;
                // Rain uses Inches. It appears after the Gain cases here, which has no effect on
                // the switch.
                case eChannelID.Rain:                   return TNBLUnits.eNBLUnitID.Inches;
                case eChannelID.MeasurementFlag1:       return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.MeasurementFlag2:       return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.MeasurementFlag3:       return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.MeasurementFlag4:       return TNBLUnits.eNBLUnitID.Empty;
                // RawLevel uses Inches, the same as Level.
                case eChannelID.RawLevel1:              return TNBLUnits.eNBLUnitID.Inches;
                case eChannelID.RawLevel2:              return TNBLUnits.eNBLUnitID.Inches;
                case eChannelID.RawLevel3:              return TNBLUnits.eNBLUnitID.Inches;
                case eChannelID.RawLevel4:              return TNBLUnits.eNBLUnitID.Inches;
                case eChannelID.PH_ORP1:                return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.PH_ORP2:                return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.PH_ORP3:                return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.PH_ORP4:                return TNBLUnits.eNBLUnitID.Empty;
                // All 28 input members, A1 through G4, return Empty.
                case eChannelID.InputChA1:              return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.InputChA2:              return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.InputChA3:              return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.InputChA4:              return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.InputChB1:              return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.InputChB2:              return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.InputChB3:              return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.InputChB4:              return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.InputChC1:              return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.InputChC2:              return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.InputChC3:              return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.InputChC4:              return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.InputChD1:              return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.InputChD2:              return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.InputChD3:              return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.InputChD4:              return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.InputChE1:              return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.InputChE2:              return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.InputChE3:              return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.InputChE4:              return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.InputChF1:              return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.InputChF2:              return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.InputChF3:              return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.InputChF4:              return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.InputChG1:              return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.InputChG2:              return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.InputChG3:              return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.InputChG4:              return TNBLUnits.eNBLUnitID.Empty;
                // Port supplies use Volts, matching PowerSupply.
                case eChannelID.Pwr9xx1:                return TNBLUnits.eNBLUnitID.Volts;
                case eChannelID.Pwr9xx2:                return TNBLUnits.eNBLUnitID.Volts;
                case eChannelID.Pwr9xx3:                return TNBLUnits.eNBLUnitID.Volts;
                case eChannelID.Pwr9xx4:                return TNBLUnits.eNBLUnitID.Volts;
                case eChannelID.BestScale1:             return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.BestScale2:             return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.BestScale3:             return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.BestScale4:             return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.Quality1:               return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.Quality2:               return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.Quality3:               return TNBLUnits.eNBLUnitID.Empty;
                case eChannelID.Quality4:               return TNBLUnits.eNBLUnitID.Empty;
            }

            // Reached only by Unknown, which has no case, and by ints outside 0..116 cast to the
            // enum, because every defined member other than Unknown is listed above.
            return TNBLUnits.eNBLUnitID.Unknown;
        }

    }
}
