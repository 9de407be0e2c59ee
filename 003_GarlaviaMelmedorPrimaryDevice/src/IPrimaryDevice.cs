using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>
    /// Enumerartion specifying the return values for functions.
    /// </summary>
    public enum PrimaryDeviceStatusType : int
    {
        /// <summary>
        /// Every Initialize and CalculateFlow in these devices returns only Success or Error.
        /// </summary>
        Success = (int)0,
        Error = (int)1,
    };


    /// <summary>
    /// Enumeration identifying all supported primary device types.
    /// </summary>
    public enum PrimaryDeviceType : int
    {
        /// <summary>
        /// Each member has an explicit numeric value, so adding or reordering members does not
        /// change existing numbers. None is the last value.
        /// </summary>
        AreaVelocityCircular = (int)0,
        AreaVelocityRectangular = (int)1,
        AreaVelocityTrapezoidal = (int)2,
        AreaVelocityUShape = (int)3,
        AreaVelocityLevelArea = (int)4,
        WeirVNotch = (int)5,  //WEIR
        WeirContractedRectangular = (int)6,
        WeirNonContractedRectangular = (int)7,
        WeirTrapezoidCipolleti = (int)8,
        WeirComposite = (int)9,//v notch
        WeirThelMar = (int)10,
        NozzleKennison = (int)11,
        NozzleCalifornia = (int)12,
        FlumeParshall = (int)13,
        FlumePalmerBowlus = (int)14,
        FlumeLeopoldLagco = (int)15,
        FlumeHSmall = (int)16,
        FlumeHMedium = (int)17,
        FlumeHLarge = (int)18,
        FlumeMontana = (int)19, 
        FlumeBritishRectangular = (int)20,
        FlumeSanDimas = (int)21,
        FlumeTrap12Inch45Degree = (int)22,
        FlumeTrap2Inch45Degree = (int)23,
        FlumeTrap8Inch60Degree = (int)24,
        FlumeTrapSmall60Degree = (int)25,
        FlumeTrapLarge60Degree = (int)26,
        FlumeTrapXLarge60Degree = (int)27,
        FlumeRBC = (int)28,
        FlumeCutThroat = (int)29,
        ManningCircular = (int)30,
        ManningRectangular = (int)31,
        ManningUShape = (int)32,
        ManningTrapezoidal = (int)33,
        HeadFlow = (int)34,
        PowerEquation = (int)35,
        None = (int)36
    };


    /// <summary>
    /// Interface defining the public behaviors of Primary Device.
    /// </summary>
    public interface IPrimaryDevice
    {
        /// <summary>
        /// The type of primary device for this instance.
        /// </summary>
        PrimaryDeviceType Type { get; }

        /// <summary>
        /// Specifies whether or not this instance is initialized and in a valid state.
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// Initializes this instance with the indicated arguments.
        /// </summary>
        /// <param name="argument1">The first initializing argument.</param>
        /// <param name="argument2">The second initializing argument.</param>
        /// <param name="argument3">The third initializing argument.</param>
        /// <param name="argument4">The fourth initializing argument.</param>
        /// <param name="argument5">The fifth initializing argument.</param>
        PrimaryDeviceStatusType Initialize(double argument1, double argument2, double argument3, double argument4, double argument5);
        /// <summary>
        /// This overload takes a table rather than numeric dimensions.
        /// </summary>
        PrimaryDeviceStatusType Initialize(ITableBase table);

        /// <summary>
        /// Calculates the flow for the provided level and velocity.
        /// </summary>
        /// <param name="flowGallonsPerMinute">Output parameter that recieves the flow.</param>
        /// <param name="levelInches">The level in inches.</param>
        /// <param name="velocityFeetPerSecond">The velocity in feet per second.</param>
        /// <returns>The status of this call.</returns>
        PrimaryDeviceStatusType CalculateFlow(out double flowGallonsPerMinute, double levelInches, double velocityFeetPerSecond);

        /// <summary>
        /// Computes the cross sectional area of the given flume at a given height.
        /// </summary>
        /// <param name="levelInches">Converted from raw level in inches</param>
        /// <returns>The status of this call.</returns>
        PrimaryDeviceStatusType CalculateArea(double levelInches, out double areaSquareInches);

        /// <summary>
        /// Gets the maximum allowable level, in inches, for this instance.
        /// </summary>
        /// <returns>The maximum level, in inches, for this instance; zero if it is not valid.</returns>
        double GetMaxLevel();
    }   // End interface
}
