/*
 * Turns a PrimaryDeviceType value into a newly constructed IPrimaryDevice object of the class tied
 * to that value, using a single switch. Each matched case calls new, so every call returns a
 * separate instance and no state is kept between calls. An enum value with no case falls to the
 * default branch and gives null instead of an exception. Callers must therefore check the result
 * for null before using it.
 */
using Garlavia.Melmedor.PrimaryDevice;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    /// <summary>
    /// The class is static and holds no fields, so CreatePrimaryDevice can be called from anywhere
    /// in any order.
    /// </summary>
    public static class PrimaryDeviceCreator
    {
        /// <summary>
        /// Adding a device type needs both a new PrimaryDeviceType member and a case here;
        /// otherwise the new member silently reaches default and returns null.
        /// </summary>
        public static IPrimaryDevice CreatePrimaryDevice(PrimaryDeviceType pdType)
        {
            // The local is assigned on every branch, default included, so it is definitely
            // assigned at the return without an initializer.
            IPrimaryDevice retDevice;

            switch (pdType)
            {
                case PrimaryDeviceType.AreaVelocityCircular:
                    retDevice = new AreaVelCirc();
                    break;
                // AreaVelocityLevelArea is the one area-velocity type not built from a same-named class;
                // it uses LevelAreaPrimaryDevice.
                case PrimaryDeviceType.AreaVelocityLevelArea:
                    retDevice = new LevelAreaPrimaryDevice();
                    break;
                case PrimaryDeviceType.AreaVelocityRectangular:
                    retDevice = new AreaVelRect();
                    break;
                case PrimaryDeviceType.AreaVelocityTrapezoidal:
                    retDevice = new AreaVelTrap();
                    break;
                case PrimaryDeviceType.AreaVelocityUShape:
                    retDevice = new AreaVelUShape();
                    break;
                case PrimaryDeviceType.FlumeBritishRectangular:
                    retDevice = new FlumeBritRect();
                    break;
                case PrimaryDeviceType.FlumeCutThroat:
                    retDevice = new FlumeCutThroat();
                    break;
                // The three H flume sizes map to FlumeHL, FlumeHM and FlumeHS in that order, so
                // choosing the wrong size enum builds a different class with no error.
                case PrimaryDeviceType.FlumeHLarge:
                    retDevice = new FlumeHL();
                    break;
                case PrimaryDeviceType.FlumeHMedium:
                    retDevice = new FlumeHM();
                    break;
                case PrimaryDeviceType.FlumeHSmall:
                    retDevice = new FlumeHS();
                    break;
                case PrimaryDeviceType.FlumeLeopoldLagco:
                    retDevice = new FlumeLeo();
                    break;
                case PrimaryDeviceType.FlumeMontana:
                    retDevice = new FlumeMontana();
                    break;
                case PrimaryDeviceType.FlumePalmerBowlus:
                    retDevice = new FlumePB();
                    break;
                case PrimaryDeviceType.FlumeParshall:
                    retDevice = new FlumePar();
                    break;
                case PrimaryDeviceType.FlumeRBC:
                    retDevice = new FlumeRBC();
                    break;
                case PrimaryDeviceType.FlumeSanDimas:
                    retDevice = new FlumeSanDimas();
                    break;
                // Each trapezoidal flume size and angle pair has its own class, so there is no
                // shared constructor argument that picks the size.
                case PrimaryDeviceType.FlumeTrap12Inch45Degree:
                    retDevice = new FlumeTrap12Inch45Deg();
                    break;
                case PrimaryDeviceType.FlumeTrap2Inch45Degree:
                    retDevice = new FlumeTrap2Inch45Deg();
                    break;
                case PrimaryDeviceType.FlumeTrap8Inch60Degree:
                    retDevice = new FlumeTrap8Inch60Deg();
                    break;
                case PrimaryDeviceType.FlumeTrapLarge60Degree:
                    retDevice = new FlumeTrapLarge60Deg();
                    break;
                case PrimaryDeviceType.FlumeTrapSmall60Degree:
                    retDevice = new FlumeTrapSmall60Deg();
                    break;
                case PrimaryDeviceType.FlumeTrapXLarge60Degree:
                    retDevice = new FlumeTrapXLarge60Deg();
                    break;
                // HeadFlow is built from HeadFlowPrimaryDevice, so the class name has a suffix
                // that the enum name lacks.
                case PrimaryDeviceType.HeadFlow:
                    retDevice = new HeadFlowPrimaryDevice();
                    break;
                case PrimaryDeviceType.ManningCircular:
                    retDevice = new ManningCirc();
                    break;
                case PrimaryDeviceType.ManningRectangular:
                    retDevice = new ManningRect();
                    break;
                case PrimaryDeviceType.ManningTrapezoidal:
                    retDevice = new ManningTrap();
                    break;
                case PrimaryDeviceType.ManningUShape:
                    retDevice = new ManningUShape();
                    break;
                case PrimaryDeviceType.NozzleCalifornia:
                    retDevice = new NozzCal();
                    break;
                case PrimaryDeviceType.NozzleKennison:
                    retDevice = new NozzKen();
                    break;
                // The enum name and the class name differ here (WeirComposite builds WeirComp), so
                // search by class name will not find this mapping.
                case PrimaryDeviceType.WeirComposite:
                    retDevice = new WeirComp();
                    break;
                // The contracted and non-contracted rectangular weirs are separate classes (WeirCr
                // and WeirNoCr), so swapping the enum value changes which class is built.
                case PrimaryDeviceType.WeirContractedRectangular:
                    retDevice = new WeirCr();
                    break;
                case PrimaryDeviceType.WeirNonContractedRectangular:
                    retDevice = new WeirNoCr();
                    break;
                case PrimaryDeviceType.WeirThelMar:
                    retDevice = new WeirThelMar();
                    break;
                case PrimaryDeviceType.WeirTrapezoidCipolleti:
                    retDevice = new WeirTrapCIP();
                    break;
                case PrimaryDeviceType.WeirVNotch:
                    retDevice = new WeirV();
                    break;
                // PowerEquation is one of the few cases where the enum member and the class share
                // the same name.
                case PrimaryDeviceType.PowerEquation:
                    retDevice = new PowerEquation();
                    break;
                // None still returns a real object, so a caller testing only for null cannot tell
                // "no device selected" apart from a valid device. Null is returned only for
                // unmatched values.
                case PrimaryDeviceType.None:
                    retDevice = new None();
                    break;
                // This branch handles any value the switch does not list, such as a cast integer
                // like (PrimaryDeviceType)999 or an enum member added later without a case. It
                // returns null rather than throwing.
                default:
                    retDevice = null;
                    break;
            }

            // The method has one exit, so the null from default and every constructed device leave
            // through the same return.
            return retDevice;
        }
    }
}
