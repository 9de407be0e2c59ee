/*
 * Rebuilds the whole settings object from one XML string. It resets the object, parses the text,
 * then reads fixed named sections under the root's first child in a set order. Attribute text
 * becomes typed properties and fills the per-channel, per-alarm, per-port and per-input objects
 * held in indexed collections. List sections choose their target slot from a number attribute on
 * each element and silently skip numbers outside that slot range. Numbers are converted with the
 * caller's culture, while enum names go through Enum.Parse, which ignores it. Any failure throws
 * and leaves the values assigned before it in place.
 */
using System;
using System.Globalization;
using System.Xml;
using Garlavia.Melmedor.PrimaryDevice;
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
	public partial class ProgramSettings : IProgramSettings
	{
		#region Metthods

#region Public Members

		/// <summary>
		/// cInfo must match the number format the XML was written in, because every Convert call
		/// uses it for decimal and sign symbols; Enum.Parse and the exact "1" comparisons do not
		/// depend on it. Bad input is reported only by throwing: XmlException for malformed text,
		/// FormatException for unparseable values, OverflowException for values outside the target
		/// type, InvalidCastException for a non-element child in a list, and NullReferenceException
		/// when a named section is absent, because the element indexer yields null for it.
		/// </summary>
		public void SetXMLString(CultureInfo cInfo, string xmlString)
		{
			// Clear runs before any parsing. A slot the XML does not mention therefore keeps
			// whatever Clear leaves rather than data from an earlier load. If parsing throws
			// later, the object holds a mix of those values and the ones assigned before the
			// failure.
			Clear();

			var objXMLDocument = new XmlDocument();
			// With no resolver, DTDs or external entities referenced by the string are not fetched
			// from files or the network while the document loads.
			objXMLDocument.XmlResolver = null;
			// Malformed XML throws XmlException here, before any property has been set; only Clear
			// has run at this point.
			objXMLDocument.LoadXml( xmlString );

			if((objXMLDocument == null) || (objXMLDocument.DocumentElement == null))
				throw new InvalidOperationException( "XML data is invalid." );

			// The sections are read from the root's first child, not from the root itself, so the
			// expected shape is root, then one container, then FileHeader, UserParameters and the
			// rest. The container must be the first node inside the root; a comment placed before
			// it would be taken instead, and the section lookups below would fail.
			var objXMLNode = objXMLDocument.DocumentElement.FirstChild;

			// Get File Header
			var objXMLParentNode = objXMLNode["FileHeader"];
			// FileVersion must fit a byte, 0 to 255. For example "256" throws OverflowException
			// and "v1" throws FormatException.
			Version = Convert.ToByte(objXMLParentNode.GetAttribute("FileVersion"), cInfo);
			// Enum.Parse here is case sensitive and accepts either a member name or a numeric
			// string. A number with no matching member still parses and is stored as that raw
			// value.
			ManufacturerId = (ManufacturerIdType)Enum.Parse(typeof(ManufacturerIdType), objXMLParentNode.GetAttribute("ManufactureID"));
			// The header attribute names must match exactly as spelled, ManufactureID and
			// InstrumentID, because GetAttribute is case and spelling sensitive.
			InstrumentId = (InstrumentIdType)Enum.Parse(typeof(InstrumentIdType), objXMLParentNode.GetAttribute("InstrumentID"));

			// Get User Parameters
			objXMLParentNode = objXMLNode["UserParameters"];

			// Get Up UnitPreferences
			XmlElement objXMLUnitPreferencesNode = objXMLParentNode["UnitPreferences"];

			// Every unit preference below is stored as an integer code. Convert.ToInt16 accepts
			// -32768 to 32767, and the enum cast does not check that the code is a defined member.
			// So "999" is kept as is, while non-numeric text throws FormatException.
			UnitSystem =
				(UnitSystemType) Convert.ToInt16(objXMLUnitPreferencesNode.GetAttribute("UnitSystem"), cInfo);
			PowerSupplyUnit =
				(UnitType) Convert.ToInt16(objXMLUnitPreferencesNode.GetAttribute("UnitsPowerSupply"), cInfo);
			RainUnit = (UnitType) Convert.ToInt16(objXMLUnitPreferencesNode.GetAttribute("UnitsRain"), cInfo);
			FlowUnit = (UnitType) Convert.ToInt16(objXMLUnitPreferencesNode.GetAttribute("UnitsFlow"), cInfo);
			FlowVolumeUnit =
				(UnitType) Convert.ToInt16(objXMLUnitPreferencesNode.GetAttribute("UnitsFlowVolume"), cInfo);
			LevelUnit = (UnitType) Convert.ToInt16(objXMLUnitPreferencesNode.GetAttribute("UnitsLevel"), cInfo);
			VelocityUnit =
				(UnitType) Convert.ToInt16(objXMLUnitPreferencesNode.GetAttribute("UnitsVelocity"), cInfo);
			TemperatureUnit =
				(UnitType) Convert.ToInt16(objXMLUnitPreferencesNode.GetAttribute("UnitsTemperature"), cInfo);
			SurfaceVelocityUnit =
				(UnitType) Convert.ToInt16(objXMLUnitPreferencesNode.GetAttribute("UnitsSurfaceVelocity"), cInfo);
			DistanceUnit =
				(UnitType) Convert.ToInt16(objXMLUnitPreferencesNode.GetAttribute("UnitsDistance"), cInfo);
			MinimumDistanceUnit =
				(UnitType) Convert.ToInt16(objXMLUnitPreferencesNode.GetAttribute("UnitsMinimumDistance"), cInfo);
			MaximumDistanceUnit =
				(UnitType) Convert.ToInt16(objXMLUnitPreferencesNode.GetAttribute("UnitsMaximumDistance"), cInfo);
			DistanceCountsUnit =
				(UnitType) Convert.ToInt16(objXMLUnitPreferencesNode.GetAttribute("UnitsDistanceCounts"), cInfo);
			SurchargeLevelUnit =
				(UnitType) Convert.ToInt16(objXMLUnitPreferencesNode.GetAttribute("UnitsSurchargeLevel"), cInfo);
			// The unit attributes are all required; a missing or non-numeric one throws before the
			// log channel and alarm sections are reached.
			PmrUnit = (UnitType) Convert.ToInt16(objXMLUnitPreferencesNode.GetAttribute("UnitsPmr"), cInfo);
			NosUnit = (UnitType) Convert.ToInt16(objXMLUnitPreferencesNode.GetAttribute("UnitsNos"), cInfo);
			ConductivityUnit =
				(UnitType) Convert.ToInt16(objXMLUnitPreferencesNode.GetAttribute("UnitsConductivity"), cInfo);
			SurchargeVelocityUnit =
				(UnitType) Convert.ToInt16(objXMLUnitPreferencesNode.GetAttribute("UnitsSurchargeVelocity"), cInfo);
			GainUnit = (UnitType) Convert.ToInt16(objXMLUnitPreferencesNode.GetAttribute("UnitsGain"), cInfo);
			MeasurementFlagUnit =
				(UnitType) Convert.ToInt16(objXMLUnitPreferencesNode.GetAttribute("UnitsMeasurementFlag"), cInfo);
			RawLevelUnit =
				(UnitType) Convert.ToInt16(objXMLUnitPreferencesNode.GetAttribute("UnitsRawLevel"), cInfo);
			// The attribute name is UnitspH with a lowercase p, and it must match exactly.
			pHUnit = (UnitType) Convert.ToInt16(objXMLUnitPreferencesNode.GetAttribute("UnitspH"), cInfo);
			BestScaleUnit =
				(UnitType) Convert.ToInt16(objXMLUnitPreferencesNode.GetAttribute("UnitsBestScale"), cInfo);
			BinsUnit = (UnitType) Convert.ToInt16(objXMLUnitPreferencesNode.GetAttribute("UnitsBins"), cInfo);
			// The two external analog input units and the on-board one are read with the same
			// integer-code rule as the other units.
			AnalogInputAUnit =
				(UnitType) Convert.ToInt16(objXMLUnitPreferencesNode.GetAttribute("UnitsAnalogInputA"), cInfo);
			AnalogInputBUnit =
				(UnitType) Convert.ToInt16(objXMLUnitPreferencesNode.GetAttribute("UnitsAnalogInputB"), cInfo);
			AnalogInputOnBoardUnit =
				(UnitType) Convert.ToInt16(objXMLUnitPreferencesNode.GetAttribute("UnitsAnalogInputOnBoard"), cInfo);

			// Get Up LogChannels
			XmlElement objXMLLogChannelsNode = objXMLParentNode["LogChannels"];
			// Each child of LogChannels names its slot by ChanNum, 1 to 16. Element order does not
			// matter, and a repeated number lets the later element overwrite the earlier one.
			// Every child must be an element, because the cast throws InvalidCastException on a
			// comment node.
			for(short i = 0; i < objXMLLogChannelsNode.ChildNodes.Count; i++)
			{
				var objXMLLogChannelElement = (XmlElement)objXMLLogChannelsNode.ChildNodes[i];
				short lngChannelNum = Convert.ToInt16(objXMLLogChannelElement.GetAttribute("ChanNum"), cInfo);
				// Example: ChanNum="3" fills LogChannels[2]. The values "0", "17" or "-1" skip the
				// element without error, but "x" throws before this range check is reached.
				if((lngChannelNum > 0) && (lngChannelNum < 17))
				{
					// Log channel slots are written field by field without a per-slot Clear. A
					// slot not named in the XML keeps what the object-level Clear gave it.
					LogChannels[lngChannelNum - 1].LogChannelSource
						= (ChannelSourceType) Convert.ToInt16(
													  objXMLLogChannelElement.GetAttribute("DataSourceID"),
													  cInfo);
					LogChannels[lngChannelNum - 1].LogChannelSensor
						= (SensorType) Convert.ToInt16(objXMLLogChannelElement.GetAttribute("SensorTypeID"), cInfo);
					LogChannels[lngChannelNum - 1].LogChannelParameter
						= (ChannelType) Convert.ToInt16(
													   objXMLLogChannelElement.GetAttribute("DataParamID"),
			                                           cInfo);
					// Both logging intervals are integer codes cast to LoggingIntervalType without
					// checking that the code is defined.
					LogChannels[lngChannelNum - 1].LogChannelPrimaryInterval
						=
						(LoggingIntervalType)
						Convert.ToInt16(objXMLLogChannelElement.GetAttribute("PrimaryInterval"), cInfo);
					LogChannels[lngChannelNum - 1].LogChannelSecondaryInterval
						=
						(LoggingIntervalType)
						Convert.ToInt16(objXMLLogChannelElement.GetAttribute("SecondaryInterval"), cInfo);
				}
			}

			// Get Up Channel Alarms
			XmlElement objXMLChannelAlarmsNode = objXMLParentNode["ChAlarms"];
			// Channel alarms occupy slots 1 to 32 by AlarmNum. Unlike log channels, each matched
			// slot is cleared first, so any alarm field this loop does not assign returns to its
			// Clear value instead of keeping older data.
			for(short i = 0; i < objXMLChannelAlarmsNode.ChildNodes.Count; i++)
			{
				var objXMLChannelAlarmElement = (XmlElement) objXMLChannelAlarmsNode.ChildNodes[i];
				short lngAlarmNum = Convert.ToInt16(objXMLChannelAlarmElement.GetAttribute("AlarmNum"), cInfo);
				if((lngAlarmNum > 0) && (lngAlarmNum <= 32))
				{
					IChannelAlarm objChannelAlarm = ChannelAlarms[lngAlarmNum - 1];
					objChannelAlarm.Clear();
					// MeasSrc and TrigType are converted as bytes. Text below 0 or above 255
					// throws OverflowException, whatever range the target enum itself has.
					objChannelAlarm.AlarmSource
						=
						(LogChannelSourceType)
						Convert.ToByte(objXMLChannelAlarmElement.GetAttribute("MeasSrc"), cInfo);
					objChannelAlarm.AlarmTriggerType
						=
						(ChannelAlarmTriggerType)
						Convert.ToByte(objXMLChannelAlarmElement.GetAttribute("TrigType"), cInfo);
					// TrigVal and DBand are floats read with cInfo. Under a culture whose decimal
					// separator is a comma, "2.5" is not read as two and a half.
					objChannelAlarm.AlarmTriggerValue
						=
						Convert.ToSingle(objXMLChannelAlarmElement.GetAttribute("TrigVal"), cInfo);
					objChannelAlarm.AlarmDeadbandValue
						=
						Convert.ToSingle(objXMLChannelAlarmElement.GetAttribute("DBand"), cInfo);
					// TimePeriod must be a whole number from 0 to 65535; "1.5" throws
					// FormatException.
					objChannelAlarm.AlarmRateOfChangeMinutes
						=
						Convert.ToUInt16(objXMLChannelAlarmElement.GetAttribute("TimePeriod"), cInfo);
					// Actions is read as an unsigned 32-bit value and cast straight to
					// AlarmActionType, so any bit pattern is stored without validation.
					objChannelAlarm.AlarmActionType
						=
						(AlarmActionType)
						Convert.ToUInt32(objXMLChannelAlarmElement.GetAttribute("Actions"), cInfo);
				}
			}

			// Get Up System Alarms
			XmlElement objXMLSystemAlarmsNode = objXMLParentNode["SysAlarms"];
			// System alarms use the same 1-to-32 slot rule and per-slot Clear. Only a source and
			// an action are read, and the source here is a 16-bit code rather than a byte.
			for(short i = 0; i < objXMLSystemAlarmsNode.ChildNodes.Count; i++)
			{
				var objXMLChannelAlarmElement = (XmlElement) objXMLSystemAlarmsNode.ChildNodes[i];
				short lngAlarmNum = Convert.ToInt16(objXMLChannelAlarmElement.GetAttribute("AlarmNum"), cInfo);
				if((lngAlarmNum > 0) && (lngAlarmNum <= 32))
				{
					ISystemAlarm objSystemAlarm = SystemAlarms[lngAlarmNum - 1];
					objSystemAlarm.Clear();
					objSystemAlarm.AlarmSource
						=
						(SystemAlarmSourceType)
						Convert.ToInt16(objXMLChannelAlarmElement.GetAttribute("AlarmSrc"), cInfo);
					objSystemAlarm.AlarmAction
						=
						(AlarmActionType)
						Convert.ToUInt32(objXMLChannelAlarmElement.GetAttribute("Actions"), cInfo);
				}
			}

			// Get Up EmailRecipients
			XmlElement objXMLEmailRecipientsNode = objXMLParentNode["EmailRecipients"];
			// Email recipients use slots 1 to 5 and are handed to AlarmRecipients with the
			// zero-based index, so EmailNum 1 goes to index 0. Data is passed as raw text with no
			// conversion, so culture plays no part.
			for(short i = 0; i < objXMLEmailRecipientsNode.ChildNodes.Count; i++)
			{
				var objXMLEmailRecipientElement = (XmlElement) objXMLEmailRecipientsNode.ChildNodes[i];
				short lngEmailNum = Convert.ToInt16(objXMLEmailRecipientElement.GetAttribute("EmailNum"), cInfo);
				if((lngEmailNum > 0) && (lngEmailNum <= 5))
				{
					AlarmRecipients.SetEmailRecipient(lngEmailNum - 1, objXMLEmailRecipientElement.GetAttribute("Data"));
				}
			}

			// Get Up MobileRecipients
			XmlElement objXMLMobileRecipientsNode = objXMLParentNode["MobileRecipients"];
			// Mobile recipients follow the email pattern with their own MobileNum, also 1 to 5.
			// The two lists are separate, so MobileNum 1 and EmailNum 1 fill different entries.
			for (short i = 0; i < objXMLMobileRecipientsNode.ChildNodes.Count; i++)
			{
				var objXMLMobileRecipientElement = (XmlElement)objXMLMobileRecipientsNode.ChildNodes[i];
				short lngMobileNumElement = Convert.ToInt16(objXMLMobileRecipientElement.GetAttribute("MobileNum"), cInfo);
				if ((lngMobileNumElement > 0) && (lngMobileNumElement <= 5))
				{
					AlarmRecipients.SetMobileRecipient(lngMobileNumElement - 1, objXMLMobileRecipientElement.GetAttribute("Data"));
				}
			}
			
			// Get Up FloDar Settings
			XmlElement objXMLFloDarNode = objXMLParentNode["FloDarSettings"];
			// FloDar settings are keyed by PortNum, 1 to 4. The loop counter is only the child
			// index, while PortNum picks the FloDarSettings slot, for example PortNum="4" fills
			// FloDarSettings[3]. Each matched slot is cleared before it is refilled.
			for(short lngFloDarNum = 0; lngFloDarNum < objXMLFloDarNode.ChildNodes.Count; lngFloDarNum++)
			{
				var objXMLFloDarElement = (XmlElement) objXMLFloDarNode.ChildNodes[lngFloDarNum];
				short lngPortNum = Convert.ToInt16(objXMLFloDarElement.GetAttribute("PortNum"), cInfo);
				if((lngPortNum > 0) && (lngPortNum <= 4))
				{
					IFloDarSettings objFloDarSettings = FloDarSettings[lngPortNum - 1];
					objFloDarSettings.Clear();
					// VelMethod is an integer code cast without checking that it is a defined
					// member.
					objFloDarSettings.VelocityMethod
						=
						(FloDarVelocityMethodType)
						Convert.ToInt16(objXMLFloDarElement.GetAttribute("VelMethod"), cInfo);
					// Every float attribute of a FloDar port, here and in its nested elements,
					// uses cInfo for its decimal separator.
					objFloDarSettings.SiteMultiplier
						= Convert.ToSingle(objXMLFloDarElement.GetAttribute("VelMultiplier"), cInfo);
					objFloDarSettings.UltrasonicSensor
						=
						(FloDarUltrasonicSensorType)
						Convert.ToInt16(objXMLFloDarElement.GetAttribute("USonicSensorType"), cInfo);
					objFloDarSettings.SensorHeight
						= Convert.ToSingle(objXMLFloDarElement.GetAttribute("SensorHeight"), cInfo);
					objFloDarSettings.SedimentHeight
						= Convert.ToSingle(objXMLFloDarElement.GetAttribute("Sediment"), cInfo);
					objFloDarSettings.LevelCalibration
						= Convert.ToSingle(objXMLFloDarElement.GetAttribute("LevCal"), cInfo);
					// The FFT limits are stored as read; nothing here requires the minimum to be
					// below the maximum.
					objFloDarSettings.MinimumFftLimit
						= Convert.ToSingle(objXMLFloDarElement.GetAttribute("MinFFTLimit"), cInfo);
					objFloDarSettings.MaximumFftLimit
						= Convert.ToSingle(objXMLFloDarElement.GetAttribute("MaxFFTLimit"), cInfo);

					// <Surcharge>
					XmlElement objXMLFloDarSurchargeNode = objXMLFloDarElement["Surcharge"];
					// Surcharge is a required child of each port element. Without it the indexer
					// yields null and this read throws NullReferenceException after the port's
					// top-level fields have already been set.
					objFloDarSettings.SvsSource
						=
						(FloDarSvsSourceType)
						Convert.ToInt16(objXMLFloDarSurchargeNode.GetAttribute("SVSDataSourceID"), cInfo);
					// SVSReversed and AutoCalEnabled are integer flags: "0" gives false and any
					// other integer, such as "1" or "-1", gives true. Text such as "true" throws
					// FormatException.
					objFloDarSettings.IsSvsSensorReversed
						= Convert.ToInt16(objXMLFloDarSurchargeNode.GetAttribute("SVSReversed"), cInfo) != 0;
					objFloDarSettings.IsSurchargeLevelAutoCalibrationEnabled
						= Convert.ToInt16(objXMLFloDarSurchargeNode.GetAttribute("AutoCalEnabled"), cInfo) != 0;
					objFloDarSettings.SurchargeLevelCalibration
						= Convert.ToSingle(objXMLFloDarSurchargeNode.GetAttribute("SurchLevCal"), cInfo);
					objFloDarSettings.SurchargeLevelStabilityVariance
						=
						Convert.ToSingle(objXMLFloDarSurchargeNode.GetAttribute("StabilityVariance"), cInfo);
					// TriggerCount must fit a byte, 0 to 255.
					objFloDarSettings.SurchargeLevelTriggerCount
						= Convert.ToByte(objXMLFloDarSurchargeNode.GetAttribute("TriggerCount"), cInfo);
					objFloDarSettings.SurchargeLevelAutoCalMinimum
						=
						Convert.ToSingle(objXMLFloDarSurchargeNode.GetAttribute("AutoCalMin"), cInfo);
					objFloDarSettings.SurchargeLevelAutoCalMaximum
						=
						Convert.ToSingle(objXMLFloDarSurchargeNode.GetAttribute("AutoCalMax"), cInfo);
					objFloDarSettings.SvsTurnOnDistance
						= Convert.ToSingle(objXMLFloDarSurchargeNode.GetAttribute("DistTurnOn"), cInfo);
					objFloDarSettings.SvsSwitchoverDistance
						= Convert.ToSingle(objXMLFloDarSurchargeNode.GetAttribute("DistSwitchOver"), cInfo);
					objFloDarSettings.SurchargeLevelTrigger
						= Convert.ToSingle(objXMLFloDarSurchargeNode.GetAttribute("SurchLevTrigger"), cInfo);
					objFloDarSettings.SvsConductivityTrigger
						= Convert.ToSingle(objXMLFloDarSurchargeNode.GetAttribute("CondTrigger"), cInfo);
					objFloDarSettings.SurchargeVelocityMultiplier
						= Convert.ToSingle(objXMLFloDarSurchargeNode.GetAttribute("SurchVelMultiplier"), cInfo);
					// </Surcharge>

					// <Quality Parameters>
					XmlElement objXMLFloDarQualityParameterNode = objXMLFloDarElement["QualityParams"];
					// QualityParams is another required child element. It holds two minimum and
					// maximum pairs for each of the PMR and NOS quality figures, and each value is
					// stored without cross-checking its partner.
					objFloDarSettings.Pmr1Minimum
						= Convert.ToSingle(objXMLFloDarQualityParameterNode.GetAttribute("PMR1Min"), cInfo);
					objFloDarSettings.Pmr1Maximum
						= Convert.ToSingle(objXMLFloDarQualityParameterNode.GetAttribute("PMR1Max"), cInfo);
					objFloDarSettings.Nos1Minimum
						= Convert.ToSingle(
							objXMLFloDarQualityParameterNode.GetAttribute("NOS1Min"),
							cInfo);
					objFloDarSettings.Nos1Maximum
						= Convert.ToSingle(
							objXMLFloDarQualityParameterNode.GetAttribute("NOS1Max"),
							cInfo);
					objFloDarSettings.Pmr2Minimum
						= Convert.ToSingle(objXMLFloDarQualityParameterNode.GetAttribute("PMR2Min"), cInfo);
					objFloDarSettings.Pmr2Maximum
						= Convert.ToSingle(objXMLFloDarQualityParameterNode.GetAttribute("PMR2Max"), cInfo);
					objFloDarSettings.Nos2Minimum
						= Convert.ToSingle(
							objXMLFloDarQualityParameterNode.GetAttribute("NOS2Min"),
				            cInfo);
					objFloDarSettings.Nos2Maximum
						= Convert.ToSingle(
							objXMLFloDarQualityParameterNode.GetAttribute("NOS2Max"),
				            cInfo);
					// NOH is limited to 0 to 65535 and NOL to 0 to 255 by the conversions.
					objFloDarSettings.Noh
						= Convert.ToUInt16(objXMLFloDarQualityParameterNode.GetAttribute("NOH"), cInfo);
					objFloDarSettings.Nol = Convert.ToByte(objXMLFloDarQualityParameterNode.GetAttribute("NOL"), cInfo);
					// The median filter sizes use Enum.Parse, so these attributes may hold a
					// member name or a number. The integer-code fields above accept numbers only.
					objFloDarSettings.VelocityMedianFilter
						=
						(MedianFilterSizeType)
						Enum.Parse(
							typeof(MedianFilterSizeType),
							objXMLFloDarQualityParameterNode.GetAttribute("MedianVSize"));
					objFloDarSettings.LevelMedianFilter
						=
						(MedianFilterSizeType)
						Enum.Parse(
							typeof(MedianFilterSizeType),
							objXMLFloDarQualityParameterNode.GetAttribute("MedianLSize"));
					// The velocity cutouts, low level cutout and substitute velocity are plain
					// culture-dependent floats with no range check here.
					objFloDarSettings.MinimumVelocityCutout = Convert.ToSingle(objXMLFloDarQualityParameterNode.GetAttribute("MinVelCutout"), cInfo);
					objFloDarSettings.MaximumVelocityCutout = Convert.ToSingle(objXMLFloDarQualityParameterNode.GetAttribute("MaxVelCutout"), cInfo);
					objFloDarSettings.LowLevelCutout = Convert.ToSingle(objXMLFloDarQualityParameterNode.GetAttribute("LowLevCutout"), cInfo);
					objFloDarSettings.SubstituteVelocity = Convert.ToSingle(objXMLFloDarQualityParameterNode.GetAttribute("SubstituteVelocity"), cInfo);
					// </Quality Parameters>

				}
			}

			// Get Up FloTote Settings
			XmlElement objXMLFloToteNode = objXMLParentNode["FloTote3Settings"];
			// FloTote settings come from the FloTote3Settings element, with the same PortNum rule
			// of 1 to 4 and a per-slot Clear.
			for(short lngFloToteNum = 0; lngFloToteNum < objXMLFloToteNode.ChildNodes.Count; lngFloToteNum++)
			{
				var objXMLFloToteElement = (XmlElement) objXMLFloToteNode.ChildNodes[lngFloToteNum];
				short lngPortNum = Convert.ToInt16(objXMLFloToteElement.GetAttribute("PortNum"), cInfo);
				if((lngPortNum > 0) && (lngPortNum <= 4))
				{
					IFloTote3Settings objFloTote3Settings = FloTote3Settings[lngPortNum - 1];
					objFloTote3Settings.Clear();
					// SampleCount must fit a byte, so "300" throws OverflowException.
					objFloTote3Settings.NumberOfSamples
						= Convert.ToByte(objXMLFloToteElement.GetAttribute("SampleCount"), cInfo);
					objFloTote3Settings.SiteCoefficient
						= Convert.ToSingle(objXMLFloToteElement.GetAttribute("SiteCoeff"), cInfo);
					objFloTote3Settings.SensorOffset
						= Convert.ToSingle(objXMLFloToteElement.GetAttribute("LevOffset"), cInfo);
					objFloTote3Settings.LevelCalibration
						= Convert.ToSingle(objXMLFloToteElement.GetAttribute("LevCalibration"), cInfo);
					objFloTote3Settings.SedimentHeight
						= Convert.ToSingle(objXMLFloToteElement.GetAttribute("Sediment"), cInfo);

					// <Quality Parameters>
					XmlElement objXMLFloToteQualityParameterNode = objXMLFloToteElement["QualityParams"];
					// As with FloDar, QualityParams must be present under each FloTote port
					// element, or this read throws after the port's top-level fields are set.
					objFloTote3Settings.LowLevelCutout
						= Convert.ToSingle(objXMLFloToteQualityParameterNode.GetAttribute("LowLevCutout"), cInfo);
					objFloTote3Settings.BadVelocityMinimum
						= Convert.ToSingle(objXMLFloToteQualityParameterNode.GetAttribute("BadVelMin"), cInfo);
					objFloTote3Settings.BadVelocityMaximum
						= Convert.ToSingle(objXMLFloToteQualityParameterNode.GetAttribute("BadVelMax"), cInfo);
					objFloTote3Settings.SubstituteVelocity
						= Convert.ToSingle(objXMLFloToteQualityParameterNode.GetAttribute("SubstituteVelocity"), cInfo);
					// Both median filter sizes accept a member name or a number through
					// Enum.Parse.
					objFloTote3Settings.VelocityMedianFilter
						=
						(MedianFilterSizeType)
						Enum.Parse(
							typeof(MedianFilterSizeType),
							objXMLFloToteQualityParameterNode.GetAttribute("MedianVSize"));
					objFloTote3Settings.LevelMedianFilter
						=
						(MedianFilterSizeType)
						Enum.Parse(
							typeof(MedianFilterSizeType),
							objXMLFloToteQualityParameterNode.GetAttribute("MedianLSize"));
					// </Quality Parameters>
				}
			}

			// Get Up AV9000 Settings
			XmlElement objXMLAv9000Node = objXMLParentNode["AnchoSettings"];
			// AV9000 settings are read from the AnchoSettings element, again keyed by PortNum 1 to
			// 4 with a per-slot Clear. Every field is an attribute directly on the port element,
			// with no nested children.
			for(short lngAv9000Num = 0; lngAv9000Num < objXMLAv9000Node.ChildNodes.Count; lngAv9000Num++)
			{
				var objXMLAv9000Element = (XmlElement) objXMLAv9000Node.ChildNodes[lngAv9000Num];
				short lngPortNum = Convert.ToInt16(objXMLAv9000Element.GetAttribute("PortNum"), cInfo);
				if((lngPortNum > 0) && (lngPortNum <= 4))
				{
					IAv9000Settings objAv9000Settings = Av9000Settings[lngPortNum - 1];
					objAv9000Settings.Clear();
					objAv9000Settings.LowLevelCutout
						= Convert.ToSingle(
							objXMLAv9000Element.GetAttribute("LowLevCutout"),
							cInfo);
					// These flags compare the attribute text to "1" exactly. "1" gives true, while
					// "0", "true", " 1" or a missing attribute give false, and none of them
					// throws. This differs from the FloDar flags, which are converted as integers,
					// and from the IO9000 IsEnabled values, which need "True" or "False".
					objAv9000Settings.IsLowLevelCutoutEnabled = (objXMLAv9000Element.GetAttribute("IsLowLevelCutoutEnabled") == "1");
					objAv9000Settings.IsVelocityMedianFilterEnabled = (objXMLAv9000Element.GetAttribute("IsVelocityMedianFilterEnabled") == "1");
					objAv9000Settings.IsVelocityAverageFilterEnabled = (objXMLAv9000Element.GetAttribute("IsVelocityAverageFilterEnabled") == "1");
					objAv9000Settings.IsLevelMedianFilterEnabled = (objXMLAv9000Element.GetAttribute("IsLevelMedianFilterEnabled") == "1");
					objAv9000Settings.IsLevelAverageFilterEnabled = (objXMLAv9000Element.GetAttribute("IsLevelAverageFilterEnabled") == "1");

					objAv9000Settings.SiteMultiplier
						= Convert.ToSingle(
							objXMLAv9000Element.GetAttribute("SiteMultiplier"),
							cInfo);
					objAv9000Settings.SedimentHeight
						= Convert.ToSingle(objXMLAv9000Element.GetAttribute("Sediment"), cInfo);
					objAv9000Settings.SubstituteVelocity
						= Convert.ToSingle(
							objXMLAv9000Element.GetAttribute("SubstituteVelocity"),
							cInfo);
					objAv9000Settings.SensorOffset
						= Convert.ToSingle(
							objXMLAv9000Element.GetAttribute("SensorOffset"),
							cInfo);
					objAv9000Settings.LevelCalibration
						= Convert.ToSingle(
							objXMLAv9000Element.GetAttribute("LevCalibration"),
							cInfo);
					objAv9000Settings.IsVelocityCheckingEnabled
						= (objXMLAv9000Element.GetAttribute("IsVelocityCheckingEnabled") == "1");
					// The property IsIsoBinRejectEnabled is filled from the attribute
					// IsIsolatedBinRejectEnabled; the two names differ, so renaming one does not
					// rename the other.
					objAv9000Settings.IsIsoBinRejectEnabled
						= (objXMLAv9000Element.GetAttribute("IsIsolatedBinRejectEnabled") == "1");
					objAv9000Settings.IsAutoSmoothingEnabled
						= (objXMLAv9000Element.GetAttribute(
							"IsAutoSmoothingEnabled") ==
						   "1");
					objAv9000Settings.IsWideCarrierNotchEnabled
						= (objXMLAv9000Element.GetAttribute(
							"IsWideCarrierNotchEnabled") ==
						   "1");
					objAv9000Settings.IsLowFrequencyRejectEnabled
						= (objXMLAv9000Element.GetAttribute(
							"IsLowFrequencyRejectEnabled") ==
						   "1");
					objAv9000Settings.IsHighFrequencyRejectEnabled
						= (objXMLAv9000Element.GetAttribute(
							"IsHighFrequencyRejectEnabled") ==
						   "1");
					objAv9000Settings.IsAlternateWindowEnabled
						= (objXMLAv9000Element.GetAttribute("IsAlternateWindowEnabled") == "1");
					objAv9000Settings.IsSingleScaleReportingEnabled
						= (objXMLAv9000Element.GetAttribute(
							"IsSingleScaleReportingEnabled") == "1");
					// ScaleSelect, DiagnosticsMode, QualityParameter, TargetSets and
					// ApplicationPreset all go through case-sensitive Enum.Parse. Each accepts a
					// member name or a number, and throws ArgumentException for an unknown name.
					objAv9000Settings.ScaleSelect
						=
						(Av9000ScaleSelectType)
						Enum.Parse(
							typeof(Av9000ScaleSelectType),
							objXMLAv9000Element.GetAttribute("ScaleSelect"));
					objAv9000Settings.DiagnosticsMode
						=
						(Av9000DiagnosticsModeType)
						Enum.Parse(
							typeof(Av9000DiagnosticsModeType),
							objXMLAv9000Element.GetAttribute(
								"DiagnosticsMode"));
					objAv9000Settings.QualityParameter
						=
						(Av9000QualityParameterType)
						Enum.Parse(
							typeof(Av9000QualityParameterType),
							objXMLAv9000Element.GetAttribute(
								"QualityParameter"));
					objAv9000Settings.DisableDrive =
						(objXMLAv9000Element.GetAttribute("DisableDrive") == "1");
					objAv9000Settings.TargetSets
						=
						(Av9000TargetSetsType)
						Enum.Parse(typeof(Av9000TargetSetsType), objXMLAv9000Element.GetAttribute("TargetSets"));
					objAv9000Settings.IsRepeatAutoRangeEnabled =
						(objXMLAv9000Element.GetAttribute("IsRepeatAutoRangeEnabled") == "1");
					objAv9000Settings.ReversedSensor
						= (objXMLAv9000Element.GetAttribute("ReversedSensor") == "1");
					objAv9000Settings.SetNegativeVelocityToZero
						=
						(objXMLAv9000Element.GetAttribute("SetNegativeVelocityToZero") == "1");
					objAv9000Settings.IsManualGainEnabled
						= (objXMLAv9000Element.GetAttribute(
							"IsManualGainEnabled") ==
						   "1");
					objAv9000Settings.IsDspClockOutEnabled
						= (objXMLAv9000Element.GetAttribute(
							"IsDspClockOutEnabled") ==
						   "1");
					objAv9000Settings.IsDifferentialClockEnabled
						= (objXMLAv9000Element.GetAttribute(
							"IsDifferentialClockEnabled") ==
						   "1");
					objAv9000Settings.ApplicationPreset
						=
						(Av9000ApplicationPresetType)
						Enum.Parse(
							typeof(Av9000ApplicationPresetType),
							objXMLAv9000Element.GetAttribute("ApplicationPreset"));
					// Salinity is a whole number from 0 to 255.
					objAv9000Settings.Salinity
						= Convert.ToByte(
							objXMLAv9000Element.GetAttribute("Salinity"),
							cInfo);

					// The FFT average counts for scales 3, 4 and 5 are unsigned 16-bit whole
					// numbers, while the thresholding margins for the same scales are
					// culture-dependent floats.
					objAv9000Settings.FftAverageCountScale3
						= Convert.ToUInt16(
							objXMLAv9000Element.GetAttribute("FFTAverageCountScale3"),
							cInfo);
					objAv9000Settings.FftAverageCountScale4
						= Convert.ToUInt16(
							objXMLAv9000Element.GetAttribute("FFTAverageCountScale4"),
							cInfo);
					objAv9000Settings.FftAverageCountScale5
						= Convert.ToUInt16(
							objXMLAv9000Element.GetAttribute("FFTAverageCountScale5"),
							cInfo);

					objAv9000Settings.ThresholdingMarginScale3
						= Convert.ToSingle(
							objXMLAv9000Element.GetAttribute(
								"ThresholdingMarginScale3"),
							cInfo);
					objAv9000Settings.ThresholdingMarginScale4
						= Convert.ToSingle(
							objXMLAv9000Element.GetAttribute(
								"ThresholdingMarginScale4"),
							cInfo);
					objAv9000Settings.ThresholdingMarginScale5
						= Convert.ToSingle(
							objXMLAv9000Element.GetAttribute(
								"ThresholdingMarginScale5"),
							cInfo);

					// VelocityHeadroom is a signed byte, so "-20" is accepted while "128" throws
					// OverflowException.
					objAv9000Settings.VelocityHeadroom
						= Convert.ToSByte(
							objXMLAv9000Element.GetAttribute("VelocityHeadroom"),
							cInfo);
					// The AV9000 median filter attributes are named MedianFilterSizeLevel and
					// MedianFilterSizeVelocity, not MedianLSize and MedianVSize as in the FloDar
					// and FloTote sections.
					objAv9000Settings.LevelMedianFilter
						=
						(MedianFilterSizeType)
						Enum.Parse(
							typeof(MedianFilterSizeType),
							objXMLAv9000Element.GetAttribute("MedianFilterSizeLevel"));
					objAv9000Settings.VelocityMedianFilter
						=
						(MedianFilterSizeType)
						Enum.Parse(
							typeof(MedianFilterSizeType),
							objXMLAv9000Element.GetAttribute("MedianFilterSizeVelocity"));
					objAv9000Settings.LevelAverages
						= Convert.ToByte(
							objXMLAv9000Element.GetAttribute("LevelAverages"),
							cInfo);
					objAv9000Settings.RepeatCount
						= Convert.ToByte(
							objXMLAv9000Element.GetAttribute(
								"RepeatCount"),
							cInfo);
					// DelayTime and both Doppler velocity limits are unsigned whole numbers. A
					// decimal such as "0.5" throws FormatException, and a negative value throws
					// OverflowException.
					objAv9000Settings.DelayTime
						= Convert.ToUInt16(objXMLAv9000Element.GetAttribute("DelayTime"), cInfo);
					objAv9000Settings.DopplerMinimumVelocity
						= Convert.ToUInt16(objXMLAv9000Element.GetAttribute("DopplerMinVel"), cInfo);
					objAv9000Settings.DopplerMaximumVelocity
						= Convert.ToUInt16(objXMLAv9000Element.GetAttribute("DopplerMaxVel"), cInfo);
				}
			}

			// Get Up US9000 Settings
			XmlElement objXMLUs9000Node = objXMLParentNode["US9000Settings"];
			// US9000 settings use the same PortNum slots, 1 to 4, with a per-slot Clear.
			for(short i = 0; i < objXMLUs9000Node.ChildNodes.Count; i++)
			{
				var objXMLUs9000Element = (XmlElement) objXMLUs9000Node.ChildNodes[i];
				short lngPortNum = Convert.ToInt16(objXMLUs9000Element.GetAttribute("PortNum"), cInfo);
				if((lngPortNum > 0) && (lngPortNum <= 4))
				{
					IUs9000Settings objUs9000Settings = Us9000Settings[lngPortNum - 1];
					objUs9000Settings.Clear();

					objUs9000Settings.SensorType
						=
						(Us9000SensorType)
						Convert.ToInt16(objXMLUs9000Element.GetAttribute("SensorType"), cInfo);
					objUs9000Settings.SedimentHeight
						= Convert.ToSingle(objXMLUs9000Element.GetAttribute("Sediment"), cInfo);
					objUs9000Settings.LevelOffset
						= Convert.ToSingle(objXMLUs9000Element.GetAttribute("LevelOffset"), cInfo);
					// Unlike the other median filters, this one is an integer code read through
					// Convert.ToInt16. A member name throws FormatException here, although
					// Enum.Parse elsewhere would accept it.
					objUs9000Settings.LevelMedianFilter
						=
						(MedianFilterSizeType)
						Convert.ToInt16(
							objXMLUs9000Element.GetAttribute(
								"MedianFilterLevel"),
							cInfo);
					// The three input rejection values are bytes. The upper and lower attributes
					// carry a Size suffix that their property names lack.
					objUs9000Settings.InputRejectionFilterSize
						= Convert.ToByte(
							objXMLUs9000Element.GetAttribute(
								"InputRejectionFilterSize"),
							cInfo);
					objUs9000Settings.InputRejectionFilterUpper
						= Convert.ToByte(
							objXMLUs9000Element.GetAttribute(
								"InputRejectionFilterUpperSize"),
							cInfo);
					objUs9000Settings.InputRejectionFilterLower
						= Convert.ToByte(
							objXMLUs9000Element.GetAttribute(
								"InputRejectionFilterLowerSize"),
							cInfo);
					objUs9000Settings.NumberOfHolds
						= Convert.ToByte(
							objXMLUs9000Element.GetAttribute("NumberOfHolds"),
							cInfo);
					objUs9000Settings.ZeroLevelDistance
						= Convert.ToSingle(
							objXMLUs9000Element.GetAttribute(
								"ZeroLevelDistance"),
							cInfo);
					objUs9000Settings.SampleRate
						= Convert.ToByte(objXMLUs9000Element.GetAttribute("SampleRate"), cInfo);
					objUs9000Settings.MinimumDistance
						= Convert.ToSingle(objXMLUs9000Element.GetAttribute("MinimumDistance"), cInfo);
					objUs9000Settings.MaximumDistance
						= Convert.ToSingle(objXMLUs9000Element.GetAttribute("MaximumDistance"), cInfo);
					// GainProfile is an integer code cast without checking that it is a defined
					// member; TransmitPower must fit a byte.
					objUs9000Settings.GainProfile
						=
						(Us9000GainProfileType)
						Convert.ToInt16(objXMLUs9000Element.GetAttribute("GainProfile"), cInfo);
					objUs9000Settings.TransmitPower
						= Convert.ToByte(objXMLUs9000Element.GetAttribute("TransmitPower"), cInfo);
				}
			}

			// Get Up BL9000 Settings
			XmlElement objXMLBl9000Node = objXMLParentNode["Bl9000Settings"];
			// BL9000 settings come from the Bl9000Settings element, whose mixed-case name must
			// match exactly, keyed by PortNum 1 to 4 with a per-slot Clear.
			for(short i = 0; i < objXMLBl9000Node.ChildNodes.Count; i++)
			{
				var objXMLBl9000Element = (XmlElement) objXMLBl9000Node.ChildNodes[i];
				short lngPortNum = Convert.ToInt16(objXMLBl9000Element.GetAttribute("PortNum"), cInfo);
				if((lngPortNum > 0) && (lngPortNum <= 4))
				{
					IBl9000Settings objBl9000Settings = Bl9000Settings[lngPortNum - 1];
					objBl9000Settings.Clear();

					objBl9000Settings.BubblerRate
						=
						(BubblerRateType)
						Convert.ToInt16(objXMLBl9000Element.GetAttribute("BubblerRate"), cInfo);
					// IsPurgeEnabled uses the exact "1" comparison, so any other text, or no
					// attribute, means false.
					objBl9000Settings.IsPurgeEnabled
						= (objXMLBl9000Element.GetAttribute("IsPurgeEnabled") == "1");
					objBl9000Settings.PurgeRate
						= Convert.ToByte(objXMLBl9000Element.GetAttribute("PurgeRate"), cInfo);
					objBl9000Settings.SensorOffset
						= Convert.ToSingle(objXMLBl9000Element.GetAttribute("SensorOffset"), cInfo);
					objBl9000Settings.LevelCalibration
						= Convert.ToSingle(objXMLBl9000Element.GetAttribute("LevelCalibration"), cInfo);
					objBl9000Settings.LevelAdjust
						= Convert.ToSingle(objXMLBl9000Element.GetAttribute("LevelAdjust"), cInfo);
					objBl9000Settings.Sediment =
						Convert.ToSingle(objXMLBl9000Element.GetAttribute("Sediment"), cInfo);
				}
			}

			// Get Up pH Sensor Settings
			XmlElement objXMLPHSensorNode = objXMLParentNode["pHSettings"];
			// pH sensor ports 1 to 4 carry only two enum fields, both parsed by name or number
			// through Enum.Parse.
			for(short lngPHSensorNum = 0; lngPHSensorNum < objXMLPHSensorNode.ChildNodes.Count; lngPHSensorNum++)
			{
				var objXMLPHSensorElement = (XmlElement) objXMLPHSensorNode.ChildNodes[lngPHSensorNum];
				short lngPortNum = Convert.ToInt16(objXMLPHSensorElement.GetAttribute("PortNum"), cInfo);
				if((lngPortNum > 0) && (lngPortNum <= 4))
				{
					IpHSensorSettings objPHSensorSettings = pHSensorSettings[lngPortNum - 1];
					objPHSensorSettings.Clear();

					objPHSensorSettings.AcFrequency
						=
						(pHAcFrequencyType)
						Enum.Parse(
							typeof(pHAcFrequencyType),
							objXMLPHSensorElement.GetAttribute("AcFrequency"));
					objPHSensorSettings.PowerMode
						=
						(pHPowerModeType)
						Enum.Parse(
							typeof(pHPowerModeType),
							objXMLPHSensorElement.GetAttribute("PowerMode"));
				}
			}

			// Get Up Flows
			XmlElement objXMLFlowsNode = objXMLParentNode["FlowSettings"];
			// Flow settings are keyed by FlowNum, 1 to 4. Inside a slot the order is Clear, the
			// scalar fields including PrimaryDeviceId, then the arguments and the table. The
			// argument count, the table row count and the switch are all read from the slot after
			// the device id has been assigned.
			for(short lngFlowNum = 0; lngFlowNum < objXMLFlowsNode.ChildNodes.Count; lngFlowNum++)
			{
				var objXMLFlowElement = (XmlElement) objXMLFlowsNode.ChildNodes[lngFlowNum];
				short lngmemFlowNum = Convert.ToInt16(objXMLFlowElement.GetAttribute("FlowNum"), cInfo);
				if((lngmemFlowNum > 0) && (lngmemFlowNum <= 4))
				{
					IFlowSettings objFlowSettings = FlowSettings[lngmemFlowNum - 1];
					objFlowSettings.Clear();
					objFlowSettings.VelocityInputSource
						=
						(VelocityInputSourceType)
						Convert.ToInt16(objXMLFlowElement.GetAttribute("VelocityInputSource"), cInfo);
					// PrimaryDeviceID is an integer code cast to PrimaryDeviceType. The switch
					// below compares against it, so an undefined code simply matches neither case.
					objFlowSettings.PrimaryDeviceId
						=
						(PrimaryDeviceType)
						Convert.ToInt16(
							objXMLFlowElement.GetAttribute("PrimaryDeviceID"),
				            cInfo);
					// TotalizerUnit is an integer unit code for this flow; MaxLevel is a
					// culture-dependent float.
					objFlowSettings.FlowTotalizerUnit
						= (UnitType) Convert.ToInt16(
						objXMLFlowElement.GetAttribute("TotalizerUnit"), cInfo);
					objFlowSettings.MaxLevel
						= Convert.ToSingle(objXMLFlowElement.GetAttribute("MaxLevel"), cInfo);

					//<Arguments>
					XmlElement objXMLArgumentsNode = objXMLFlowElement["Arguments"];
					// Arguments must be a child element of the flow. Each ArgNum is checked
					// against PrimaryDeviceArgumentCount as the slot reports it now, so ArgNum 1
					// writes index 0 and a number above the count is skipped. If the count is 0,
					// every argument is skipped.
					for(short i = 0; i < objXMLArgumentsNode.ChildNodes.Count; i++)
					{
						var objXMLArgElement = (XmlElement) objXMLArgumentsNode.ChildNodes[i];
						short lngArgNum = Convert.ToInt16(objXMLArgElement.GetAttribute("ArgNum"), cInfo);
						if((lngArgNum > 0) && (lngArgNum <= objFlowSettings.PrimaryDeviceArgumentCount))
						{
							var argValue = Convert.ToSingle(objXMLArgElement.GetAttribute("Value"), cInfo);
							// Because ArgNum has already passed the greater-than-zero check,
							// subtracting one gives an index from 0 up to the count minus one.
							objFlowSettings.SetPrimaryDeviceArgumentValue((byte)(lngArgNum - 1), argValue);
						}
					}
					//</Arguments>

					switch(objFlowSettings.PrimaryDeviceId)
					{
						// Only these two device types read a table. For any other device id the
						// LevelAreaTable and HeadFlowTable elements are not examined, even when
						// present.
						case PrimaryDeviceType.AreaVelocityLevelArea:
							//<LevelAreaTable>
							objXMLArgumentsNode = objXMLFlowElement["LevelAreaTable"];
							// Rows are chosen by RecNum from 1 to TableRowCount, not by element
							// order. Example: RecNum="2", Area="0.5", VMult="1.1" writes 0.5 to
							// column 0 and 1.1 to column 1 of row 1.
							for(short i = 0; i < objXMLArgumentsNode.ChildNodes.Count; i++)
							{
								var objXMLArgElement = (XmlElement) objXMLArgumentsNode.ChildNodes[i];
								short lngArgNum = Convert.ToInt16(objXMLArgElement.GetAttribute("RecNum"), cInfo);

								if((lngArgNum > 0) && (lngArgNum <= objFlowSettings.TableRowCount))
								{
									var areaValue = Convert.ToSingle(objXMLArgElement.GetAttribute("Area"), cInfo);
									objFlowSettings.SetTableValue(0, (byte)(lngArgNum - 1), areaValue);
									// Area is stored before VMult is converted, so a bad VMult
									// throws with that row's area already written.
									var vMultValue = Convert.ToSingle(objXMLArgElement.GetAttribute("VMult"), cInfo);
									objFlowSettings.SetTableValue(1, (byte)(lngArgNum - 1), vMultValue);
								}
							}
							//</LevelAreaTable>
							break;

						case PrimaryDeviceType.HeadFlow:
							//<HeadFlowTable>
							objXMLArgumentsNode = objXMLFlowElement["HeadFlowTable"];
							// A head-flow table fills only column 0 with FlowRate, using the same
							// RecNum rule of 1 to TableRowCount.
							for(short i = 0; i < objXMLArgumentsNode.ChildNodes.Count; i++)
							{
								var objXMLArgElement = (XmlElement) objXMLArgumentsNode.ChildNodes[i];
								short lngArgNum = Convert.ToInt16(objXMLArgElement.GetAttribute("RecNum"), cInfo);

								if((lngArgNum > 0) && (lngArgNum <= objFlowSettings.TableRowCount))
								{
									var aValue = Convert.ToSingle(objXMLArgElement.GetAttribute("FlowRate"), cInfo);
									objFlowSettings.SetTableValue(0, (byte)(lngArgNum - 1), aValue);
								}
							}
							//</HeadFlowTable>
							break;
					}
				}
			}

			// Get Up IO9000 Settings
			XmlElement objXMLIo9000Node = objXMLParentNode["IO9000Settings"];

			//<AnalogInputs>
			XmlElement objXMLAI9000AiNode = objXMLIo9000Node["AnalogInputs"];
			// IO9000 analog inputs are keyed by InputNum, 1 or 2, with a per-slot Clear. IsEnabled
			// uses Convert.ToBoolean, which takes "True" or "False" in any case, so "1" throws
			// FormatException here.
			for(short i = 0; i < objXMLAI9000AiNode.ChildNodes.Count; i++)
			{
				var objXMLAIElement = (XmlElement) objXMLAI9000AiNode.ChildNodes[i];
				short lngInputNum = Convert.ToInt16(objXMLAIElement.GetAttribute("InputNum"), cInfo);
				if((lngInputNum > 0) && (lngInputNum <= 2))
				{
					IAnalogInputSettings objIo9000AnalogInputSettings = Io9000AnalogInputSettings[lngInputNum - 1];
					objIo9000AnalogInputSettings.Clear();
					objIo9000AnalogInputSettings.IsEnabled
						= Convert.ToBoolean(objXMLAIElement.GetAttribute("IsEnabled"), cInfo);
					objIo9000AnalogInputSettings.ParameterType
						= (ChannelType) Convert.ToInt16(objXMLAIElement.GetAttribute("ParameterType"), cInfo);
					objIo9000AnalogInputSettings.LoopScale
						=
						(LoopScaleType)
						Convert.ToInt16(
							objXMLAIElement.GetAttribute("LoopScale"),
							cInfo);
					// The calibration ADC counts are unsigned 16-bit whole numbers; the process
					// values they pair with are floats read with cInfo.
					objIo9000AnalogInputSettings.LowEndCalibrationAdcCounts
						=
						Convert.ToUInt16(objXMLAIElement.GetAttribute("LowEndCalibrationAdcCounts"), cInfo);
					objIo9000AnalogInputSettings.HighEndCalibrationAdcCounts
						=
						Convert.ToUInt16(objXMLAIElement.GetAttribute("HighEndCalibrationAdcCounts"), cInfo);
					objIo9000AnalogInputSettings.LowProcessValue
						=
						Convert.ToSingle(
							objXMLAIElement.GetAttribute(
								"LowProcessValue"),
							cInfo);
					objIo9000AnalogInputSettings.HighProcessValue
						=
						Convert.ToSingle(
							objXMLAIElement.GetAttribute(
								"HighProcessValue"),
							cInfo);
				}
			}
			//</AnalogInputs>

			//<AnalogOutputs>
			XmlElement objXMLAI9000AoNode = objXMLIo9000Node["AnalogOutputs"];
			// IO9000 analog outputs are keyed by OutputNum, 1 to 3, each slot cleared before it is
			// refilled.
			for(short i = 0; i < objXMLAI9000AoNode.ChildNodes.Count; i++)
			{
				var objXMLAOElement = (XmlElement) objXMLAI9000AoNode.ChildNodes[i];
				short lngOutputNum = Convert.ToInt16(objXMLAOElement.GetAttribute("OutputNum"), cInfo);
				if((lngOutputNum > 0) && (lngOutputNum <= 3))
				{
					IAnalogOutputSettings objIo9000AnalogOutputSettings
						= Io9000AnalogOutputSettings[lngOutputNum - 1];
					objIo9000AnalogOutputSettings.Clear();
					objIo9000AnalogOutputSettings.IsEnabled
						= Convert.ToBoolean(objXMLAOElement.GetAttribute("IsEnabled"), cInfo);
					objIo9000AnalogOutputSettings.LogChannelSource
						=
						(LogChannelSourceType)
						Convert.ToInt16(
							objXMLAOElement.GetAttribute("InputSource"),
							cInfo);
					objIo9000AnalogOutputSettings.LoopScale
						=
						(LoopScaleType) Convert.ToInt16(objXMLAOElement.GetAttribute("LoopScale"), cInfo);
					objIo9000AnalogOutputSettings.LoopPower
						=
						(LoopPowerType) Convert.ToInt16(objXMLAOElement.GetAttribute("LoopPower"), cInfo);
					// The LowLoopValue and HighLoopValue attributes fill the LowProcessValue and
					// HighProcessValue properties; ErrorLoopValue keeps its name.
					objIo9000AnalogOutputSettings.LowProcessValue
						=
						Convert.ToSingle(objXMLAOElement.GetAttribute("LowLoopValue"), cInfo);
					objIo9000AnalogOutputSettings.HighProcessValue
						=
						Convert.ToSingle(objXMLAOElement.GetAttribute("HighLoopValue"), cInfo);
					objIo9000AnalogOutputSettings.ErrorLoopValue
						=
						Convert.ToSingle(objXMLAOElement.GetAttribute("ErrorLoopValue"), cInfo);
				}
			}
			//</AnalogOutputs>

			//<DigitalOutputs>
			XmlElement objXMLIo9000DigtalOutputsNode = objXMLIo9000Node["DigitalOutputs"];
			// The four IO9000 digital outputs are attributes on the single DigitalOutputs element,
			// each needing "True" or "False".
			IsIo9000DigitalOutput1Enabled =
				Convert.ToBoolean(
					objXMLIo9000DigtalOutputsNode.GetAttribute("IsIo9000DigitalOutput1Enabled"), cInfo);
			IsIo9000DigitalOutput2Enabled =
				Convert.ToBoolean(
					objXMLIo9000DigtalOutputsNode.GetAttribute("IsIo9000DigitalOutput2Enabled"), cInfo);
			IsIo9000DigitalOutput3Enabled =
				Convert.ToBoolean(
					objXMLIo9000DigtalOutputsNode.GetAttribute("IsIo9000DigitalOutput3Enabled"), cInfo);
			IsIo9000DigitalOutput4Enabled =
				Convert.ToBoolean(
					objXMLIo9000DigtalOutputsNode.GetAttribute("IsIo9000DigitalOutput4Enabled"), cInfo);
			//</DigitalOutputs>

			//<DigitalInputs>
			XmlElement objXMLIo900DigitalInputsNode = objXMLIo9000Node["DigitalInputs"];
			// PowerSource is read from the DigitalInputs element itself through Enum.Parse, so a
			// name or a number works. The internal IO section reads the same attribute as an
			// integer code only.
			Io9000DigitalInputPowerSourceType =
				(DigitalInputPowerSourceType)
				Enum.Parse(
					typeof(DigitalInputPowerSourceType),
					objXMLIo900DigitalInputsNode.GetAttribute("PowerSource"));

			// Digital input children are keyed by InputNum, 1 to 4. Slots are not cleared here, so
			// only IsEnabled and Trigger are assigned and any other state stays from the
			// object-level Clear.
			for(short i = 0; i < objXMLIo900DigitalInputsNode.ChildNodes.Count; i++)
			{
				var objXMLDigElement = (XmlElement) objXMLIo900DigitalInputsNode.ChildNodes[i];
				short lngInputNum2 = Convert.ToInt16(objXMLDigElement.GetAttribute("InputNum"), cInfo);
				if((lngInputNum2 > 0) && (lngInputNum2 <= 4))
				{
					IDigitalInputSettings objIo9000DigitallInputSettings
						= Io9000DigitalInputSettings[lngInputNum2 - 1];
					objIo9000DigitallInputSettings.IsEnabled =
						Convert.ToBoolean(
							objXMLDigElement.GetAttribute("IsEnabled"), cInfo);
					// Trigger must fit a byte before it is cast to DigitalInputTriggerType.
					objIo9000DigitallInputSettings.Trigger =
						(DigitalInputTriggerType)
						Convert.ToByte(
							objXMLDigElement.GetAttribute("Trigger"), cInfo);
				}
			}
			//</DigitalInputs>

			//<AcRelays>
			XmlElement objXMLIo900AcRelaysNode = objXMLIo9000Node["AcRelays"];
			// The four IO9000 AC relay flags are attributes on one AcRelays element and need
			// "True" or "False".
			IsIo9000AcRelay1Enabled =
				Convert.ToBoolean(
					objXMLIo900AcRelaysNode.GetAttribute("IsIo9000AcRelay1Enabled"), cInfo);
			IsIo9000AcRelay2Enabled =
				Convert.ToBoolean(
					objXMLIo900AcRelaysNode.GetAttribute("IsIo9000AcRelay2Enabled"), cInfo);
			IsIo9000AcRelay3Enabled =
				Convert.ToBoolean(
					objXMLIo900AcRelaysNode.GetAttribute("IsIo9000AcRelay3Enabled"), cInfo);
			IsIo9000AcRelay4Enabled =
				Convert.ToBoolean(
					objXMLIo900AcRelaysNode.GetAttribute("IsIo9000AcRelay4Enabled"), cInfo);
			//</AcRelays>

			// Get Up Sampler Pacing
			XmlElement objXmlSamplerNode = objXMLParentNode["SamplerPacing"];
			// Sampler pacing is a single element holding the unit code, the flow source code and a
			// culture-dependent interval.
			FlowPaceUnit
				=
				(UnitType)
				Convert.ToInt16(objXmlSamplerNode.GetAttribute("SamplerPacingUnit"), cInfo);
			FlowPaceSource
				=
				(FlowSourceType)
				Convert.ToInt16(
					objXmlSamplerNode.GetAttribute(
						"SamplerPacingFlowSource"),
					cInfo);
			FlowPaceInterval
				= Convert.ToSingle(objXmlSamplerNode.GetAttribute("SamplerPacingInterval"), cInfo);

			// Get Up Internal IO Settings
			XmlElement objXMLInternalIoNode = objXMLParentNode["InternalIOSettings"];
			
			//<AnalogInputs>
			XmlElement objXMLInAnalogInputsNode = objXMLInternalIoNode["AnalogInputs"];
			// The internal analog input is a single object. Its attributes sit directly on the
			// AnalogInputs element rather than on numbered children, and it is cleared before
			// being refilled.
			IAnalogInputSettings objInternalAnalogInputSettings = InternalAnalogInputSettings;
			objInternalAnalogInputSettings.Clear();
			objInternalAnalogInputSettings.IsEnabled
				= Convert.ToBoolean(objXMLInAnalogInputsNode.GetAttribute("IsEnabled"), cInfo);
			objInternalAnalogInputSettings.ParameterType
				= (ChannelType) Convert.ToInt16(objXMLInAnalogInputsNode.GetAttribute("ParameterType"), cInfo);
			objInternalAnalogInputSettings.LoopScale
				=
				(LoopScaleType)
				Convert.ToInt16(
					objXMLInAnalogInputsNode.GetAttribute("LoopScale"),
					cInfo);
			objInternalAnalogInputSettings.LowEndCalibrationAdcCounts
				= Convert.ToUInt16(objXMLInAnalogInputsNode.GetAttribute("LowEndCalibrationAdcCounts"), cInfo);
			objInternalAnalogInputSettings.HighEndCalibrationAdcCounts
				= Convert.ToUInt16(objXMLInAnalogInputsNode.GetAttribute("HighEndCalibrationAdcCounts"), cInfo);
			objInternalAnalogInputSettings.LowProcessValue
				= Convert.ToSingle(
					objXMLInAnalogInputsNode.GetAttribute(
						"LowProcessValue"),
					cInfo);
			objInternalAnalogInputSettings.HighProcessValue
				= Convert.ToSingle(
					objXMLInAnalogInputsNode.GetAttribute(
						"HighProcessValue"),
					cInfo);
			// Type is read with Convert.ToBoolean, so it must be "True" or "False", not a number.
			objInternalAnalogInputSettings.Type
				= Convert.ToBoolean(objXMLInAnalogInputsNode.GetAttribute("Type"), cInfo);
			// The pulse width and pulse flow volume are culture-dependent floats, and the pulse
			// volume unit is an integer unit code.
			objInternalAnalogInputSettings.PulseWidth
				= Convert.ToSingle(objXMLInAnalogInputsNode.GetAttribute("PulseWidth"), cInfo);
			objInternalAnalogInputSettings.PulseFlowVolume
				= Convert.ToSingle(objXMLInAnalogInputsNode.GetAttribute("PulseFlowVolume"), cInfo);
			objInternalAnalogInputSettings.PulseVolumeUnit
				= (UnitType) Convert.ToInt16(objXMLInAnalogInputsNode.GetAttribute("PulseVolumeUnit"), cInfo);
			//</AnalogInputs>
			
			//<AnalogOutputs>
			XmlElement objXMLInAnalogOutputsNode = objXMLInternalIoNode["AnalogOutputs"];
			// Internal analog outputs mirror the IO9000 outputs: OutputNum from 1 to 3, a per-slot
			// Clear, and the same attribute names.
			for(short i = 0; i < objXMLInAnalogOutputsNode.ChildNodes.Count; i++)
			{
				var objXMLInAnalogOutputElement = (XmlElement) objXMLInAnalogOutputsNode.ChildNodes[i];
				short lngOutputNum2 = Convert.ToInt16(objXMLInAnalogOutputElement.GetAttribute("OutputNum"), cInfo);
				if((lngOutputNum2 > 0) && (lngOutputNum2 <= 3))
				{
					// The object is chosen by OutputNum, not by the element's position in the
					// list.
					IAnalogOutputSettings objInternalAnalogOutputSettings
						= InternalAnalogOutputSettings[lngOutputNum2 - 1];
					objInternalAnalogOutputSettings.Clear();
					objInternalAnalogOutputSettings.IsEnabled
						= Convert.ToBoolean(objXMLInAnalogOutputElement.GetAttribute("IsEnabled"), cInfo);
					objInternalAnalogOutputSettings.LogChannelSource
						=
						(LogChannelSourceType)
						Convert.ToInt16(
							objXMLInAnalogOutputElement.GetAttribute(
								"InputSource"),
							cInfo);
					objInternalAnalogOutputSettings.LoopScale
						=
						(LoopScaleType)
						Convert.ToInt16(
							objXMLInAnalogOutputElement.GetAttribute("LoopScale"),
							cInfo);
					objInternalAnalogOutputSettings.LoopPower
						=
						(LoopPowerType)
						Convert.ToInt16(
							objXMLInAnalogOutputElement.GetAttribute(
								"LoopPower"),
							cInfo);
					objInternalAnalogOutputSettings.LowProcessValue
						=
						Convert.ToSingle(
							objXMLInAnalogOutputElement.GetAttribute(
								"LowLoopValue"),
							cInfo);
					objInternalAnalogOutputSettings.HighProcessValue
						=
						Convert.ToSingle(
							objXMLInAnalogOutputElement.GetAttribute(
								"HighLoopValue"),
							cInfo);
					objInternalAnalogOutputSettings.ErrorLoopValue
						=
						Convert.ToSingle(
							objXMLInAnalogOutputElement.GetAttribute(
								"ErrorLoopValue"),
							cInfo);
				}
			}
			//</AnalogOutputs>

			//<DigitalOutputs>
			XmlElement objXMLInDigtalOutputsNode = objXMLInternalIoNode["DigitalOutputs"];
			// The two internal digital outputs are attributes on one element and need "True" or
			// "False".
			IsInternalDigitalOutput1Enabled =
				Convert.ToBoolean(objXMLInDigtalOutputsNode.GetAttribute("IsInternalDigitalOutput1Enabled"), cInfo);
			IsInternalDigitalOutput2Enabled =
				Convert.ToBoolean(objXMLInDigtalOutputsNode.GetAttribute("IsInternalDigitalOutput2Enabled"), cInfo);
			//</DigitalOutputs>

			//<DigitalInputs>
			XmlElement objXMLInDigitalInputsNode = objXMLInternalIoNode["DigitalInputs"];
			// Here PowerSource must be numeric, because Convert.ToInt16 rejects a member name that
			// the IO9000 section would accept.
			InternalDigitalInputPowerSourceType
				=
				(DigitalInputPowerSourceType)
				Convert.ToInt16(
					objXMLInDigitalInputsNode.GetAttribute("PowerSource"),
					cInfo);

			// Internal digital inputs are keyed by InputNum, 1 or 2, and are not cleared per slot.
			for(short i = 0; i < objXMLInDigitalInputsNode.ChildNodes.Count; i++)
			{
				var objXMLDigElement = (XmlElement) objXMLInDigitalInputsNode.ChildNodes[i];
				short lngInputNum2 = Convert.ToInt16(objXMLDigElement.GetAttribute("InputNum"), cInfo);
				if((lngInputNum2 > 0) && (lngInputNum2 <= 2))
				{
					IDigitalInputSettings objInternalDigitallInputSettings
						= InternalDigitalInputSettings[lngInputNum2 - 1];
					objInternalDigitallInputSettings.IsEnabled =
						Convert.ToBoolean(
							objXMLDigElement.GetAttribute("IsEnabled"), cInfo);
					objInternalDigitallInputSettings.Trigger =
						(DigitalInputTriggerType)
						Convert.ToByte(
							objXMLDigElement.GetAttribute("Trigger"), cInfo);
				}
			}
			//</DigitalInputs>
			
			//<AcRelays>
			XmlElement objXMLInAcRelaysNode = objXMLInternalIoNode["AcRelays"];
			// The two internal AC relay flags are read from the AcRelays element with
			// Convert.ToBoolean.
			IsInternalAcRelay1Enabled =
				Convert.ToBoolean(
					objXMLInAcRelaysNode.GetAttribute(
						"IsInternalAcRelay1Enabled"),
					cInfo);
			IsInternalAcRelay2Enabled =
				Convert.ToBoolean(
					objXMLInAcRelaysNode.GetAttribute(
						"IsInternalAcRelay2Enabled"),
					cInfo);
			//</AcRelays>
			
			// Get Up Totalizer Settings
			XmlElement objXMLTotalizerNode = objXMLParentNode["TotalizerSettings"];
			// Totalizer settings are one cleared object filled from a single element. Each of the
			// four ports, the internal analog input and the two IO9000 analog inputs has an enable
			// flag, a display unit code and a scaling factor code.
			ITotalizerSettings objTotalizerSettings = TotalizerSettings;
			objTotalizerSettings.Clear();
			// Every enable flag in this section uses Convert.ToBoolean and needs "True" or
			// "False".
			objTotalizerSettings.IsPort1Enable
				=
				Convert.ToBoolean(objXMLTotalizerNode.GetAttribute("IsPort1Enable"), cInfo);
			objTotalizerSettings.Port1DisplayUnit
				=
				(UnitType)
				Convert.ToInt16(
					objXMLTotalizerNode.GetAttribute(
						"Port1DisplayUnit"),
					cInfo);
			// Scaling factors are integer codes cast to TotalizerScalingFactorType without
			// checking that the code is defined.
			objTotalizerSettings.Port1ScalingFactor
				=
				(TotalizerScalingFactorType)
				Convert.ToInt16(
					objXMLTotalizerNode.GetAttribute(
						"Port1ScalingFactor"),
					cInfo);
			objTotalizerSettings.IsPort2Enable
				=
				Convert.ToBoolean(objXMLTotalizerNode.GetAttribute("IsPort2Enable"), cInfo);
			objTotalizerSettings.Port2DisplayUnit
				=
				(UnitType)
				Convert.ToInt16(
					objXMLTotalizerNode.GetAttribute(
						"Port2DisplayUnit"),
					cInfo);
			objTotalizerSettings.Port2ScalingFactor
				=
				(TotalizerScalingFactorType)
				Convert.ToInt16(
					objXMLTotalizerNode.GetAttribute(
						"Port2ScalingFactor"),
					cInfo);
			objTotalizerSettings.IsPort3Enable
				=
				Convert.ToBoolean(objXMLTotalizerNode.GetAttribute("IsPort3Enable"), cInfo);
			objTotalizerSettings.Port3DisplayUnit
				=
				(UnitType)
				Convert.ToInt16(
					objXMLTotalizerNode.GetAttribute(
						"Port3DisplayUnit"),
					cInfo);
			objTotalizerSettings.Port3ScalingFactor
				=
				(TotalizerScalingFactorType)
				Convert.ToInt16(
					objXMLTotalizerNode.GetAttribute(
						"Port3ScalingFactor"),
					cInfo);
			objTotalizerSettings.IsPort4Enable
				=
				Convert.ToBoolean(objXMLTotalizerNode.GetAttribute("IsPort4Enable"), cInfo);
			objTotalizerSettings.Port4DisplayUnit
				=
				(UnitType)
				Convert.ToInt16(
					objXMLTotalizerNode.GetAttribute(
						"Port4DisplayUnit"),
					cInfo);
			objTotalizerSettings.Port4ScalingFactor
				=
				(TotalizerScalingFactorType)
				Convert.ToInt16(
					objXMLTotalizerNode.GetAttribute(
						"Port4ScalingFactor"),
					cInfo);
			// The internal analog input totalizer uses the same three-attribute pattern as the
			// ports.
			objTotalizerSettings.IsInternalAIEnable
				=
				Convert.ToBoolean(objXMLTotalizerNode.GetAttribute("IsInternalAIEnable"), cInfo);
			objTotalizerSettings.InternalAIDisplayUnit
				=
				(UnitType)
				Convert.ToInt16(
					objXMLTotalizerNode.GetAttribute(
						"InternalAIDisplayUnit"),
					cInfo);
			objTotalizerSettings.InternalAIScalingFactor
				=
				(TotalizerScalingFactorType)
				Convert.ToInt16(
					objXMLTotalizerNode.GetAttribute(
						"InternalAIScalingFactor"),
					cInfo);
			// The IO9000 analog input totalizers follow the same pattern, with names beginning
			// IO9000AI1 and IO9000AI2.
			objTotalizerSettings.IsIO9000AI1Enable
				=
				Convert.ToBoolean(
					objXMLTotalizerNode.GetAttribute(
						"IsIO9000AI1Enable"),
					cInfo);
			objTotalizerSettings.IO9000AI1DisplayUnit
				=
				(UnitType)
				Convert.ToInt16(
					objXMLTotalizerNode.GetAttribute(
						"IO9000AI1DisplayUnit"),
					cInfo);
			objTotalizerSettings.IO9000AI1ScalingFactor
				=
				(TotalizerScalingFactorType)
				Convert.ToInt16(
					objXMLTotalizerNode.GetAttribute(
						"IO9000AI1ScalingFactor"),
					cInfo);
			objTotalizerSettings.IsIO9000AI2Enable
				=
				Convert.ToBoolean(
					objXMLTotalizerNode.GetAttribute(
						"IsIO9000AI2Enable"),
					cInfo);
			objTotalizerSettings.IO9000AI2DisplayUnit
				=
				(UnitType)
				Convert.ToInt16(
					objXMLTotalizerNode.GetAttribute(
						"IO9000AI2DisplayUnit"),
					cInfo);
			objTotalizerSettings.IO9000AI2ScalingFactor
				=
				(TotalizerScalingFactorType)
				Convert.ToInt16(
					objXMLTotalizerNode.GetAttribute(
						"IO9000AI2ScalingFactor"),
					cInfo);
			// The mechanical totalizer adds a volume per pulse as a culture-dependent float and a
			// flow source as an integer code.
			objTotalizerSettings.IsMechanicalTotalizerEnable
				=
				Convert.ToBoolean(
					objXMLTotalizerNode.GetAttribute(
						"IsMechanicalTotalizerEnable"),
					cInfo);
			objTotalizerSettings.MechanicalTotalizerUnit
				=
				(UnitType)
				Convert.ToInt16(
					objXMLTotalizerNode.GetAttribute(
						"MechanicalTotalizerUnit"),
					cInfo);
			objTotalizerSettings.MechanicalTotalizerVolumePerPulse
				=
				Convert.ToSingle(
					objXMLTotalizerNode.GetAttribute(
						"MechanicalTotalizerVolumePerPulse"),
					cInfo);
			objTotalizerSettings.MechanicalTotalizerFlowSource
				=
				(MechanicalTotalizerFlowSourceType)
				Convert.ToInt16(
					objXMLTotalizerNode.GetAttribute(
						"MechanicalTotalizerFlowSource"),
					cInfo);
			// Pulse width and the delay between pulses are signed 16-bit whole numbers, so a
			// negative value converts while a decimal such as "2.5" throws FormatException.
			objTotalizerSettings.MechanicalTotalizerPulseWidth
				=
				Convert.ToInt16(
					objXMLTotalizerNode.GetAttribute(
						"MechanicalTotalizerPulseWidth"),
					cInfo);
			objTotalizerSettings.MechanicalTotalizerDelayBetweenPulses
				=
				Convert.ToInt16(objXMLTotalizerNode.GetAttribute("MechanicalTotalizerDelayBetweenPulses"), cInfo);

			// Get Port Assignment Settings
			XmlElement objXMLPortAssignmentNode = objXMLParentNode["PortAssignments"];
			// Port assignments are the last section read, so a failure anywhere earlier leaves
			// them at their cleared values. Each port is a raw 32-bit integer, and each sensor
			// type is a 32-bit code cast to SensorType without checking that it is defined.
			Port1
				= Convert.ToInt32(objXMLPortAssignmentNode.GetAttribute("Port1"), cInfo);
			Port1SensorType
				= (SensorType) Convert.ToInt32(objXMLPortAssignmentNode.GetAttribute("Port1SensorType"), cInfo);
			Port2
				= Convert.ToInt32(objXMLPortAssignmentNode.GetAttribute("Port2"), cInfo);
			Port2SensorType
				= (SensorType) Convert.ToInt32(objXMLPortAssignmentNode.GetAttribute("Port2SensorType"), cInfo);
			Port3
				= Convert.ToInt32(objXMLPortAssignmentNode.GetAttribute("Port3"), cInfo);
			Port3SensorType
				= (SensorType) Convert.ToInt32(objXMLPortAssignmentNode.GetAttribute("Port3SensorType"), cInfo);
			Port4
				= Convert.ToInt32(objXMLPortAssignmentNode.GetAttribute("Port4"), cInfo);
			Port4SensorType
				= (SensorType) Convert.ToInt32(objXMLPortAssignmentNode.GetAttribute("Port4SensorType"), cInfo);
		}
		#endregion

#endregion
	}
}
