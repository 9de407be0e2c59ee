/*
 * Two encodings of the same alarm actions. AlarmActionType stores one action as a small sequential
 * code. AlarmActionType_Old gives each action its own bit, so several can be set at once in one
 * value.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible alarm action types.
    /// </summary>
	[FlagsAttribute] [SuppressMessage("Microsoft.Design", "CA1069:EnumsShouldNotHaveDuplicatedValues")]
    public enum AlarmActionType : uint
    {
		/// <summary>
		/// None is 0x00FF rather than 0, because 0 is taken by LogOnly; a zero value therefore
		/// reads as LogOnly, not as no action.
		/// </summary>
		None						= 0x00FF,
		LogOnly						= 0x0000,
		SwitchLoggingInterval		= 0x0001,
		TriggerSample				= 0x0002,
		/// <summary>
		/// The codes are sequential, not single bits, so bit tests mix actions: SetInternalOutput1
		/// is 3 = 1 | 2, so HasFlag(SwitchLoggingInterval) and HasFlag(TriggerSample) both return
		/// true for it.
		/// </summary>
		SetInternalOutput1			= 0x0003,
		SetInternalOutput2			= 0x0004,
		SetInternalRelay1			= 0x0005,
		SetInternalRelay2			= 0x0006,
		SetRelay1					= 0x0007,
		SetRelay2					= 0x0008,
		SetRelay3					= 0x0009,
		SetRelay4					= 0x000A,
		SetOutput1					= 0x000B,
		SetOutput2					= 0x000C,
		SetOutput3					= 0x000D,
		SetOutput4					= 0x000E,
		SwitchCallInterval			= 0x000F,
		SendSmsLogger				= 0x0010,
		SendSmsServer				= 0x0011,
		SendEmailLogger				= 0x0012,
		SendEmailServer				= 0x0013
    }

	/// <summary>
	/// This enumeration type is to define all possible alarm action types.
	/// </summary>
	[FlagsAttribute][SuppressMessage("Microsoft.Design", "CA1069:EnumsShouldNotHaveDuplicatedValues")]
	public enum AlarmActionType_Old : uint
	{
		/// <summary>
		/// Each old member other than None is 1 shifted left by the new member's code. For example,
		/// SwitchLoggingInterval is 1 &lt;&lt; 1 = 0x2 and SendEmailServer is 1 &lt;&lt; 0x13 =
		/// 0x80000. Unlike in the new enum, None here is 0.
		/// </summary>
		None						= 0x00000000,
		LogOnly						= 0x00000001,
		SwitchLoggingInterval		= 0x00000002,
		TriggerSample				= 0x00000004,
		SetInternalOutput1			= 0x00000008,
		SetInternalOutput2			= 0x00000010,
		SetInternalRelay1			= 0x00000020,
		SetInternalRelay2			= 0x00000040,
		SetRelay1					= 0x00000080,
		SetRelay2					= 0x00000100,
		SetRelay3					= 0x00000200,
		SetRelay4					= 0x00000400,
		SetOutput1					= 0x00000800,
		SetOutput2					= 0x00001000,
		SetOutput3					= 0x00002000,
		SetOutput4					= 0x00004000,
		SwitchCallInterval			= 0x00008000,
		SendSmsLogger				= 0x00010000,
		SendSmsServer				= 0x00020000,
		SendEmailLogger				= 0x00040000,
		SendEmailServer				= 0x00080000
	}
}
