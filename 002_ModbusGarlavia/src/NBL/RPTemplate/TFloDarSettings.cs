using System;

namespace Modbus.Garlavia.NBL.RPTemplate
{
	/// <summary>
	/// Container for the FloDar sensor Settings
	/// </summary>
	public class TFloDarSettings
	{
		#region Constants ...
		/// <summary>
		/// The size of the FloDar settings in bytes.
		/// This is the Version 0 structure
		/// </summary>
		public const ushort ByteSize_V0 = 67;		// bytes

		/// <summary>
		/// The size of the FloDar settings in bytes.
		/// This is the Version 1 structure
		/// </summary>
		public const ushort ByteSize_V1 = 99;		// bytes

		/// <summary>
		/// The size of the FloDar settings in bytes.
		/// This is the Version 2 structure
		/// </summary>
		public const ushort ByteSize_V2 = 97;		// bytes

		#endregion Constants ...

		#region Construction ...
		/// <summary>
		/// Instantiate this class with default settings
		/// </summary>
		public TFloDarSettings()
		{
			// Every property starts at its factory default. A Version 2 load carries no unit
			// bytes, so it leaves VelocityUnit and LevelUnit at these defaults or at whatever they
			// were last set to.
			Clear();
		}

		#endregion Construction ...

		#region Properties ...

		/// <summary>
		/// The Velocity units
		/// </summary>
		public TNBLUnits.eNBLUnitID VelocityUnit { get; set; }

		/// <summary>
		/// The level units
		/// </summary>
		public TNBLUnits.eNBLUnitID LevelUnit { get; set; }

		/// <summary>
		/// The PMR1 minimum range
		/// </summary>
		/// <remarks>
		/// From 2.0% to 95.0%
		/// </remarks>
		public float PMR1Minimum { get; set; }

		/// <summary>
		/// The PMR1 maximum range
		/// </summary>
		/// <remarks>
		/// From 5.0% to 95.0%
		/// </remarks>
		public float PMR1Maximum { get; set; }

		/// <summary>
		/// The NOS1 minimum range
		/// </summary>
		/// <remarks>
		/// From 3.0% to 99.99%
		/// </remarks>
		public float NOS1Minimum { get; set; }

		/// <summary>
		/// The NOS1 maximum range
		/// </summary>
		/// <remarks>
		/// From 3.0% to 99.99%
		/// </remarks>
		public float NOS1Maximum { get; set; }

		/// <summary>
		/// The PMR2 minimum range
		/// </summary>
		/// <remarks>
		/// From 2.0% to 95.0%
		/// </remarks>
		public float PMR2Minimum { get; set; }

		/// <summary>
		/// The PMR2 maximum range
		/// </summary>
		/// <remarks>
		/// From 5.0% to 95.0%
		/// </remarks>
		public float PMR2Maximum { get; set; }

		/// <summary>
		/// The NOS2 minimum range
		/// </summary>
		/// <remarks>
		/// From 3.0% to 29.0%
		/// </remarks>
		public float NOS2Minimum { get; set; }

		/// <summary>
		/// The NOS2 maximum range
		/// </summary>
		/// <remarks>
		/// From 3.0% to 29.0%
		/// </remarks>
		public float NOS2Maximum { get; set; }

		/// <summary>
		/// The NOH - Number of over-threshold samples (5%) to qualify a target for FFT.
		/// </summary>
		/// <remarks>
		/// Set using parameter 10221 as a 16-bit value containing the number of
		/// overthreshold samples (in the lowest byte) and the number of underthreshold
		/// samples (highest byte).
		/// </remarks>
		public ushort NOH { get; set; }

		/// <summary>
		/// The NOL Number of under-threshold samples (20%) to qualify a target for FFT.
		/// </summary>
		/// <remarks>
		/// Set using 10221 as a 16-bit value containing the number of overthreshold
		/// samples (in the lowest byte) and the number of underthreshold samples (highest byte).
		/// </remarks>
		public byte NOL { get; set; }

		/// <summary>
		/// The median filter velocity size, which for performance must be lt 127
		/// </summary>
		/// <remarks>
		/// Set using parameter 10342, and be less than 127. For 0, the median filter is disabled.
		/// </remarks>
		public byte MedianFilterVelocitySize { get; set; }

		/// <summary>
		/// The median filter level size, which for performance must be lt 127
		/// </summary>
		/// <remarks>
		/// Set using parameter 10343, and be less than 127. For 0, the median filter is disabled.
		/// </remarks>
		public byte MedianFilterLevelSize { get; set; }

		/// <summary>
		/// The Velocity method.
		/// </summary>
		public eFloDarVelocityMethod VelocityMethod { get; set; }

		/// <summary>
		/// The velocity Multiplier.
		/// </summary>
		/// <remarks>
		/// Default = 1.0
		/// </remarks>
		public float VelocityMultiplier { get; set; }

		/// <summary>
		/// The Min. FFT Limit
		/// </summary>
		/// <remarks>
		/// Default = 0.06
		/// </remarks>
		public float MinFFTLimit { get; set; }

		/// <summary>
		/// The Max. FFT Limit
		/// </summary>
		/// <remarks>
		/// Default = 20.0
		/// </remarks>
		public float MaxFFTLimit { get; set; }

		/// <summary>
		/// The Min. Velocity Cutout
		/// </summary>
		/// <remarks>
		/// Default = 0.4
		/// </remarks>
		public float MinVelocityCutout { get; set; }

		/// <summary>
		/// The Max. Velocity Cutout
		/// </summary>
		/// <remarks>
		/// Default = 20.0
		/// </remarks>
		public float MaxVelocityCutout { get; set; }

		/// <summary>
		/// The low level cutout.
		/// </summary>
		/// <remarks>
		/// Default = 0.1
		/// </remarks>
		public float LowLevelCutout { get; set; }

		/// <summary>
		/// The Substitute Velocity Source substitution velocity.
		/// </summary>
		/// <remarks>
		/// Default = 0.0
		/// </remarks>
		public float SubstituteVelocity { get; set; }

		/// <summary>
		/// The velocity source, SVS
		/// </summary>
		/// <remarks>
		/// Default = Invalid
		/// </remarks>
		public TNBLDataSource.eDataSourceID SVSSource { get; set; }

		/// <summary>
		/// The sensor type.
		/// </summary>
		/// <remarks>
		/// Default = Standard
		/// </remarks>
		public eFloDarUSonicType USonicSensorType { get; set; }

