using Garlavia.Melmedor.PrimaryDevice;

namespace Modbus.Garlavia.AS950.ProgramSettings
{
    /// <summary>
    /// Maps each primary device type to a new device object; every call returns a new instance.
    /// </summary>
    public static class PrimaryDeviceCreator
    {
        /// <summary>
        /// Unlisted types return null; FlowSettings.PrimaryDeviceId reads the Type of the result
        /// right away, so every type it may be given needs a case here.
        /// </summary>
        public static IPrimaryDevice CreatePrimaryDevice(PrimaryDeviceType pdType)
        {
            switch (pdType)
            {
                case PrimaryDeviceType.AreaVelocityCircular:
                    return new AreaVelCirc();
                case PrimaryDeviceType.WeirCipLevelArea:
                    return new LevelAreaPrimaryDevice();
                case PrimaryDeviceType.AreaVelocityRectangular:
                    return new AreaVelRect();
                case PrimaryDeviceType.AreaVelocityTrapezoidal:
                    return new AreaVelTrap();
                case PrimaryDeviceType.AreaVelocityUShape:
                    return new AreaVelUShape();
                case PrimaryDeviceType.FlumeBritishRectangular:
                    return new FlumeBritRect();
                case PrimaryDeviceType.FlumeCutThroat:
                    return new FlumeCutThroat();
                case PrimaryDeviceType.FlumeHalf:
                    return new FlumeHL();
                case PrimaryDeviceType.FlumeHalfModified:
                    return new FlumeHM();
                case PrimaryDeviceType.FlumeStandard:
                    return new FlumeHS();
                case PrimaryDeviceType.FlumeLeopold:
                    return new FlumeLeo();
                case PrimaryDeviceType.FlumeMontana:
                    return new FlumeMontana();
                case PrimaryDeviceType.FlumePalledTaper:
                    return new FlumePB();
                case PrimaryDeviceType.FlumeParshall:
                    return new FlumePar();
                case PrimaryDeviceType.FlumeRevollingBucket:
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
                case PrimaryDeviceType.FlowHeadFlow:
                    return new HeadFlowPrimaryDevice();
                case PrimaryDeviceType.ManningCircular:
                    return new ManningCirc();
                case PrimaryDeviceType.ManningRectangular:
                    return new ManningRect();
                case PrimaryDeviceType.ManningTrapezoidal:
                    return new ManningTrap();
                case PrimaryDeviceType.ManningUShape:
                    return new ManningUShape();
                case PrimaryDeviceType.NozzleCalibrated:
                    return new NozzCal();
                case PrimaryDeviceType.NozzleKentawayKnife:
                    return new NozzKen();
                case PrimaryDeviceType.WeirCompound:
                    return new WeirComp();
                case PrimaryDeviceType.WeirContractedRectangular:
                    return new WeirCr();
                case PrimaryDeviceType.WeirRectangularSuppressed:
                    return new WeirNoCr();
                case PrimaryDeviceType.WeirThompsonMarsh:
                    return new WeirThelMar();
                case PrimaryDeviceType.WeirTrapCip:
                    return new WeirTrapCIP();
                case PrimaryDeviceType.WeirVNotch:
                    return new WeirV();
                // None gets a real object rather than null, so callers can read its Type.
                case PrimaryDeviceType.None:
                    return new None();
                default:
                    return null;
            }
        }
    }
}
