namespace Modbus.Garlavia.AS950.Enumerations
{
    /// <summary>
    /// Enumeration UnitType
    /// </summary>
    public enum UnitType : byte
    {
        /// <summary>
        /// Millimeters
        /// </summary>
        Millimeters = 12,
        /// <summary>
        /// Meters
        /// </summary>
        Meters = 13,
        /// <summary>
        /// Milliamps
        /// </summary>
        Milliamps = 18,
        /// <summary>
        /// Celsius
        /// </summary>
        Celsius = 25,
        /// <summary>
        /// Fahrenheit
        /// </summary>
        Fahrenheit = 26,
        /// <summary>
        /// Feet
        /// </summary>
        Feet = 43,
        /// <summary>
        /// DegreesAnglePhase
        /// </summary>
        DegreesAnglePhase = 44,
        /// <summary>
        /// Psig
        /// </summary>
        Psig = 66,
        /// <summary>
        /// GallonsPerMinute
        /// </summary>
        GallonsPerMinute = 67,
        /// <summary>
        /// GallonsPerSecond
        /// </summary>
        GallonsPerSecond = 68,
        /// <summary>
        /// GallonsPerHour
        /// </summary>
        GallonsPerHour = 69,
        /// <summary>
        /// MillionGallonsPerDay
        /// </summary>
        MillionGallonsPerDay = 70,
        /// <summary>
        /// LitersPerSecond
        /// </summary>
        LitersPerSecond = 71,
        /// <summary>
        /// LitersPerMinute
        /// </summary>
        LitersPerMinute = 72,
        /// <summary>
        /// LitersPerHour
        /// </summary>
        LitersPerHour = 73,
        /// <summary>
        /// CubicMetersPerSecond
        /// </summary>
        CubicMetersPerSecond = 74,
        /// <summary>
        /// CubicFeetPerSecond
        /// </summary>
        CubicFeetPerSecond = 75,
        /// <summary>
        /// MetersPerSecond
        /// </summary>
        MetersPerSecond = 76,
        /// <summary>
        /// FeetPerSecond
        /// </summary>
        FeetPerSecond = 77,
        /// <summary>
        /// Centimeters
        /// </summary>
        Centimeters = 78,
        /// <summary>
        /// Inches
        /// </summary>
        Inches = 80,
        /// <summary>
        /// Volts
        /// </summary>
        Volts = 82,
        /// <summary>
        /// Gallons
        /// </summary>
        Gallons = 90,
        /// <summary>
        /// Liters
        /// </summary>
        Liters = 91,
        /// <summary>
        /// CubicMetersPerHour
        /// </summary>
        CubicMetersPerHour = 93,
        /// <summary>
        /// GallonsPerDay
        /// </summary>
        GallonsPerDay = 94,
        /// <summary>
        /// Milliliters
        /// </summary>
        Milliliters = 95,
        /// <summary>
        /// AcreFeet
        /// </summary>
        AcreFeet = 96,
        /// <summary>
        /// CubicFeet
        /// </summary>
        CubicFeet = 97,
        /// <summary>
        /// CubicMeters
        /// </summary>
        CubicMeters = 98,
        /// <summary>
        /// SquareCentimeters
        /// </summary>
        SquareCentimeters = 99,
        /// <summary>
        /// SquareFeet
        /// </summary>
        SquareFeet = 100,
        /// <summary>
        /// SquareInches
        /// </summary>
        SquareInches = 101,
        /// <summary>
        /// SquareMeters
        /// </summary>
        SquareMeters = 102,
        /// <summary>
        /// AcreFeetPerDay
        /// </summary>
        AcreFeetPerDay = 103,
        /// <summary>
        /// CubicFeetPerMinute
        /// </summary>
        CubicFeetPerMinute = 104,
        /// <summary>
        /// CubicFeetPerHour
        /// </summary>
        CubicFeetPerHour = 105,
        /// <summary>
        /// CubicFeetPerDay
        /// </summary>
        CubicFeetPerDay = 106,
        /// <summary>
        /// CubicMetersPerMinute
        /// </summary>
        CubicMetersPerMinute = 107,
        /// <summary>
        /// CubicMetersPerDay
        /// </summary>
        CubicMetersPerDay = 108,
        /// <summary>
        /// Empty
        /// </summary>
        Empty = 114,
        /// <summary>
        /// LitersPerDay
        /// </summary>
        LitersPerDay = 124,
        /// <summary>
        /// AcreFeetPerHour
        /// </summary>
        AcreFeetPerHour = 125,
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 143,
        /// <summary>
        /// Radians
        /// </summary>
        Radians = 144,
    }
}