		/// <summary>
		/// The Height of the level sensor from the base of invert.
		/// </summary>
		/// <remarks>
		/// Default = 12.0
		/// </remarks>
		public float SensorHeight { get; set; }

		/// <summary>
		/// The sediment level at the base of invert
		/// </summary>
		/// <remarks>
		/// Default = 0.0
		/// </remarks>
		public float Sediment { get; set; }

		/// <summary>
		/// The LevelCal, Ultasonic level Calibration
		/// </summary>
		/// <remarks>
		/// Default = 0.0
		/// </remarks>
		public float LevelCal { get; set; }

		/// <summary>
		/// Flag.  Surcharge Level Auto Calibration enabled.
		/// </summary>
		public bool SurchargeLevelAutoCalEnabled { get; set; }

		/// <summary>
		/// The Surcharge Level calibration
		/// </summary>
		/// <remarks>
		/// Default = 0.0
		/// </remarks>
		public float SurchargeLevelCal { get; set; }

		/// <summary>
		/// The Automatic Calibration Stability Variance
		/// </summary>
		/// <remarks>
		/// Default = 0.2
		/// </remarks>
		public float AutoCalStabilityVariance { get; set; }

		/// <summary>
		/// The Automatic Calibration Trigger Count
		/// </summary>
		/// <remarks>
		/// If the sensor Auto-Calibration is enabled, the current measured level must be
		/// within the trigger settings for the Trigger Count number of consecutive times
		/// before performing an automatic calibration.
		/// Default = 10
		/// </remarks>
		public byte AutoCalTriggerCount { get; set; }

		/// <summary>
		/// The min. range value for allowable auto calibration
		/// </summary>
		/// <remarks>
		/// The level measurement must be AutoCalRangeMin less that the output
		/// value before performing the automatic calibration.
		/// This is in engineering units, set by LevelUnit
		/// Default = -4.0
		/// </remarks>
		public float AutoCalRangeMin { get; set; }

		/// <summary>
		/// The max. range value for allowable auto calibration
		/// </summary>
		/// <remarks>
		/// The level measurement must be AutoCalRangeMax more that the output
		/// value before performing the automatic calibration.
		/// This is in engineering units, set by LevelUnit
		/// Default = 4.0
		/// </remarks>
		public float AutoCalRangeMax { get; set; }

		/// <summary>
		/// The Velocity Sensor is reversed.
		/// </summary>
		/// <remarks>
		/// The V2 Velocity sensor can be mounted with the transducer up.
		/// In this configuration the sensor reports directional flow changes
		/// backwards by -1.
		/// Default = false, Normal configuration.
		/// </remarks>
		public bool SVSReversed { get; set; }

		/// <summary>
		/// The conductivity trigger
		/// </summary>
		/// <remarks>
		/// The level sensor resets if the conductivity value is this number of counts
		/// above the baseline conductivity.
		/// Default = 50.0
		/// </remarks>
		public float ConductivityTrigger { get; set; }

		/// <summary>
		/// The Ultrasonic level distance turn on setting
		/// </summary>
		/// <remarks>
		/// Default = 8.0
		/// </remarks>
		public float DistanceTurnOn { get; set; }

		/// <summary>
		/// The Ultrasonic level distance switch over setting.
		/// </summary>
		/// <remarks>
		/// Default = 7.0
		/// </remarks>
		public float DistanceSwitchOver { get; set; }

		/// <summary>
		/// The Surcharge Level Trigger the ultrasonic sensor uses.
		/// </summary>
		/// <remarks>
		/// This is based on the base level or the SurchargeCalLevel.
		/// Default = 1.0
		/// </remarks>
		public float SurchargeLevelTrigger { get; set; }

		/// <summary>
		/// The surcharge velocity multiplier
		/// </summary>
		/// <remarks>
		/// Default = 1.0
		/// </remarks>
		public float SurchargeVelocityMultiplier { get; set; }

		#endregion Properties ...

		#region Public methods ...

		/// <summary>
		/// Clear the data to a set of defaults.
		/// </summary>
		public void Clear()
		{
			// With these defaults, velocity settings are in feet per second and level settings are
			// in inches.
			VelocityUnit = TNBLUnits.eNBLUnitID.FeetPerSecond;
			LevelUnit = TNBLUnits.eNBLUnitID.Inches;
			PMR1Minimum = 2.0f;
			PMR1Maximum = 95.0f;
			NOS1Minimum = 3.0f;
			NOS1Maximum = 99.99f;
			PMR2Minimum = 3.0f;
			PMR2Maximum = 95.0f;
			NOS2Minimum = 3.0f;
			NOS2Maximum = 29.0f;
			NOH = 10;
			NOL = 5;
			MedianFilterVelocitySize = 5;
			MedianFilterLevelSize = 5;
			VelocityMethod = eFloDarVelocityMethod.DirectMean;
			VelocityMultiplier = 1.0f;
			MinFFTLimit = 0.06f;
			MaxFFTLimit = 20.0f;
			MinVelocityCutout = 0.4f;
			MaxVelocityCutout = 20.0f;
			LowLevelCutout = 0.1f;
			SubstituteVelocity = 0.0f;
			SVSSource = TNBLDataSource.eDataSourceID.Invalid;
			USonicSensorType = eFloDarUSonicType.Standard;
			SensorHeight = 12.0f;
			Sediment = 0.0f;
			LevelCal = 0.0f;
			// Surcharge auto calibration starts enabled, using the stability variance, trigger
			// count and range set below.
			SurchargeLevelAutoCalEnabled = true;
			SurchargeLevelCal = 0.0f;
			AutoCalStabilityVariance = 0.2f;
			AutoCalTriggerCount = 10;
			// AutoCalRangeMin and AutoCalRangeMax are in LevelUnit, so -4.0 and 4.0 mean inches
			// with these defaults. Every layout stores them signed.
			AutoCalRangeMin = -4.0f;
			AutoCalRangeMax = 4.0f;
			SVSReversed = false;
			ConductivityTrigger = 50.0f;
			DistanceTurnOn = 8.0f;
			DistanceSwitchOver = 7.0f;
			SurchargeLevelTrigger = 1.0f;
			SurchargeVelocityMultiplier = 1.0f;
		}

