using System;

namespace Modbus.Garlavia.NBL.PrimaryDevice
{
	/// <summary>
	/// General interface for all primary device protocols
	/// </summary>
	public interface IPrimaryDevice
	{
		/// <summary>
		/// Determines whether the device type is valid or supported
		/// </summary>
		/// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
		bool IsValid { get; }

		/// <summary>
		/// Gets the type of the primary device.
		/// </summary>
		/// <value>The type of the primary device.</value>
		TPrimaryDevice.ePrimaryDeviceID PrimaryDeviceType { get; }

		/// <summary>
		/// Flows the GPM.
		/// </summary>
		/// <param name="levelIN">The level in.</param>
		/// <param name="velocityFPS">The velocity FPS.</param>
		/// <returns></returns>
		Double FlowGPM( Double levelIN, Double velocityFPS );
	}
}
