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
        Success = 0,
        Error = 1,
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
        AreaVelocityCircular = 0,
        AreaVelocityRectangular = 1,
        AreaVelocityTrapezoidal = 2,
        AreaVelocityUShape = 3,
        AreaVelocityLevelArea = 4,
        WeirVNotch = 5,  //WEIR
        WeirContractedRectangular = 6,
        WeirNonContractedRectangular = 7,
        WeirTrapezoidCipolleti = 8,
        WeirComposite = 9,//v notch
        WeirThelMar = 10,
        NozzleKennison = 11,
        NozzleCalifornia = 12,
        FlumeParshall = 13,
        FlumePalmerBowlus = 14,
        FlumeLeopoldLagco = 15,
        FlumeHSmall = 16,
        FlumeHMedium = 17,
        FlumeHLarge = 18,
        FlumeMontana = 19, 
        FlumeBritishRectangular = 20,
        FlumeSanDimas = 21,
        FlumeTrap12Inch45Degree = 22,
        FlumeTrap2Inch45Degree = 23,
        FlumeTrap8Inch60Degree = 24,
        FlumeTrapSmall60Degree = 25,
        FlumeTrapLarge60Degree = 26,
        FlumeTrapXLarge60Degree = 27,
        FlumeRBC = 28,
        FlumeCutThroat = 29,
        ManningCircular = 30,
        ManningRectangular = 31,
        ManningUShape = 32,
        ManningTrapezoidal = 33,
        HeadFlow = 34,
        PowerEquation = 35,
        None = 36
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