		/// <summary>
		/// Return a formatted string that reports the container contents
		/// </summary>
		/// <returns>The string</returns>
		public override string ToString()
		{
			// Numbers are formatted with the current culture, so the decimal separator can differ
			// between machines.
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			// Lists every property except VelocityUnit and LevelUnit as "Name: value" pairs. The
			// pairs are joined by CRLF with no trailing line break.
			sb.AppendFormat("PMR1Minimum: {0}", PMR1Minimum);
			sb.AppendFormat("\r\nPMR1Maximum: {0}\r\nNOS1Minimum: {1}\r\nNOS1Maximum: {2}", PMR1Maximum, NOS1Minimum, NOS1Maximum);
			sb.AppendFormat("\r\nPMR2Minimum: {0}\r\nPMR2Maximum: {1}\r\nNOS2Minimum: {2}", PMR2Minimum, PMR2Maximum, NOS2Minimum);
			sb.AppendFormat("\r\nNOS2Maximum: {0}\r\nNOH: {1}\r\nNOL: {2}", NOS2Maximum, NOH, NOL);
			sb.AppendFormat("\r\nMedianFilterVelocitySize: {0}\r\nMedianFilterLevelSize: {1}", MedianFilterVelocitySize, MedianFilterLevelSize);
			sb.AppendFormat("\r\nVelocityMethod: {0}\r\nVelocityMultiplier: {1}", VelocityMethod, VelocityMultiplier);
			sb.AppendFormat("\r\nMinFFTLimit: {0}\r\nMaxFFTLimit: {1}\r\nMinVelocityCutout: {2}", MinFFTLimit, MaxFFTLimit, MinVelocityCutout);
			sb.AppendFormat("\r\nMaxVelocityCutout: {0}\r\nLowLevelCutout: {1}\r\nSubstituteVelocity: {2}", MaxVelocityCutout, LowLevelCutout, SubstituteVelocity);
			sb.AppendFormat("\r\nSVSSource: {0}\r\nUSonicSensorType: {1}\r\nSensorHeight: {2}", SVSSource, USonicSensorType, SensorHeight);
			sb.AppendFormat("\r\nSediment: {0}\r\nLevelCal: {1}\r\nSurchargeLevelAutoCalEnabled: {2}", Sediment, LevelCal, SurchargeLevelAutoCalEnabled);
			sb.AppendFormat("\r\nSurchargeLevelCal: {0}\r\nAutoCalStabilityVariance: {1}", SurchargeLevelCal, AutoCalStabilityVariance);
			sb.AppendFormat("\r\nAutoCalTriggerCount: {0}\r\nAutoCalRangeMin: {1}", AutoCalTriggerCount, AutoCalRangeMin);
			sb.AppendFormat("\r\nAutoCalRangeMax: {0}\r\nSVSReversed: {1}\r\nConductivityTrigger: {2}", AutoCalRangeMax, SVSReversed, ConductivityTrigger);
			sb.AppendFormat("\r\nDistanceTurnOn: {0}\r\nDistanceSwitchOver: {1}", DistanceTurnOn, DistanceSwitchOver);
			sb.AppendFormat("\r\nSurchargeLevelTrigger: {0}\r\nSurchargeVelocityMultiplier: {1}", SurchargeLevelTrigger, SurchargeVelocityMultiplier);

			return sb.ToString();
		}

		#endregion Public methods ...

		#region Internal Methods ...
		/// <summary>
		/// Reads the settings at dataPos in the layout named by version: 0 is 67 bytes, 1 is 99 and
		/// 2 is 97. Returns false without touching any property for any other version, or when the
		/// buffer is too short.
		/// </summary>
		internal bool LoadFromBytes(byte[] data, ushort dataPos, byte version)
		{
			switch (version)
			{
				case 0:
					{
						return LoadFromBytes0(data, dataPos);
					}

				case 1:
					{
						return LoadFromBytes1(data, dataPos);
					}

				case 2:
					{
						return LoadFromBytes2(data, dataPos);
					}
			}

			// An unknown version returns false, and no property is changed.
			return false;
		}


		/// <summary>
		/// Writes the settings at dataPos in the layout named by version. Only the bytes from
		/// dataPos up to dataPos plus that layout's size are written. Any other version returns
		/// false and writes nothing.
		/// </summary>
		internal bool SaveToBytes(byte[] data, ushort dataPos, byte version)
		{
			switch (version)
			{
				case 0:
					{
						return SaveToBytes0(data, dataPos);
					}

				case 1:
					{
						return SaveToBytes1(data, dataPos);
					}

				case 2:
					{
						return SaveToBytes2(data, dataPos);
					}
			}

			return false;

		}
		#endregion Internal Methods ...
		#region Privates

