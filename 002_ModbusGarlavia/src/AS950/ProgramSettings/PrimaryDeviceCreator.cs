/*
 * PrimaryDeviceCreator turns a PrimaryDeviceType value into a new primary-device object for that
 * type. FlowSettings uses it to replace its device when PrimaryDeviceId changes, and Clear uses it
 * to install the circular area/velocity default. Each call returns a fresh instance, so no device
 * state is shared between callers. A value with no case returns null.
 */
using Garlavia.Melmedor.PrimaryDevice;

namespace Modbus.Garlavia.AS950.ProgramSettings
{
    public static class PrimaryDeviceCreator
    {
        /// <summary>
        /// Maps each listed enum value to its own class. Only the level/area and head/flow results
        /// get a lookup table in FlowSettings, whose table switch reads the Type of the object
        /// returned here.
        /// </summary>
        public static IPrimaryDevice CreatePrimaryDevice(PrimaryDeviceType pdType)
        {
            switch (pdType)
            {
                // This is the type FlowSettings installs on Clear, so it is the device present
                // before any load or assignment.
                case PrimaryDeviceType.AreaVelocityCircular:
                    return new AreaVelCirc();
                // FlowSettings pairs this device with a two-column area and velocity-multiplier
                // table.
                case PrimaryDeviceType.AreaVelocityLevelArea:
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
                // FlowSettings pairs this device with a one-column flow table.
                case PrimaryDeviceType.HeadFlow:
                    return new HeadFlowPrimaryDevice();
                case PrimaryDeviceType.ManningCircular:
                    return new ManningCirc();
                case PrimaryDeviceType.ManningRectangular:
                    return new ManningRect();
                case PrimaryDeviceType.ManningTrapezoidal:
                    return new ManningTrap();
                case PrimaryDeviceType.ManningUShape:
                    return new ManningUShape();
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
                // None yields an object, not null, so FlowSettings can still read its Type.
                case PrimaryDeviceType.None:
                    return new None();
                // Any enum value without a case, including one cast from an unexpected stored
                // word, ends up here with a null result.
                default:
                    return null;
            }
        }
    }
}
