using System;
using System.Collections.Generic;

namespace Modbus.Garlavia.NBL.PrimaryDevice
{
    /// <summary>
    /// Base class for a primary device
    /// </summary>
    public class TPrimaryDevice
    {
        #region Public Methods

        /// <summary>
        /// Get the ID list of defined primary device
        /// </summary>
        /// <returns>The ID list</returns>
        public static IList<int> GetIDList()
        {
            // Holds the numeric values of every ePrimaryDeviceID in declaration order, so
            // area-velocity IDs (0 to 4) come before Manning IDs (50 to 53); the list is not
            // contiguous.
            IList<int> lCombinedList = new List<int>();

            // Enum.GetValues picks up any member added to ePrimaryDeviceID, so the list needs no
            // change when a device type is added.
            foreach (ePrimaryDeviceID ID in Enum.GetValues(typeof(ePrimaryDeviceID)))
            {
                lCombinedList.Add((int)ID);
            }

            return lCombinedList;
        }

        /// <summary>
        /// Get primary device name
        /// </summary>
        /// <param name="ID">The device ID</param>
        /// <returns>The name</returns>
        public static string GetName(ePrimaryDeviceID ID)
        {
            // Returns display text for each defined ID; an ID with no case here, such as an
            // integer cast that matches no member, gets an empty string rather than an exception.
            switch (ID)
            {
                case ePrimaryDeviceID.AreaVelocity_Circular:
                    return "Area Velocity (Circular)";
                case ePrimaryDeviceID.AreaVelocity_Rectangular:
                    return "Area Velocity (Rectangular)";
                case ePrimaryDeviceID.AreaVelocity_Trapezoidal:
                    return "Area Velocity (Trapezoidal)";
                case ePrimaryDeviceID.AreaVelocity_UShaped:
                    return "Area Velocity (U-Shaped)";
                case ePrimaryDeviceID.AreaVelocity_Odd:
                    return "Area Velocity (Odd)";
                case ePrimaryDeviceID.Manning_Circular:
                    return "Manning (Circular)";
                case ePrimaryDeviceID.Manning_Rectangular:
                    return "Manning (Rectangular)";
                case ePrimaryDeviceID.Manning_Trapezoidal:
                    return "Manning (Trapezoidal)";
                case ePrimaryDeviceID.Manning_UShaped:
                    return "Manning (U-Shaped)";
                default:
                    return string.Empty;
            }
        }
        #endregion Public Methods

        #region Public Enum

        /// <summary>
        /// The defined primary device IDs
        /// </summary>
        public enum ePrimaryDeviceID : int
        {
            /// <summary>
            /// Area velocity circular
            /// </summary>
            AreaVelocity_Circular = 0,

            /// <summary>
            /// Area velocity rectangular
            /// </summary>
            AreaVelocity_Rectangular = 1,

            /// <summary>
            /// Area velocity trapezoidal
            /// </summary>
            AreaVelocity_Trapezoidal = 2,

            /// <summary>
            /// Area velocity U-shaped
            /// </summary>
            AreaVelocity_UShaped = 3,

            /// <summary>
            /// Area velocity odd
            /// </summary>
            AreaVelocity_Odd = 4,

            /// <summary>
            /// Mannings circular
            /// </summary>
            Manning_Circular = 50,

            /// <summary>
            /// Mannings rectangular
            /// </summary>
            Manning_Rectangular = 51,

            /// <summary>
            /// Mannings trapezoidal
            /// </summary>
            Manning_Trapezoidal = 52,

            /// <summary>
            /// Mannings U-Shaped
            /// </summary>
            Manning_UShaped = 53
        }
        #endregion Public Enum
    }
}