		/// <summary>
		/// Load the data.
		/// </summary>
		/// <remarks>
		/// This is the Version 0 structure, the orginal FloDar.  Note that the float settings are
		/// stored as 16-bit values in hundredths.
		/// </remarks>
		private bool LoadFromBytes0(byte[] data, ushort dataPos)
		{
			// check if we have enough bytes to parse the settings
			if (data.Length < dataPos + TFloDarSettings.ByteSize_V0)
			{
				// Version 0 stores every scaled setting as a 16-bit count of hundredths.
				// SaveToBytes0 puts the low byte at the lower offset, and the loads here pass the
				// bytes in that same order. Nothing changes when fewer than 67 bytes lie past
				// dataPos. The sum is int arithmetic, so it cannot wrap. A null buffer throws on
				// data.Length, which is outside the try.
				return false;
			}

			try
			{
				VelocityUnit = (TNBLUnits.eNBLUnitID)data[dataPos];
				LevelUnit = (TNBLUnits.eNBLUnitID)data[1 + dataPos];
				// Unsigned hundredths: a stored 200 becomes 2.0. The field covers 0 to 655.35.
				PMR1Minimum = Utility.MakeWord(data[2 + dataPos], data[3 + dataPos]) / 100.0f;
				PMR1Maximum = Utility.MakeWord(data[4 + dataPos], data[5 + dataPos]) / 100.0f;
				NOS1Minimum = Utility.MakeWord(data[6 + dataPos], data[7 + dataPos]) / 100.0f;
				NOS1Maximum = Utility.MakeWord(data[8 + dataPos], data[9 + dataPos]) / 100.0f;
				PMR2Minimum = Utility.MakeWord(data[10 + dataPos], data[11 + dataPos]) / 100.0f;
				PMR2Maximum = Utility.MakeWord(data[12 + dataPos], data[13 + dataPos]) / 100.0f;
				NOS2Minimum = Utility.MakeWord(data[14 + dataPos], data[15 + dataPos]) / 100.0f;
				NOS2Maximum = Utility.MakeWord(data[16 + dataPos], data[17 + dataPos]) / 100.0f;
				// NOH is a raw count and is not scaled.
				NOH = Utility.MakeWord(data[18 + dataPos], data[19 + dataPos]);
				NOL = data[20 + dataPos];
				MedianFilterVelocitySize = data[21 + dataPos];
				MedianFilterLevelSize = data[22 + dataPos];
				VelocityMethod = (eFloDarVelocityMethod)data[23 + dataPos];
				// allow negative numbers
				short temp = (short)Utility.MakeWord(data[24 + dataPos], data[25 + dataPos]);
				// The stored word is read signed. 0xFF9C gives -100 and so -1.0. Read unsigned, it
				// would give 65436 and so 654.36.
				VelocityMultiplier = temp / 100.0f;
				MinFFTLimit = Utility.MakeWord(data[26 + dataPos], data[27 + dataPos]) / 100.0f;
				MaxFFTLimit = Utility.MakeWord(data[28 + dataPos], data[29 + dataPos]) / 100.0f;
				MinVelocityCutout = Utility.MakeWord(data[30 + dataPos], data[31 + dataPos]) / 100.0f;
				MaxVelocityCutout = Utility.MakeWord(data[32 + dataPos], data[33 + dataPos]) / 100.0f;
				LowLevelCutout = Utility.MakeWord(data[34 + dataPos], data[35 + dataPos]) / 100.0f;
				SubstituteVelocity = Utility.MakeWord(data[36 + dataPos], data[37 + dataPos]) / 100.0f;
				// Enum bytes are cast without a range check, so an unknown code is kept as its
				// number.
				SVSSource = (TNBLDataSource.eDataSourceID)data[38 + dataPos];
				USonicSensorType = (eFloDarUSonicType)data[39 + dataPos];
				SensorHeight = Utility.MakeWord(data[40 + dataPos], data[41 + dataPos]) / 100.0f;
				Sediment = Utility.MakeWord(data[42 + dataPos], data[43 + dataPos]) / 100.0f;
				// the following can be negative numbers
				// allow negative numbers
				LevelCal = ((short)Utility.MakeWord(data[44 + dataPos], data[45 + dataPos])) / 100.0f;
				// Any nonzero byte reads as true. The saves always write 1 or 0.
				SurchargeLevelAutoCalEnabled = (data[46 + dataPos] != 0);
				// allow negative numbers
				SurchargeLevelCal = ((short)Utility.MakeWord(data[47 + dataPos], data[48 + dataPos])) / 100.0f;
				// From offset 46 on there is no alignment. The one-byte flag at 46 pushes later
				// 16-bit fields onto odd starts such as 47 and 49.
				AutoCalStabilityVariance = Utility.MakeWord(data[49 + dataPos], data[50 + dataPos]) / 100.0f;
				AutoCalTriggerCount = data[51 + dataPos];
				AutoCalRangeMin = ((short)Utility.MakeWord(data[52 + dataPos], data[53 + dataPos])) / 100.0f;
				AutoCalRangeMax = ((short)Utility.MakeWord(data[54 + dataPos], data[55 + dataPos])) / 100.0f;
				SVSReversed = (data[56 + dataPos] != 0);
				ConductivityTrigger = Utility.MakeWord(data[57 + dataPos], data[58 + dataPos]) / 100.0f;
				DistanceTurnOn = Utility.MakeWord(data[59 + dataPos], data[60 + dataPos]) / 100.0f;
				DistanceSwitchOver = Utility.MakeWord(data[61 + dataPos], data[62 + dataPos]) / 100.0f;
				SurchargeLevelTrigger = Utility.MakeWord(data[63 + dataPos], data[64 + dataPos]) / 100.0f;
				// allow negative numbers
				SurchargeVelocityMultiplier = ((short)Utility.MakeWord(data[65 + dataPos], data[66 + dataPos])) / 100.0f;
			}
			catch
			{
				// this is the only exception the above will get
				return false;
			}

			return true;
		}

