/*
 * Turns a PrimaryDeviceType value into a new instance of the matching IPrimaryDevice class, so
 * callers can hold any device kind through one interface. Each listed case builds a fresh object
 * on each call, with nothing cached or shared between calls. PrimaryDeviceType.None still yields a
 * real object, while any unmatched value yields null, so callers must check the result before use.
 */
using System;
using Garlavia.Melmedor.PrimaryDevice;

namespace Modbus.Garlavia.NBL.RPTemplate
{
    /// <summary>
    /// Creates Primary Devices
    /// </summary>
    public static class PrimaryDeviceCreator
    {
        /// <summary>
        /// Create a Primary Device
        /// </summary>
        /// <param name="pdType">the to be created Primary Device Type</param>
        /// <returns>the created Primary Device</returns>
        public static IPrimaryDevice CreatePrimaryDevice(PrimaryDeviceType pdType)
        {
            // Each case returns at once, so no case falls through to the next, and the order of
            // cases has no effect on the result.
            switch (pdType)
            {
                // Area-velocity types map one-to-one onto their classes; a change to a case here
                // changes which calculation the caller receives for that stored type.
                case PrimaryDeviceType.AreaVelocityCircular:
                    return new AreaVelCirc();
                case PrimaryDeviceType.AreaVelocityLevelArea:
                    return new LevelAreaPrimaryDevice();
                case PrimaryDeviceType.AreaVelocityRectangular:
                    return new AreaVelRect();
                case PrimaryDeviceType.AreaVelocityTrapezoidal:
                    return new AreaVelTrap();
                case PrimaryDeviceType.AreaVelocityUShape:
                    return new AreaVelUShape();
                // Flume cases each map to their own class, including the separate trapezoidal
                // sizes and angles below, which are not folded into one parametrised type.
                case PrimaryDeviceType.FlumeBritishRectangular:
                    return new FlumeBritRect();
                case PrimaryDeviceType.FlumeCutThroat:
                    return new FlumeCutThroat();
                case PrimaryDeviceType.FlumeHLarge:
                    return new FlumeHL();
                case PrimaryDeviceType.FlumeHMedium:
                    return new FlumeHM();
                case PrimaryDeviceType.FlumeHSmall:
                    return new FlumeHS();
                case PrimaryDeviceType.FlumeLeopoldLagco:
                    return new FlumeLeo();
                case PrimaryDeviceType.FlumeMontana:
                    return new FlumeMontana();
                case PrimaryDeviceType.FlumePalmerBowlus:
                    return new FlumePB();
                case PrimaryDeviceType.FlumeParshall:
                    return new FlumePar();
                case PrimaryDeviceType.FlumeRBC:
                    return new FlumeRBC();
                case PrimaryDeviceType.FlumeSanDimas:
                    return new FlumeSanDimas();
                case PrimaryDeviceType.FlumeTrap12Inch45Degree:
                    return new FlumeTrap12Inch45Deg();
                case PrimaryDeviceType.FlumeTrap2Inch45Degree:
                    return new FlumeTrap2Inch45Deg();
                case PrimaryDeviceType.FlumeTrap8Inch60Degree:
                    return new FlumeTrap8Inch60Deg();
                case PrimaryDeviceType.FlumeTrapLarge60Degree:
                    return new FlumeTrapLarge60Deg();
                case PrimaryDeviceType.FlumeTrapSmall60Degree:
                    return new FlumeTrapSmall60Deg();
                case PrimaryDeviceType.FlumeTrapXLarge60Degree:
                    return new FlumeTrapXLarge60Deg();
                // HeadFlow returns HeadFlowPrimaryDevice.
                case PrimaryDeviceType.HeadFlow:
                    return new HeadFlowPrimaryDevice();
                // Manning cases cover four channel shapes (circular, rectangular, trapezoidal and
                // U-shape), each with its own class.
                case PrimaryDeviceType.ManningCircular:
                    return new ManningCirc();
                case PrimaryDeviceType.ManningRectangular:
                    return new ManningRect();
                case PrimaryDeviceType.ManningTrapezoidal:
                    return new ManningTrap();
                case PrimaryDeviceType.ManningUShape:
                    return new ManningUShape();
                // Nozzle and weir cases follow the same pattern: one enum member maps to one
                // concrete class.
                case PrimaryDeviceType.NozzleCalifornia:
                    return new NozzCal();
                case PrimaryDeviceType.NozzleKennison:
                    return new NozzKen();
                case PrimaryDeviceType.WeirComposite:
                    return new WeirComp();
                case PrimaryDeviceType.WeirContractedRectangular:
                    return new WeirCr();
                case PrimaryDeviceType.WeirNonContractedRectangular:
                    return new WeirNoCr();
                case PrimaryDeviceType.WeirThelMar:
                    return new WeirThelMar();
                case PrimaryDeviceType.WeirTrapezoidCipolleti:
                    return new WeirTrapCIP();
                case PrimaryDeviceType.WeirVNotch:
                    return new WeirV();
                // None maps to a None instance rather than null, so a device configured as "no
                // device" still gives the caller an object to call.
                case PrimaryDeviceType.None:
                    return new None();
                // Reached for any value with no case above, such as an integer cast to
                // PrimaryDeviceType that names no member; the caller then gets null.
                default:
                    return null;
            }
        }
    }
}
