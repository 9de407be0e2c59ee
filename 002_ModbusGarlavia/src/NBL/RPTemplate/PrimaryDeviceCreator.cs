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
            // Every known type, including None, gets its own object; a new member of
            // PrimaryDeviceType must get a case here or it falls to the default.
            switch (pdType)
            {
                case PrimaryDeviceType.AreaVelCirc:
                    return new AreaVelCirc();
                case PrimaryDeviceType.LevelAreaPrimaryDevice:
                    return new LevelAreaPrimaryDevice();
                case PrimaryDeviceType.AreaVelRect:
                    return new AreaVelRect();
                case PrimaryDeviceType.AreaVelTrap:
                    return new AreaVelTrap();
                case PrimaryDeviceType.AreaVelUShape:
                    return new AreaVelUShape();
                case PrimaryDeviceType.FlumeBritRect:
                    return new FlumeBritRect();
                case PrimaryDeviceType.FlumeCutThroat:
                    return new FlumeCutThroat();
                case PrimaryDeviceType.FlumeHL:
                    return new FlumeHL();
                case PrimaryDeviceType.FlumeHM:
                    return new FlumeHM();
                case PrimaryDeviceType.FlumeHS:
                    return new FlumeHS();
                case PrimaryDeviceType.FlumeLeo:
                    return new FlumeLeo();
                case PrimaryDeviceType.FlumeMontana:
                    return new FlumeMontana();
                case PrimaryDeviceType.FlumePB:
                    return new FlumePB();
                case PrimaryDeviceType.FlumePar:
                    return new FlumePar();
                case PrimaryDeviceType.FlumeRBC:
                    return new FlumeRBC();
                case PrimaryDeviceType.FlumeSanDimas:
                    return new FlumeSanDimas();
                case PrimaryDeviceType.FlumeTrap12Inch45Deg:
                    return new FlumeTrap12Inch45Deg();
                case PrimaryDeviceType.FlumeTrap2Inch45Deg:
                    return new FlumeTrap2Inch45Deg();
                case PrimaryDeviceType.FlumeTrap8Inch60Deg:
                    return new FlumeTrap8Inch60Deg();
                case PrimaryDeviceType.FlumeTrapLarge60Deg:
                    return new FlumeTrapLarge60Deg();
                case PrimaryDeviceType.FlumeTrapSmall60Deg:
                    return new FlumeTrapSmall60Deg();
                case PrimaryDeviceType.FlumeTrapXLarge60Deg:
                    return new FlumeTrapXLarge60Deg();
                case PrimaryDeviceType.HeadFlowPrimaryDevice:
                    return new HeadFlowPrimaryDevice();
                case PrimaryDeviceType.ManningCirc:
                    return new ManningCirc();
                case PrimaryDeviceType.ManningRect:
                    return new ManningRect();
                case PrimaryDeviceType.ManningTrap:
                    return new ManningTrap();
                case PrimaryDeviceType.ManningUShape:
                    return new ManningUShape();
                case PrimaryDeviceType.NozzCal:
                    return new NozzCal();
                case PrimaryDeviceType.NozzKen:
                    return new NozzKen();
                case PrimaryDeviceType.WeirComp:
                    return new WeirComp();
                case PrimaryDeviceType.WeirCr:
                    return new WeirCr();
                case PrimaryDeviceType.WeirNoCr:
                    return new WeirNoCr();
                case PrimaryDeviceType.WeirThelMar:
                    return new WeirThelMar();
                case PrimaryDeviceType.WeirTrapCIP:
                    return new WeirTrapCIP();
                case PrimaryDeviceType.WeirV:
                    return new WeirV();
                // None gives an actual object of type None rather than null, so callers can still
                // use the result.
                case PrimaryDeviceType.None:
                    return new None();
                // Only values outside the listed cases reach here, and they give null, so callers
                // must check for null.
                default:
                    return null;
            }
        }
    }
}