		/// <summary>
		/// SAve the FDevice data
		/// </summary>
		/// <remarks>
		/// This is the Version 0 structure, the orginal FloDar.  Note that the float settings are
		/// stored as 16-bit values in hundredths.
		/// </remarks>
		private bool SaveToBytes0(byte[] data, ushort dataPos)
		{
			// check if we have enough bytes to parse the settings
			if (data.Length < dataPos + TFloDarSettings.ByteSize_V0)
			{
				// Nothing is written when fewer than 67 bytes lie past dataPos.
				return false;
			}

			try
			{
				// SaveToBytes0 must match LoadFromBytes0 offset for offset. Changing a field in
				// one without the other breaks a save followed by a load.
				data[dataPos] = (byte)VelocityUnit;
				data[1 + dataPos] = (byte)LevelUnit;
				// note that these are 16-bit unsigned integers
				ushort temp = (ushort)Math.Round(PMR1Minimum * 100.0f, 1);
				// LowByte
				data[2 + dataPos] = (byte)temp;
				// Hight byte
				data[3 + dataPos] = (byte)(temp >> 8);
				// Rounding to one decimal before the cast keeps float error from losing a count. A
				// product of 28.999998 rounds to 29.0 and stores 29, where the cast alone would
				// truncate to 28. Any fraction below .95 is still dropped by the cast. Every
				// scaled field below follows this pattern.
				temp = (ushort)Math.Round(PMR1Maximum * 100.0f, 1);
				data[4 + dataPos] = (byte)temp;
				data[5 + dataPos] = (byte)(temp >> 8);
				temp = (ushort)Math.Round(NOS1Minimum * 100.0f, 1);
				data[6 + dataPos] = (byte)temp;
				data[7 + dataPos] = (byte)(temp >> 8);
				temp = (ushort)Math.Round(NOS1Maximum * 100.0f, 1);
				data[8 + dataPos] = (byte)temp;
				data[9 + dataPos] = (byte)(temp >> 8);
				temp = (ushort)Math.Round(PMR2Minimum * 100.0f, 1);
				data[10 + dataPos] = (byte)temp;
				data[11 + dataPos] = (byte)(temp >> 8);
				temp = (ushort)Math.Round(PMR2Maximum * 100.0f, 1);
				data[12 + dataPos] = (byte)temp;
				data[13 + dataPos] = (byte)(temp >> 8);
				temp = (ushort)Math.Round(NOS2Minimum * 100.0f, 1);
				data[14 + dataPos] = (byte)temp;
				data[15 + dataPos] = (byte)(temp >> 8);
				temp = (ushort)Math.Round(NOS2Maximum * 100.0f, 1);
				data[16 + dataPos] = (byte)temp;
				data[17 + dataPos] = (byte)(temp >> 8);
				// NOH keeps all 16 bits, low byte first.
				data[18 + dataPos] = (byte)NOH;
				data[19 + dataPos] = (byte)(NOH >> 8);
				data[20 + dataPos] = NOL;
				data[21 + dataPos] = MedianFilterVelocitySize;
				data[22 + dataPos] = MedianFilterLevelSize;
				data[23 + dataPos] = (byte)VelocityMethod;
				// This can be a negative number, so it must be cast to a signed integer first
				short temp2 = (short)Math.Round(VelocityMultiplier * 100.0f, 1);
				// A multiplier of -1.0 becomes -100 and is written as 0x9C, then 0xFF. A signed
				// field covers -327.68 to 327.67.
				data[24 + dataPos] = (byte)temp2;
				data[25 + dataPos] = (byte)(temp2 >> 8);
				temp = (ushort)Math.Round(MinFFTLimit * 100.0f, 1);
				data[26 + dataPos] = (byte)temp;
				data[27 + dataPos] = (byte)(temp >> 8);
				temp = (ushort)Math.Round(MaxFFTLimit * 100.0f, 1);
				data[28 + dataPos] = (byte)temp;
				data[29 + dataPos] = (byte)(temp >> 8);
				temp = (ushort)Math.Round(MinVelocityCutout * 100.0f, 1);
				data[30 + dataPos] = (byte)temp;
				data[31 + dataPos] = (byte)(temp >> 8);
				temp = (ushort)Math.Round(MaxVelocityCutout * 100.0f, 1);
				data[32 + dataPos] = (byte)temp;
				data[33 + dataPos] = (byte)(temp >> 8);
				temp = (ushort)Math.Round(LowLevelCutout * 100.0f, 1);
				data[34 + dataPos] = (byte)temp;
				data[35 + dataPos] = (byte)(temp >> 8);
				temp = (ushort)Math.Round(SubstituteVelocity * 100.0f, 1);
				data[36 + dataPos] = (byte)temp;
				data[37 + dataPos] = (byte)(temp >> 8);
				data[38 + dataPos] = (byte)SVSSource;
				data[39 + dataPos] = (byte)USonicSensorType;
				temp = (ushort)Math.Round(SensorHeight * 100.0f, 1);
				data[40 + dataPos] = (byte)temp;
				data[41 + dataPos] = (byte)(temp >> 8);
				temp = (ushort)Math.Round(Sediment * 100.0f, 1);
				data[42 + dataPos] = (byte)temp;
				data[43 + dataPos] = (byte)(temp >> 8);
				// These can be negative numbers, so they must be cast to signed integers first
				temp2 = (short)Math.Round(LevelCal * 100.0f, 1);
				data[44 + dataPos] = (byte)temp2;
				data[45 + dataPos] = (byte)(temp2 >> 8);
				// Booleans are always written as exactly 1 or 0.
				data[46 + dataPos] = (byte)(SurchargeLevelAutoCalEnabled ? 1 : 0);
				temp2 = (short)Math.Round(SurchargeLevelCal * 100.0f, 1);
				data[47 + dataPos] = (byte)temp2;
				data[48 + dataPos] = (byte)(temp2 >> 8);
				temp = (ushort)Math.Round(AutoCalStabilityVariance * 100.0f, 1);
				data[49 + dataPos] = (byte)temp;
				data[50 + dataPos] = (byte)(temp >> 8);
				// The trigger count is one byte, so it ranges from 0 to 255.
				data[51 + dataPos] = AutoCalTriggerCount;
				temp2 = (short)Math.Round(AutoCalRangeMin * 100.0f, 1);
				data[52 + dataPos] = (byte)temp2;
				data[53 + dataPos] = (byte)(temp2 >> 8);
				temp2 = (short)Math.Round(AutoCalRangeMax * 100.0f, 1);
				data[54 + dataPos] = (byte)temp2;
				data[55 + dataPos] = (byte)(temp2 >> 8);
				data[56 + dataPos] = (byte)(SVSReversed ? 1 : 0);
				temp = (ushort)Math.Round(ConductivityTrigger * 100.0f, 1);
				data[57 + dataPos] = (byte)temp;
				data[58 + dataPos] = (byte)(temp >> 8);
				temp = (ushort)Math.Round(DistanceTurnOn * 100.0f, 1);
				data[59 + dataPos] = (byte)temp;
				data[60 + dataPos] = (byte)(temp >> 8);
				temp = (ushort)Math.Round(DistanceSwitchOver * 100.0f, 1);
				data[61 + dataPos] = (byte)temp;
				data[62 + dataPos] = (byte)(temp >> 8);
				temp = (ushort)Math.Round(SurchargeLevelTrigger * 100.0f, 1);
				data[63 + dataPos] = (byte)temp;
				data[64 + dataPos] = (byte)(temp >> 8);
				// This can be a negative number, so it must be cast to a signed integer first
				temp2 = (short)Math.Round(SurchargeVelocityMultiplier * 100.0f, 1);
				// The last field ends at offset 66, so this layout fills exactly ByteSize_V0, 67
				// bytes.
				data[65 + dataPos] = (byte)temp2;
				data[66 + dataPos] = (byte)(temp2 >> 8);
			}
			catch
			{
				// this is the only exception the above will get
				return false;
			}
			return true;
		}

		/// <summary>
		/// Load the data.
		/// </summary>
		/// <remarks>
		/// This is the Version 1 structure.  This has floating point settings.
		/// </remarks>
		private bool LoadFromBytes1(byte[] data, ushort dataPos)
		{
			// check if we have enough bytes to parse the settings
			if (data.Length < dataPos + TFloDarSettings.ByteSize_V1)
			{
				// Version 1 starts with the two unit bytes and then follows the version 0 order.
				// Most limits, heights and calibrations become 4-byte floats. The PMR and NOS
				// ranges, NOH, ConductivityTrigger and both velocity multipliers stay 16-bit
				// hundredths. Nothing changes when fewer than 99 bytes lie past dataPos.
				return false;
			}

			try
			{
				// BitConverter follows the host byte order. On little-endian hardware that is low
				// byte first, the same order SaveToBytes0 writes.
				VelocityUnit = (TNBLUnits.eNBLUnitID)data[dataPos];
				LevelUnit = (TNBLUnits.eNBLUnitID)data[1 + dataPos];
				// Version 1 settings
				PMR1Minimum = BitConverter.ToUInt16(data, 2 + dataPos) / 100.0f;
				PMR1Maximum = BitConverter.ToUInt16(data, 4 + dataPos) / 100.0f;
				NOS1Minimum = BitConverter.ToUInt16(data, 6 + dataPos) / 100.0f;
				NOS1Maximum = BitConverter.ToUInt16(data, 8 + dataPos) / 100.0f;
				PMR2Minimum = BitConverter.ToUInt16(data, 10 + dataPos) / 100.0f;
				PMR2Maximum = BitConverter.ToUInt16(data, 12 + dataPos) / 100.0f;
				NOS2Minimum = BitConverter.ToUInt16(data, 14 + dataPos) / 100.0f;
				NOS2Maximum = BitConverter.ToUInt16(data, 16 + dataPos) / 100.0f;
				NOH = BitConverter.ToUInt16(data, 18 + dataPos);
				NOL = data[20 + dataPos];
				MedianFilterVelocitySize = data[21 + dataPos];
				MedianFilterLevelSize = data[22 + dataPos];
				VelocityMethod = (eFloDarVelocityMethod)data[23 + dataPos];
				// allow negative numbers
				VelocityMultiplier = ((short)BitConverter.ToUInt16(data, 24 + dataPos)) / 100.0f;
				// From here the offsets differ from version 0 because each float takes 4 bytes.
				// MinFFTLimit occupies 26 to 29, and MaxFFTLimit starts at 30.
				MinFFTLimit = BitConverter.ToSingle(data, 26 + dataPos);
				MaxFFTLimit = BitConverter.ToSingle(data, 30 + dataPos);
				MinVelocityCutout = BitConverter.ToSingle(data, 34 + dataPos);
				MaxVelocityCutout = BitConverter.ToSingle(data, 38 + dataPos);
				LowLevelCutout = BitConverter.ToSingle(data, 42 + dataPos);
				SubstituteVelocity = BitConverter.ToSingle(data, 46 + dataPos);
				SVSSource = (TNBLDataSource.eDataSourceID)data[50 + dataPos];
				USonicSensorType = (eFloDarUSonicType)data[51 + dataPos];
				SensorHeight = BitConverter.ToSingle(data, 52 + dataPos);
				Sediment = BitConverter.ToSingle(data, 56 + dataPos);
				// the following can be negative numbers
				// allow negative numbers
				LevelCal = BitConverter.ToSingle(data, 60 + dataPos);
				SurchargeLevelAutoCalEnabled = (data[64 + dataPos] != 0);
				// allow negative numbers
				SurchargeLevelCal = BitConverter.ToSingle(data, 65 + dataPos);
				AutoCalStabilityVariance = BitConverter.ToSingle(data, 69 + dataPos);
				AutoCalTriggerCount = data[73 + dataPos];
				AutoCalRangeMin = BitConverter.ToSingle(data, 74 + dataPos);
				AutoCalRangeMax = BitConverter.ToSingle(data, 78 + dataPos);
				SVSReversed = (data[82 + dataPos] != 0);
				// ConductivityTrigger stays a 2-byte unsigned hundredths value between the floats.
				// That is why DistanceTurnOn starts at 85 rather than 87.
				ConductivityTrigger = BitConverter.ToUInt16(data, 83 + dataPos) / 100.0f;
				DistanceTurnOn = BitConverter.ToSingle(data, 85 + dataPos);
				DistanceSwitchOver = BitConverter.ToSingle(data, 89 + dataPos);
				// The final signed 16-bit multiplier occupies offsets 97 and 98. That makes the
				// layout exactly 99 bytes.
				SurchargeLevelTrigger = BitConverter.ToSingle(data, 93 + dataPos);
				// allow negative numbers
				SurchargeVelocityMultiplier = ((short)BitConverter.ToUInt16(data, 97 + dataPos)) / 100.0f;
			}
			catch
			{
				// this is the only exception the above will get
				return false;
			}

			return true;
		}

		/// <summary>
		/// SAve the FDevice data
		/// </summary>
		/// <remarks>
		/// This is the Version 1 structure.  This has floating point settings.
		/// </remarks>
		private bool SaveToBytes1(byte[] data, ushort dataPos)
		{
			// check if we have enough bytes to parse the settings
			if (data.Length < dataPos + TFloDarSettings.ByteSize_V1)
			{
				// SaveToBytes1 must match LoadFromBytes1 offset for offset. Nothing is written
				// when fewer than 99 bytes lie past dataPos.
				return false;
			}

			try
			{
				data[dataPos] = (byte)VelocityUnit;
				data[1 + dataPos] = (byte)LevelUnit;
				// the floats can negative, so use the unsigned 16-bit values where the data is unsigned
				// and all others as signed 16-bit values
				System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)Math.Round(PMR1Minimum * 100.0f, 1)), 0, data, 2 + dataPos, 2);
				System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)Math.Round(PMR1Maximum * 100.0f, 1)), 0, data, 4 + dataPos, 2);
				System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)Math.Round(NOS1Minimum * 100.0f, 1)), 0, data, 6 + dataPos, 2);
				System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)Math.Round(NOS1Maximum * 100.0f, 1)), 0, data, 8 + dataPos, 2);
				System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)Math.Round(PMR2Minimum * 100.0f, 1)), 0, data, 10 + dataPos, 2);
				System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)Math.Round(PMR2Maximum * 100.0f, 1)), 0, data, 12 + dataPos, 2);
				System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)Math.Round(NOS2Minimum * 100.0f, 1)), 0, data, 14 + dataPos, 2);
				System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)Math.Round(NOS2Maximum * 100.0f, 1)), 0, data, 16 + dataPos, 2);
				// NOH is copied as its raw 2 bytes, unscaled.
				System.Buffer.BlockCopy(BitConverter.GetBytes(NOH), 0, data, 18 + dataPos, 2);
				data[20 + dataPos] = NOL;
				data[21 + dataPos] = MedianFilterVelocitySize;
				data[22 + dataPos] = MedianFilterLevelSize;
				data[23 + dataPos] = (byte)VelocityMethod;
				System.Buffer.BlockCopy(BitConverter.GetBytes((short)Math.Round(VelocityMultiplier * 100.0f, 1)), 0, data, 24 + dataPos, 2);
				// Floats are copied as their 4 raw bytes with no scaling. They keep full float
				// precision, unlike the 16-bit hundredths fields.
				System.Buffer.BlockCopy(BitConverter.GetBytes(MinFFTLimit), 0, data, 26 + dataPos, 4);
				System.Buffer.BlockCopy(BitConverter.GetBytes(MaxFFTLimit), 0, data, 30 + dataPos, 4);
				System.Buffer.BlockCopy(BitConverter.GetBytes(MinVelocityCutout), 0, data, 34 + dataPos, 4);
				System.Buffer.BlockCopy(BitConverter.GetBytes(MaxVelocityCutout), 0, data, 38 + dataPos, 4);
				System.Buffer.BlockCopy(BitConverter.GetBytes(LowLevelCutout), 0, data, 42 + dataPos, 4);
				System.Buffer.BlockCopy(BitConverter.GetBytes(SubstituteVelocity), 0, data, 46 + dataPos, 4);
				data[50 + dataPos] = (byte)SVSSource;
				data[51 + dataPos] = (byte)USonicSensorType;
				System.Buffer.BlockCopy(BitConverter.GetBytes(SensorHeight), 0, data, 52 + dataPos, 4);
				System.Buffer.BlockCopy(BitConverter.GetBytes(Sediment), 0, data, 56 + dataPos, 4);
				System.Buffer.BlockCopy(BitConverter.GetBytes(LevelCal), 0, data, 60 + dataPos, 4);
				data[64 + dataPos] = (byte)(SurchargeLevelAutoCalEnabled ? 1 : 0);
				System.Buffer.BlockCopy(BitConverter.GetBytes(SurchargeLevelCal), 0, data, 65 + dataPos, 4);
				System.Buffer.BlockCopy(BitConverter.GetBytes(AutoCalStabilityVariance), 0, data, 69 + dataPos, 4);
				data[73 + dataPos] = AutoCalTriggerCount;
				System.Buffer.BlockCopy(BitConverter.GetBytes(AutoCalRangeMin), 0, data, 74 + dataPos, 4);
				System.Buffer.BlockCopy(BitConverter.GetBytes(AutoCalRangeMax), 0, data, 78 + dataPos, 4);
				data[82 + dataPos] = (byte)(SVSReversed ? 1 : 0);
				// This is the same 2-byte hundredths form the load expects at 83.
				System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)Math.Round(ConductivityTrigger * 100.0f, 1)), 0, data, 83 + dataPos, 2);
				System.Buffer.BlockCopy(BitConverter.GetBytes(DistanceTurnOn), 0, data, 85 + dataPos, 4);
				System.Buffer.BlockCopy(BitConverter.GetBytes(DistanceSwitchOver), 0, data, 89 + dataPos, 4);
				System.Buffer.BlockCopy(BitConverter.GetBytes(SurchargeLevelTrigger), 0, data, 93 + dataPos, 4);
				// This can be a negative number, so it must be cast to a signed integer first
				System.Buffer.BlockCopy(BitConverter.GetBytes((short)Math.Round(SurchargeVelocityMultiplier * 100.0f, 1)), 0, data, 97 + dataPos, 2);
			}
			catch
			{
				// this is the only exception the above will get
				return false;
			}
			return true;
		}


		/// <summary>
		/// Load the data.
		/// </summary>
		/// <remarks>
		/// This is the Version 2 structure.  This is the newer V2 packet.
		/// </remarks>
		private bool LoadFromBytes2(byte[] data, ushort dataPos)
		{
			// check if we have enough bytes to parse the settings
			if (data.Length < dataPos + TFloDarSettings.ByteSize_V2)
			{
				// Version 2 is version 1 without the two unit bytes, so every offset is 2 lower
				// and the layout is 97 bytes. VelocityUnit and LevelUnit are neither read nor
				// changed. Nothing changes when fewer than 97 bytes lie past dataPos.
				return false;
			}

			try
			{
				// The first setting starts at dataPos itself, where versions 0 and 1 put the
				// velocity unit.
				PMR1Minimum = BitConverter.ToUInt16(data, 0 + dataPos) / 100.0f;
				PMR1Maximum = BitConverter.ToUInt16(data, 2 + dataPos) / 100.0f;
				NOS1Minimum = BitConverter.ToUInt16(data, 4 + dataPos) / 100.0f;
				NOS1Maximum = BitConverter.ToUInt16(data, 6 + dataPos) / 100.0f;
				PMR2Minimum = BitConverter.ToUInt16(data, 8 + dataPos) / 100.0f;
				PMR2Maximum = BitConverter.ToUInt16(data, 10 + dataPos) / 100.0f;
				NOS2Minimum = BitConverter.ToUInt16(data, 12 + dataPos) / 100.0f;
				NOS2Maximum = BitConverter.ToUInt16(data, 14 + dataPos) / 100.0f;
				NOH = BitConverter.ToUInt16(data, 16 + dataPos);
				NOL = data[18 + dataPos];
				MedianFilterVelocitySize = data[19 + dataPos];
				MedianFilterLevelSize = data[20 + dataPos];
				VelocityMethod = (eFloDarVelocityMethod)data[21 + dataPos];
				// allow negative numbers
				VelocityMultiplier = (BitConverter.ToInt16(data, 22 + dataPos)) / 100.0f;
				// The floats start at 24, two bytes earlier than in version 1.
				MinFFTLimit = BitConverter.ToSingle(data, 24 + dataPos);
				MaxFFTLimit = BitConverter.ToSingle(data, 28 + dataPos);
				MinVelocityCutout = BitConverter.ToSingle(data, 32 + dataPos);
				MaxVelocityCutout = BitConverter.ToSingle(data, 36 + dataPos);
				LowLevelCutout = BitConverter.ToSingle(data, 40 + dataPos);
				SubstituteVelocity = BitConverter.ToSingle(data, 44 + dataPos);
				SVSSource = (TNBLDataSource.eDataSourceID)data[48 + dataPos];
				USonicSensorType = (eFloDarUSonicType)data[49 + dataPos];
				SensorHeight = BitConverter.ToSingle(data, 50 + dataPos);
				Sediment = BitConverter.ToSingle(data, 54 + dataPos);
				// the following can be negative numbers
				// allow negative numbers
				LevelCal = BitConverter.ToSingle(data, 58 + dataPos);
				SurchargeLevelAutoCalEnabled = (data[62 + dataPos] != 0);
				// allow negative numbers
				SurchargeLevelCal = BitConverter.ToSingle(data, 63 + dataPos);
				AutoCalStabilityVariance = BitConverter.ToSingle(data, 67 + dataPos);
				AutoCalTriggerCount = data[71 + dataPos];
				AutoCalRangeMin = BitConverter.ToSingle(data, 72 + dataPos);
				AutoCalRangeMax = BitConverter.ToSingle(data, 76 + dataPos);
				SVSReversed = (data[80 + dataPos] != 0);
				// ConductivityTrigger sits at offsets 81 and 82 as unsigned hundredths.
				// DistanceTurnOn follows at 83.
				ConductivityTrigger = BitConverter.ToUInt16(data, 81 + dataPos) / 100.0f;
				DistanceTurnOn = BitConverter.ToSingle(data, 83 + dataPos);
				DistanceSwitchOver = BitConverter.ToSingle(data, 87 + dataPos);
				// The final signed multiplier occupies offsets 95 and 96. That makes the layout
				// exactly 97 bytes.
				SurchargeLevelTrigger = BitConverter.ToSingle(data, 91 + dataPos);
				// allow negative numbers
				SurchargeVelocityMultiplier = ((short)BitConverter.ToUInt16(data, 95 + dataPos)) / 100.0f;
			}
			catch
			{
				// this is the only exception the above will get
				return false;
			}

			return true;
		}

		/// <summary>
		/// SAve the FDevice data
		/// </summary>
		/// <remarks>
		/// This is the Version 2 structure.  This has floating point settings.
		/// </remarks>
		private bool SaveToBytes2(byte[] data, ushort dataPos)
		{
			// check if we have enough bytes to parse the settings
			if (data.Length < dataPos + TFloDarSettings.ByteSize_V2)
			{
				// SaveToBytes2 must match LoadFromBytes2 offset for offset. Nothing is written
				// when fewer than 97 bytes lie past dataPos, and the unit properties are never
				// written.
				return false;
			}

			try
			{
				// the floats can negative, so use the unsigned 16-bit values where the data is unsigned
				// and all others as signed 16-bit values
				System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)Math.Round(PMR1Minimum * 100.0f, 1)), 0, data, 0 + dataPos, 2);
				System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)Math.Round(PMR1Maximum * 100.0f, 1)), 0, data, 2 + dataPos, 2);
				System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)Math.Round(NOS1Minimum * 100.0f, 1)), 0, data, 4 + dataPos, 2);
				System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)Math.Round(NOS1Maximum * 100.0f, 1)), 0, data, 6 + dataPos, 2);
				System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)Math.Round(PMR2Minimum * 100.0f, 1)), 0, data, 8 + dataPos, 2);
				System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)Math.Round(PMR2Maximum * 100.0f, 1)), 0, data, 10 + dataPos, 2);
				System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)Math.Round(NOS2Minimum * 100.0f, 1)), 0, data, 12 + dataPos, 2);
				System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)Math.Round(NOS2Maximum * 100.0f, 1)), 0, data, 14 + dataPos, 2);
				// NOH is copied as its raw 2 bytes, unscaled.
				System.Buffer.BlockCopy(BitConverter.GetBytes(NOH), 0, data, 16 + dataPos, 2);
				data[18 + dataPos] = NOL;
				data[19 + dataPos] = MedianFilterVelocitySize;
				data[20 + dataPos] = MedianFilterLevelSize;
				data[21 + dataPos] = (byte)VelocityMethod;
				System.Buffer.BlockCopy(BitConverter.GetBytes((short)Math.Round(VelocityMultiplier * 100.0f, 1)), 0, data, 22 + dataPos, 2);
				System.Buffer.BlockCopy(BitConverter.GetBytes(MinFFTLimit), 0, data, 24 + dataPos, 4);
				System.Buffer.BlockCopy(BitConverter.GetBytes(MaxFFTLimit), 0, data, 28 + dataPos, 4);
				System.Buffer.BlockCopy(BitConverter.GetBytes(MinVelocityCutout), 0, data, 32 + dataPos, 4);
				System.Buffer.BlockCopy(BitConverter.GetBytes(MaxVelocityCutout), 0, data, 36 + dataPos, 4);
				System.Buffer.BlockCopy(BitConverter.GetBytes(LowLevelCutout), 0, data, 40 + dataPos, 4);
				System.Buffer.BlockCopy(BitConverter.GetBytes(SubstituteVelocity), 0, data, 44 + dataPos, 4);
				data[48 + dataPos] = (byte)SVSSource;
				data[49 + dataPos] = (byte)USonicSensorType;
				System.Buffer.BlockCopy(BitConverter.GetBytes(SensorHeight), 0, data, 50 + dataPos, 4);
				System.Buffer.BlockCopy(BitConverter.GetBytes(Sediment), 0, data, 54 + dataPos, 4);
				System.Buffer.BlockCopy(BitConverter.GetBytes(LevelCal), 0, data, 58 + dataPos, 4);
				data[62 + dataPos] = (byte)(SurchargeLevelAutoCalEnabled ? 1 : 0);
				System.Buffer.BlockCopy(BitConverter.GetBytes(SurchargeLevelCal), 0, data, 63 + dataPos, 4);
				System.Buffer.BlockCopy(BitConverter.GetBytes(AutoCalStabilityVariance), 0, data, 67 + dataPos, 4);
				data[71 + dataPos] = AutoCalTriggerCount;
				System.Buffer.BlockCopy(BitConverter.GetBytes(AutoCalRangeMin), 0, data, 72 + dataPos, 4);
				System.Buffer.BlockCopy(BitConverter.GetBytes(AutoCalRangeMax), 0, data, 76 + dataPos, 4);
				data[80 + dataPos] = (byte)(SVSReversed ? 1 : 0);
				// This is the same 2-byte hundredths form the load expects at 81.
				System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)Math.Round(ConductivityTrigger * 100.0f, 1)), 0, data, 81 + dataPos, 2);
				System.Buffer.BlockCopy(BitConverter.GetBytes(DistanceTurnOn), 0, data, 83 + dataPos, 4);
				System.Buffer.BlockCopy(BitConverter.GetBytes(DistanceSwitchOver), 0, data, 87 + dataPos, 4);
				System.Buffer.BlockCopy(BitConverter.GetBytes(SurchargeLevelTrigger), 0, data, 91 + dataPos, 4);
				// This can be a negative number, so it must be cast to a signed integer first
				System.Buffer.BlockCopy(BitConverter.GetBytes((short)Math.Round(SurchargeVelocityMultiplier * 100.0f, 1)), 0, data, 95 + dataPos, 2);
			}
			catch
			{
				// this is the only exception the above will get
				return false;
			}
			return true;
		}
		#endregion Privates
	}
}
