/*
 * Holds a template's flow settings: flow and totalizer units, a velocity input source, six
 * primary-device argument slots and, for level-area or head-flow devices, a 60-row lookup table
 * with a maximum per column. Setting PrimaryDeviceID builds the device object and the matching
 * table object. MaxLevel, the column maxima and the table accessors all go through that table, so
 * they read 0 or do nothing while no table exists. LoadFromBytes and SaveToBytes pick one of seven
 * fixed-size binary layouts by version number. Each load resets to Clear's defaults, then sets the
 * device before anything that needs the table. Most layouts store table cells as 16-bit words
 * scaled against the column maximum.
 */
using System.Collections.Generic;
using System.Text;

using Garlavia.Melmedor.PrimaryDevice;


namespace Modbus.Garlavia.NBL.RPTemplate
{

	public class TFlowSettings
	{
		#region Construction

		/// <summary>
		/// Creates ArgumentCount + 1 = 6 argument slots once. Nothing in this class adds or removes
		/// slots later, so the indexes 0 to 5 used by Clear and the loaders must exist before Clear
		/// runs.
		/// </summary>
		public TFlowSettings()
		{
			for (int i = 0; i < ArgumentCount + 1; i++)
			{
				_arguments.Add(new TPrimaryDeviceArgument());
			}

			PrimaryDeviceID = PrimaryDeviceType.None;

			_table = null;

			Clear();
		}

		#endregion

		#region Flow Parameters

		public TNBLUnits.eNBLUnitID FlowUnit { get; set; }
		public TNBLDataSource.eDataSourceID VelocityInputSource { get; set; }

		#endregion

		#region Primary Device Arguments

		/// <summary>
		/// Backing list for Arguments. It holds one more slot than ArgumentCount, and only the
		/// serialization loops of versions 1 to 6 reach the extra slot.
		/// </summary>
		private readonly List<TPrimaryDeviceArgument> _arguments = new List<TPrimaryDeviceArgument>();

		public IList<TPrimaryDeviceArgument> Arguments
		{
			get { return _arguments; }
		}

		#endregion

		#region Table Settings

		public TNBLUnits.eNBLUnitID TableInputUnit { get; set; }
		public TNBLUnits.eNBLUnitID TableOutputUnit { get; set; }

		#endregion

		#region Totalizer

		public TNBLUnits.eNBLUnitID TotalizerUnit { get; set; }
		public byte TotalizerScaling { get; set; }

		#endregion

		private ITableBase _table;
		private IPrimaryDevice _primaryDevice;

		public PrimaryDeviceType PrimaryDeviceID
		{
			// None is returned only before any device has been created. After construction the
			// device is never null.
			get { return _primaryDevice != null ? _primaryDevice.Type : PrimaryDeviceType.None; }

			// Assigning the current type returns early, so the existing table and its values
			// survive. Any other value builds a new device and a new table object, and the old
			// MaxLevel and cells are dropped with the old table. The table kind follows the
			// created device's Type, not the value passed in.
			set
			{
				if (_primaryDevice != null && (_primaryDevice.Type == value))
					return;

				_primaryDevice = PrimaryDeviceCreator.CreatePrimaryDevice(value);

				switch (_primaryDevice.Type)
				{
					case PrimaryDeviceType.AreaVelocityLevelArea:
						_table = new TableLevelArea();
						break;

					case PrimaryDeviceType.HeadFlow:
						_table = new TableHeadFlow();
						break;

					default:
						_table = null;
						break;
				}
			}
		}

		#region Table Size

		/// <summary>
		/// Bounds GetArgument and SetArgument to indexes 0 to 4, although the list holds 6 entries;
		/// version 7 also writes exactly this many arguments.
		/// </summary>
		public byte ArgumentCount
		{
			get { return 5; }
		}

		public byte TableRowCount
		{
			get { return 60; }
		}

		/// <summary>
		/// Serves as the column bound for table indexing, ToString and the serialization loops.
		/// With 0 columns, GetTableValue and SetTableValue reject every column index, and the row
		/// loops write no cells.
		/// </summary>
		public byte TableColumnCount
		{
			get
			{
				switch (PrimaryDeviceID)
				{
					case PrimaryDeviceType.AreaVelocityLevelArea:
						return 2;

					case PrimaryDeviceType.HeadFlow:
						return 1;

					default:
						return 0;
				}
			}
		}

		#endregion

		/// <summary>
		/// Reads 0 and ignores writes while no table exists, so PrimaryDeviceID must be set before
		/// MaxLevel; the loaders keep that order.
		/// </summary>
		public float MaxLevel
		{
			get { return _table != null ? (float)_table.MaxHeight : 0; }
			set { if (_table != null) _table.MaxHeight = value; }
		}

		#region Byte Size

		/// <summary>
		/// V1 layout: 1 flow-unit byte + 2 device bytes + 6 arguments × 3 bytes = 21, three floats
		/// reach 33, 60 rows × 2 columns × 2 bytes reach 273, then the totalizer unit and scaling
		/// give 275.
		/// </summary>
		public const ushort ByteSize_V1 = 275; // V1 byte size currently 275 ... see SaveToBytes1();
		/// <summary>
		/// V2 is the V1 layout without the two trailing totalizer bytes: 275 − 2 = 273.
		/// </summary>
		public const ushort ByteSize_V2 = 273; // V2 byte size currently 273 ... see SaveToBytes2();
		/// <summary>
		/// V3 widens each argument to a 4-byte float plus a unit byte: 3 + 6 × 5 = 33, three floats
		/// reach 45, and the 240-byte table reaches 285.
		/// </summary>
		public const ushort ByteSize_V3 = 285; // V3 byte size currently 285 ... see SaveToBytes3();
		/// <summary>
		/// V4 adds one totalizer-unit byte after the table.
		/// </summary>
		public const ushort ByteSize_V4 = 286; // V4 byte size currently 286 ... see SaveToBytes4();
		/// <summary>
		/// V5 drops the leading flow-unit byte from V4, so every field moves one byte earlier: 286
		/// − 1 = 285.
		/// </summary>
		public const ushort ByteSize_V5 = 285; // V5 byte size currently 285 ... see SaveToBytes5();
		/// <summary>
		/// V6 puts the velocity input source byte where V4 had the flow unit, so the size stays
		/// 286.
		/// </summary>
		public const ushort ByteSize_V6 = 286; // V6 byte size currently 286 ... see SaveToBytes6();
		/// <summary>
		/// V7 stores 5 floats without unit bytes (3 + 20 = 23), then 60 rows of 4 bytes (263), then
		/// the totalizer unit, for 264.
		/// </summary>
		public const ushort ByteSize_V7 = 264; // V7 byte size currently 264 ... see SaveToBytes7();

		#endregion

		#region Clear

		/// <summary>
		/// Setting PrimaryDeviceID to None here drops any existing table, so a reset also discards
		/// MaxLevel and every cell. Argument 0 defaults to 12 inches, and every other argument
		/// defaults to 0 with an Unknown unit.
		/// </summary>
		public void Clear()
		{
			FlowUnit = TNBLUnits.eNBLUnitID.GallonsPerMinute;
			VelocityInputSource = TNBLDataSource.eDataSourceID.Invalid;

			PrimaryDeviceID = PrimaryDeviceType.None;

			foreach (var arg in Arguments)
			{
				arg.Argument = 0;
				arg.MeasurementUnit = TNBLUnits.eNBLUnitID.Unknown;
			}

			Arguments[0].Argument = 12;
			Arguments[0].MeasurementUnit = TNBLUnits.eNBLUnitID.Inches;

			TableInputUnit = TNBLUnits.eNBLUnitID.Inches;
			TableOutputUnit = TNBLUnits.eNBLUnitID.SquareInches;

			TotalizerUnit = TNBLUnits.eNBLUnitID.Gallons;
			TotalizerScaling = 3;
		}

		#endregion

		#region Other Access Methods

		/// <summary>
		/// Unlike the table accessors, this never throws. It returns 0 for a device without a
		/// table, a table of the wrong interface, or a column the device lacks, such as column 1 on
		/// head-flow.
		/// </summary>
		public float GetMaxColumnValue(byte colIndex)
		{
			switch (PrimaryDeviceID)
			{
				case PrimaryDeviceType.AreaVelocityLevelArea:
					var levelArea = _table as ITableLevelArea;
					if (levelArea != null)
						switch (colIndex)
						{
							case 0:
								return (float)levelArea.MaxArea;

							case 1:
								return (float)levelArea.MaxVelocityMultiplier;
						}

					break;
				case PrimaryDeviceType.HeadFlow:
					var headFlow = _table as ITableHeadFlow;
					if (headFlow != null && colIndex == 0)
						return (float)headFlow.MaxFlow;

					break;
			}

			return 0;
		}

		/// <summary>
		/// Both indexes are checked against the current device's size before dispatch. For example,
		/// column 1 on a head-flow device throws even though GetMaxColumnValue would return 0 for
		/// it.
		/// </summary>
		public float GetTableValue(int colIndex, int rowIndex)
		{
			if (colIndex < 0 || colIndex >= TableColumnCount)
			{
				throw new System.IndexOutOfRangeException("Table column index out of range");
			}

			if (rowIndex < 0 || rowIndex >= TableRowCount)
			{
				throw new System.IndexOutOfRangeException("Table row index out of range");
			}

			switch (PrimaryDeviceID)
			{
				case PrimaryDeviceType.AreaVelocityLevelArea:

					var levelArea = _table as ITableLevelArea;

					if (levelArea != null)
						switch (colIndex)
						{
							case 0:
								return (float)levelArea.GetArea(rowIndex);

							case 1:
								return (float)levelArea.GetVelocityMultiplier(rowIndex);
						}

					break;

				case PrimaryDeviceType.HeadFlow:

					var headFlow = _table as ITableHeadFlow;

					if (headFlow != null && colIndex == 0)
						return (float) headFlow.GetFlow(rowIndex);

					break;
			}

			return 0;
		}

		/// <summary>
		/// Uses the same bounds checks as GetTableValue. If the table does not implement the
		/// expected interface, the value is dropped without an error.
		/// </summary>
		public void SetTableValue(int colIndex, int rowIndex, float value)
		{
			if (colIndex < 0 || colIndex >= TableColumnCount)
			{
				throw new System.IndexOutOfRangeException("Table column index out of range");
			}

			if (rowIndex < 0 || rowIndex >= TableRowCount)
			{
				throw new System.IndexOutOfRangeException("Table row index out of range");
			}

			switch (PrimaryDeviceID)
			{
				case PrimaryDeviceType.AreaVelocityLevelArea:

					var levelArea = _table as ITableLevelArea;

					if (levelArea != null)
						switch (colIndex)
						{
							case 0:
								levelArea.SetArea(rowIndex, value);
								break;

							case 1:
								levelArea.SetVelocityMultiplier(rowIndex, value);
								break;
						}

					break;

				case PrimaryDeviceType.HeadFlow:

					var headFlow = _table as ITableHeadFlow;

					if (headFlow != null && colIndex == 0)
						headFlow.SetFlow(rowIndex, value);

					break;
			}
		}

		/// <summary>
		/// Returns the stored instance, not a copy, so writes made through it skip the range checks
		/// in SetArgument.
		/// </summary>
		public TPrimaryDeviceArgument GetArgument(int index)
		{
			if (index < 0 || index >= ArgumentCount)
				throw new System.IndexOutOfRangeException();

			return Arguments[index];
		}

		/// <summary>
		/// A head-flow device accepts any non-negative value; other devices accept 0 to 65535. Only
		/// the two fields are copied, so the caller's object is not kept and later changes to it
		/// have no effect here.
		/// </summary>
		public void SetArgument(int index, TPrimaryDeviceArgument value)
		{
			if (index < 0 || index >= ArgumentCount)
				throw new System.IndexOutOfRangeException();

			if (PrimaryDeviceID == PrimaryDeviceType.HeadFlow)
			{
				if (value.Argument < 0)
					throw new System.ArgumentException();
			}
			else
			{
				if (value.Argument < 0 || value.Argument > 65535)
					throw new System.ArgumentException();
			}

			Arguments[index].Argument = value.Argument;
			Arguments[index].MeasurementUnit = value.MeasurementUnit;
		}
		#endregion

		#region To String

		/// <summary>
		/// Lines are separated by CRLF. All 60 row headers are printed even when the device has no
		/// columns; in that case each row line is empty after its index.
		/// </summary>
		public override string ToString()
		{
			var sb = new StringBuilder();

			sb.AppendFormat("VelocityInputSource: {0}", VelocityInputSource);

			sb.AppendFormat("\r\nFlowUnit: {0}\r\nTotalizerUnit: {1}\r\nTotalizerScaling: {2}",
				FlowUnit, TotalizerUnit, TotalizerScaling);

			sb.AppendFormat("\r\nPrimaryDeviceID: {0}", PrimaryDeviceID);

			sb.Append("\r\nArguments:");
			for (int i = 0; i < ArgumentCount; i++)
			{
				sb.AppendFormat("\r\n\t{0}: {1} ({2})", i, Arguments[i].Argument, Arguments[i].MeasurementUnit);
			}

			sb.AppendFormat("\r\nMaxLevel: {0}", MaxLevel);

			sb.Append("\r\nMaxColumnValues:");
			for (int i = 0; i < TableColumnCount; i++)
			{
				sb.AppendFormat("\r\n\tColumn {0}: {1}", i, GetMaxColumnValue((byte)i));
			}

			sb.AppendFormat("\r\nTableInputUnit: {0}\r\nTableOutputUnit: {1}", TableInputUnit, TableOutputUnit);

			sb.Append("\r\nTable:");
			for (int i = 0; i < TableRowCount; i++)
			{
				sb.AppendFormat("\r\n\t{0}: ", i);
				for (int j = 0; j < TableColumnCount; j++)
				{
					if (j > 0)
						sb.Append(", ");

					sb.AppendFormat("{0}", GetTableValue(j, i));
				}
			}

			return sb.ToString();
		}

		#endregion

		#region Serialization

		#region Data Conversion

		/// <summary>
		/// Maps a stored word onto 0..maxRange linearly. For example, with a maximum of 100 the
		/// word 32768 gives 100 × 32768 / 65535 ≈ 50.0008, and 65535 gives exactly 100.
		/// </summary>
		private static float ScaledWordToValue(ushort scaledWord, float maxRange)
		{
			return maxRange * scaledWord / 65535;
		}

		/// <summary>
		/// Inverse of ScaledWordToValue. The cast truncates, so 50 against a maximum of 100 gives
		/// 32767.5, stored as 32767. The round trip is therefore accurate to about maxRange /
		/// 65535.
		/// </summary>
		private static ushort ValueToScaledWord(float value, float maxRange)
		{
			return (ushort)(value * 65535 / maxRange);
		}
		#endregion

		#region Load/Save

		/// <summary>
		/// An unknown version returns false before any reset, so the current settings stay
		/// untouched. Every known version clears first.
		/// </summary>
		internal bool LoadFromBytes(byte[] data, ushort dataPos, byte version)
		{
			switch (version)
			{
				case 1:
					return LoadFromBytes1(data, dataPos);

				case 2:
					return LoadFromBytes2(data, dataPos);

				case 3:
					return LoadFromBytes3(data, dataPos);

				case 4:
					return LoadFromBytes4(data, dataPos);

				case 5:
					return LoadFromBytes5(data, dataPos);

				case 6:
					return LoadFromBytes6(data, dataPos);

				case 7:
					return LoadFromBytes7(data, dataPos);

				default:
					return false;
			}
		}

		/// <summary>
		/// The caller supplies a buffer at least as long as the chosen version's ByteSize beyond
		/// dataPos; a shorter buffer returns false without writing anything.
		/// </summary>
		internal bool SaveToBytes(byte[] data, ushort dataPos, byte version)
		{
			switch (version)
			{
				case 1:
					return SaveToBytes1(data, dataPos);

				case 2:
					return SaveToBytes2(data, dataPos);

				case 3:
					return SaveToBytes3(data, dataPos);

				case 4:
					return SaveToBytes4(data, dataPos);

				case 5:
					return SaveToBytes5(data, dataPos);

				case 6:
					return SaveToBytes6(data, dataPos);

				case 7:
					return SaveToBytes7(data, dataPos);

				default:
					return false;
			}
		}

		/// <summary>
		/// Clear runs before the length check, so a buffer that is too short still leaves the
		/// defaults in place. If a later read throws, the fields read up to that point are kept and
		/// false is returned.
		/// </summary>
		private bool LoadFromBytes1(byte[] data, ushort dataPos)
		{
			Clear();

			if (data.Length < dataPos + ByteSize_V1)
			{
				return false;
			}

			try
			{
				var maxColumnValues = new float[2];

				FlowUnit = (TNBLUnits.eNBLUnitID)data[dataPos];
				// Must come before MaxLevel and SetTableValue, because only this assignment
				// creates the table they write into.
				PrimaryDeviceID = (PrimaryDeviceType)System.BitConverter.ToUInt16(data, 1 + dataPos);

				ushort offset = (ushort)(3 + dataPos);

				// Each of the six arguments is a 16-bit count of hundredths followed by a unit
				// byte; a stored 1200 reads back as 12.00.
				for (var i = 0; i < ArgumentCount + 1; i++)
				{
					Arguments[i].Argument = System.BitConverter.ToUInt16(data, offset) / 100f;
					offset += 2;
					Arguments[i].MeasurementUnit = (TNBLUnits.eNBLUnitID)data[offset++];
				}

				// Version 1 reads the maxima and table only for a device with a table, level-area
				// or head-flow.
				if (_table != null)
				{
					MaxLevel = System.BitConverter.ToSingle(data, 21 + dataPos);
					maxColumnValues[0] = System.BitConverter.ToSingle(data, 25 + dataPos);
					maxColumnValues[1] = System.BitConverter.ToSingle(data, 29 + dataPos);

					offset = (ushort)(33 + dataPos);

					for (int row = 0; row < TableRowCount; row++)
					{
						for (int col = 0; col < TableColumnCount; col++)
						{
							var scaledDataWord = System.BitConverter.ToUInt16(data, offset);

							// Each column is scaled against its own maximum read just above. Rows
							// are packed with one word per column, so a head-flow table uses only
							// the first 120 of the 240 table bytes.
							SetTableValue(col, row, ScaledWordToValue(scaledDataWord, maxColumnValues[col]));
							offset += 2;
						}
					}
				}

				// The totalizer bytes sit at fixed positions whatever the device, so they are read
				// even when the table part was skipped.
				TotalizerUnit = (TNBLUnits.eNBLUnitID)data[273 + dataPos];
				TotalizerScaling = data[274 + dataPos];

				return true;

			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// The maxima are written even without a table, as zeros. For a device with no columns, the
		/// table loop writes nothing, so bytes 33 to 272 keep whatever the buffer already held.
		/// </summary>
		private bool SaveToBytes1(byte[] data, ushort dataPos)
		{
			if (data.Length < dataPos + ByteSize_V1)
			{
				return false;
			}

			try
			{
				var maxColumnValues = new float[2];

				data[dataPos] = (byte)FlowUnit;

				ushort val = (ushort)PrimaryDeviceID;
				// Writes the device ID low byte first, by hand.
				data[1 + dataPos] = (byte)val;
				data[2 + dataPos] = (byte)(val >> 8);

				ushort offset = (ushort)(3 + dataPos);

				for (var i = 0; i < ArgumentCount + 1; i++)
				{
					// Converts to hundredths with truncation, so 12.345 is stored as 1234 and
					// reads back as 12.34.
					val = (ushort)(Arguments[i].Argument * 100);
					data[offset++] = (byte)val;
					data[offset++] = (byte)(val >> 8);
					data[offset++] = (byte)Arguments[i].MeasurementUnit;
				}

				System.Array.Copy(System.BitConverter.GetBytes(MaxLevel), 0, data, 21 + dataPos, 4);

				maxColumnValues[0] = GetMaxColumnValue(0);
				System.Array.Copy(System.BitConverter.GetBytes(maxColumnValues[0]), 0, data, 25 + dataPos, 4);

				maxColumnValues[1] = GetMaxColumnValue(1);
				System.Array.Copy(System.BitConverter.GetBytes(maxColumnValues[1]), 0, data, 29 + dataPos, 4);

				offset = (ushort)(33 + dataPos);

				for (int row = 0; row < TableRowCount; row++)
				{
					for (int col = 0; col < TableColumnCount; col++)
					{
						val = ValueToScaledWord(GetTableValue(col, row), maxColumnValues[col]);
						data[offset++] = (byte)val;
						data[offset++] = (byte)(val >> 8);
					}
				}

				data[273 + dataPos] = (byte)TotalizerUnit;
				data[274 + dataPos] = TotalizerScaling;

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Same layout as version 1 without the totalizer bytes, so TotalizerUnit and
		/// TotalizerScaling keep Clear's defaults. Unlike version 1, the maxima are read without
		/// checking for a table; MaxLevel's setter then ignores the value when no table exists.
		/// </summary>
		private bool LoadFromBytes2(byte[] data, ushort dataPos)
		{
			Clear();

			if (data.Length < dataPos + ByteSize_V2)
			{
				return false;
			}

			try
			{
				var maxColumnValues = new float[2];

				FlowUnit = (TNBLUnits.eNBLUnitID)data[dataPos];
				PrimaryDeviceID = (PrimaryDeviceType)System.BitConverter.ToUInt16(data, 1 + dataPos);

				ushort offset = (ushort)(3 + dataPos);

				for (var i = 0; i < ArgumentCount + 1; i++)
				{
					Arguments[i].Argument = System.BitConverter.ToUInt16(data, offset) / 100f;
					offset += 2;
					Arguments[i].MeasurementUnit = (TNBLUnits.eNBLUnitID)data[offset++];
				}

				MaxLevel = System.BitConverter.ToSingle(data, 21 + dataPos);
				maxColumnValues[0] = System.BitConverter.ToSingle(data, 25 + dataPos);
				maxColumnValues[1] = System.BitConverter.ToSingle(data, 29 + dataPos);

				offset = (ushort)(33 + dataPos);

				for (int row = 0; row < TableRowCount; row++)
				{
					for (int col = 0; col < TableColumnCount; col++)
					{
						var scaledDataWord = System.BitConverter.ToUInt16(data, offset);

						SetTableValue(col, row, ScaledWordToValue(scaledDataWord, maxColumnValues[col]));
						offset += 2;
					}
				}

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Writes the version 1 layout up to the end of the table and stops there, leaving out the
		/// totalizer.
		/// </summary>
		private bool SaveToBytes2(byte[] data, ushort dataPos)
		{
			if (data.Length < dataPos + ByteSize_V2)
			{
				return false;
			}

			try
			{
				var maxColumnValues = new float[2];

				data[dataPos] = (byte)FlowUnit;

				ushort val = (ushort)PrimaryDeviceID;
				data[1 + dataPos] = (byte)val;
				data[2 + dataPos] = (byte)(val >> 8);

				ushort offset = (ushort)(3 + dataPos);

				for (var i = 0; i < ArgumentCount + 1; i++)
				{
					val = (ushort)(Arguments[i].Argument * 100);
					data[offset++] = (byte)val;
					data[offset++] = (byte)(val >> 8);
					data[offset++] = (byte)Arguments[i].MeasurementUnit;
				}

				System.Array.Copy(System.BitConverter.GetBytes(MaxLevel), 0, data, 21 + dataPos, 4);

				maxColumnValues[0] = GetMaxColumnValue(0);
				System.Array.Copy(System.BitConverter.GetBytes(maxColumnValues[0]), 0, data, 25 + dataPos, 4);

				maxColumnValues[1] = GetMaxColumnValue(1);
				System.Array.Copy(System.BitConverter.GetBytes(maxColumnValues[1]), 0, data, 29 + dataPos, 4);

				offset = (ushort)(33 + dataPos);

				for (int row = 0; row < TableRowCount; row++)
				{
					for (int col = 0; col < TableColumnCount; col++)
					{
						val = ValueToScaledWord(GetTableValue(col, row), maxColumnValues[col]);
						data[offset++] = (byte)val;
						data[offset++] = (byte)(val >> 8);
					}
				}

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Arguments become a 4-byte float plus a unit byte, so the maxima move to offset 33 and
		/// the table to 45. No totalizer field exists, so the totalizer settings stay at Clear's
		/// defaults.
		/// </summary>
		private bool LoadFromBytes3(byte[] data, ushort dataPos)
		{
			Clear();

			if (data.Length < dataPos + ByteSize_V3)
			{
				return false;
			}

			try
			{
				var maxColumnValues = new float[2];

				FlowUnit = (TNBLUnits.eNBLUnitID)data[dataPos];
				PrimaryDeviceID = (PrimaryDeviceType)System.BitConverter.ToUInt16(data, 1 + dataPos);

				ushort offset = (ushort)(3 + dataPos);

				for (var i = 0; i < ArgumentCount + 1; i++)
				{
					Arguments[i].Argument = System.BitConverter.ToSingle(data, offset);
					offset += 4;
					Arguments[i].MeasurementUnit = (TNBLUnits.eNBLUnitID)data[offset++];
				}

				MaxLevel = System.BitConverter.ToSingle(data, 33 + dataPos);
				maxColumnValues[0] = System.BitConverter.ToSingle(data, 37 + dataPos);
				maxColumnValues[1] = System.BitConverter.ToSingle(data, 41 + dataPos);

				offset = (ushort)(45 + dataPos);

				for (int row = 0; row < TableRowCount; row++)
				{
					for (int col = 0; col < TableColumnCount; col++)
					{
						var scaledDataWord = System.BitConverter.ToUInt16(data, offset);

						SetTableValue(col, row, ScaledWordToValue(scaledDataWord, maxColumnValues[col]));
						offset += 2;
					}
				}

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Uses BitConverter for every multi-byte field, so the byte order matches LoadFromBytes3's
		/// BitConverter reads on the same machine.
		/// </summary>
		private bool SaveToBytes3(byte[] data, ushort dataPos)
		{
			if (data.Length < dataPos + ByteSize_V3)
			{
				return false;
			}

			try
			{
				var maxColumnValues = new float[2];

				data[dataPos] = (byte)FlowUnit;

				ushort val = (ushort)PrimaryDeviceID;
				System.Buffer.BlockCopy(System.BitConverter.GetBytes(val), 0, data, 1 + dataPos, 2);

				ushort offset = (ushort)(3 + dataPos);

				for (var i = 0; i < ArgumentCount + 1; i++)
				{
					System.Buffer.BlockCopy(System.BitConverter.GetBytes(Arguments[i].Argument), 0, data, offset, 4);
					offset += 4;
					data[offset++] = (byte)Arguments[i].MeasurementUnit;
				}

				System.Buffer.BlockCopy(System.BitConverter.GetBytes(MaxLevel), 0, data, 33 + dataPos, 4);

				maxColumnValues[0] = GetMaxColumnValue(0);
				System.Buffer.BlockCopy(System.BitConverter.GetBytes(maxColumnValues[0]), 0, data, 37 + dataPos, 4);

				maxColumnValues[1] = GetMaxColumnValue(1);
				System.Buffer.BlockCopy(System.BitConverter.GetBytes(maxColumnValues[1]), 0, data, 41 + dataPos, 4);

				offset = (ushort)(45 + dataPos);

				for (int row = 0; row < TableRowCount; row++)
				{
					for (int col = 0; col < TableColumnCount; col++)
					{
						val = ValueToScaledWord(GetTableValue(col, row), maxColumnValues[col]);
						System.Buffer.BlockCopy(System.BitConverter.GetBytes(val), 0, data, offset, 2);
						offset += 2;
					}
				}

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Version 3 plus the totalizer unit. That byte follows the last table cell, so its
		/// position depends on the column count: relative to dataPos it is 285 for level-area, 165
		/// for head-flow and 45 otherwise. TotalizerScaling is not stored and stays 3.
		/// </summary>
		private bool LoadFromBytes4(byte[] data, ushort dataPos)
		{
			Clear();

			if (data.Length < dataPos + ByteSize_V4)
			{
				return false;
			}

			try
			{
				float[] maxColumnValues = new float[2];

				FlowUnit = (TNBLUnits.eNBLUnitID)data[dataPos];
				PrimaryDeviceID = (PrimaryDeviceType)System.BitConverter.ToUInt16(data, 1 + dataPos);

				ushort offset = (ushort)(3 + dataPos);

				for (int i = 0; i < ArgumentCount + 1; i++)
				{
					Arguments[i].Argument = System.BitConverter.ToSingle(data, offset);
					offset += 4;
					Arguments[i].MeasurementUnit = (TNBLUnits.eNBLUnitID)data[offset++];
				}

				MaxLevel = System.BitConverter.ToSingle(data, 33 + dataPos);
				maxColumnValues[0] = System.BitConverter.ToSingle(data, 37 + dataPos);
				maxColumnValues[1] = System.BitConverter.ToSingle(data, 41 + dataPos);

				offset = (ushort)(45 + dataPos);

				for (int row = 0; row < TableRowCount; row++)
				{
					for (int col = 0; col < TableColumnCount; col++)
					{
						var scaledDataWord = System.BitConverter.ToUInt16(data, offset);

						SetTableValue(col, row, ScaledWordToValue(scaledDataWord, maxColumnValues[col]));
						offset += 2;
					}
				}

				// The offset here is wherever the table loop stopped, not a fixed position.
				TotalizerUnit = (TNBLUnits.eNBLUnitID)data[offset];

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Mirrors LoadFromBytes4: the totalizer unit goes right after the last cell actually
		/// written, so loader and saver agree for each device type.
		/// </summary>
		private bool SaveToBytes4(byte[] data, ushort dataPos)
		{
			if (data.Length < dataPos + ByteSize_V4)
			{
				return false;
			}

			try
			{
				float[] maxColumnValues = new float[2];

				data[dataPos] = (byte)FlowUnit;

				ushort val = (ushort)PrimaryDeviceID;
				System.Buffer.BlockCopy(System.BitConverter.GetBytes(val), 0, data, 1 + dataPos, 2);

				ushort offset = (ushort)(3 + dataPos);

				for (int i = 0; i < ArgumentCount + 1; i++)
				{
					System.Buffer.BlockCopy(System.BitConverter.GetBytes(Arguments[i].Argument), 0, data, offset, 4);
					offset += 4;
					data[offset++] = (byte)Arguments[i].MeasurementUnit;
				}

				System.Buffer.BlockCopy(System.BitConverter.GetBytes(MaxLevel), 0, data, 33 + dataPos, 4);

				maxColumnValues[0] = GetMaxColumnValue(0);
				System.Buffer.BlockCopy(System.BitConverter.GetBytes(maxColumnValues[0]), 0, data, 37 + dataPos, 4);

				maxColumnValues[1] = GetMaxColumnValue(1);
				System.Buffer.BlockCopy(System.BitConverter.GetBytes(maxColumnValues[1]), 0, data, 41 + dataPos, 4);

				offset = (ushort)(45 + dataPos);

				for (int row = 0; row < TableRowCount; row++)
				{
					for (int col = 0; col < TableColumnCount; col++)
					{
						val = ValueToScaledWord(GetTableValue(col, row), maxColumnValues[col]);
						System.Buffer.BlockCopy(System.BitConverter.GetBytes(val), 0, data, offset, 2);
						offset += 2;
					}
				}

				data[offset] = (byte)TotalizerUnit;

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// No flow-unit byte exists in this layout. FlowUnit is forced to gallons per minute, and
		/// the device ID starts at dataPos, which puts every later field one byte before its
		/// version 4 position.
		/// </summary>
		private bool LoadFromBytes5(byte[] data, ushort dataPos)
		{
			Clear();

			if (data.Length < dataPos + ByteSize_V5)
			{
				return false;
			}

			try
			{
				var maxColumnValues = new float[2];

				FlowUnit = TNBLUnits.eNBLUnitID.GallonsPerMinute;
				PrimaryDeviceID = (PrimaryDeviceType)System.BitConverter.ToUInt16(data, dataPos);

				ushort offset = (ushort)(2 + dataPos);

				for (int i = 0; i < ArgumentCount + 1; i++)
				{
					Arguments[i].Argument = System.BitConverter.ToSingle(data, offset);
					offset += 4;
					Arguments[i].MeasurementUnit = (TNBLUnits.eNBLUnitID)data[offset++];
				}

				MaxLevel = System.BitConverter.ToSingle(data, 32 + dataPos);
				maxColumnValues[0] = System.BitConverter.ToSingle(data, 36 + dataPos);
				maxColumnValues[1] = System.BitConverter.ToSingle(data, 40 + dataPos);

				offset = (ushort)(44 + dataPos);

				for (int row = 0; row < TableRowCount; row++)
				{
					for (int col = 0; col < TableColumnCount; col++)
					{
						var scaledDataWord = System.BitConverter.ToUInt16(data, offset);

						SetTableValue(col, row, ScaledWordToValue(scaledDataWord, maxColumnValues[col]));
						offset += 2;
					}
				}

				TotalizerUnit = (TNBLUnits.eNBLUnitID)data[offset];

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// FlowUnit is not written at all; the matching load replaces it with gallons per minute.
		/// </summary>
		private bool SaveToBytes5(byte[] data, ushort dataPos)
		{
			if (data.Length < dataPos + ByteSize_V5)
			{
				return false;
			}

			try
			{
				var maxColumnValues = new float[2];

				ushort val = (ushort)PrimaryDeviceID;
				System.Buffer.BlockCopy(System.BitConverter.GetBytes(val), 0, data, dataPos, 2);

				ushort offset = (ushort)(2 + dataPos);

				for (var i = 0; i < ArgumentCount + 1; i++)
				{
					System.Buffer.BlockCopy(System.BitConverter.GetBytes(Arguments[i].Argument), 0, data, offset, 4);
					offset += 4;
					data[offset++] = (byte)Arguments[i].MeasurementUnit;
				}

				System.Buffer.BlockCopy(System.BitConverter.GetBytes(MaxLevel), 0, data, 32 + dataPos, 4);

				maxColumnValues[0] = GetMaxColumnValue(0);
				System.Buffer.BlockCopy(System.BitConverter.GetBytes(maxColumnValues[0]), 0, data, 36 + dataPos, 4);

				maxColumnValues[1] = GetMaxColumnValue(1);
				System.Buffer.BlockCopy(System.BitConverter.GetBytes(maxColumnValues[1]), 0, data, 40 + dataPos, 4);

				offset = (ushort)(44 + dataPos);

				for (int row = 0; row < TableRowCount; row++)
				{
					for (int col = 0; col < TableColumnCount; col++)
					{
						val = ValueToScaledWord(GetTableValue(col, row), maxColumnValues[col]);
						System.Buffer.BlockCopy(System.BitConverter.GetBytes(val), 0, data, offset, 2);
						offset += 2;
					}
				}

				data[offset] = (byte)TotalizerUnit;

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// The first byte holds the velocity input source; the remaining fields match the version 4
		/// positions. FlowUnit is not stored and is forced to gallons per minute.
		/// </summary>
		private bool LoadFromBytes6(byte[] data, ushort dataPos)
		{
			Clear();

			if (data.Length < dataPos + ByteSize_V6)
			{
				return false;
			}

			try
			{
				var maxColumnValues = new float[2];

				FlowUnit = TNBLUnits.eNBLUnitID.GallonsPerMinute;
				VelocityInputSource = (TNBLDataSource.eDataSourceID)data[dataPos];
				PrimaryDeviceID = (PrimaryDeviceType)System.BitConverter.ToUInt16(data, 1 + dataPos);

				ushort offset = (ushort)(3 + dataPos);

				for (var i = 0; i < ArgumentCount + 1; i++)
				{
					Arguments[i].Argument = System.BitConverter.ToSingle(data, offset);
					offset += 4;
					Arguments[i].MeasurementUnit = (TNBLUnits.eNBLUnitID)data[offset++];
				}

				MaxLevel = System.BitConverter.ToSingle(data, 33 + dataPos);
				maxColumnValues[0] = System.BitConverter.ToSingle(data, 37 + dataPos);
				maxColumnValues[1] = System.BitConverter.ToSingle(data, 41 + dataPos);

				offset = (ushort)(45 + dataPos);

				for (int row = 0; row < TableRowCount; row++)
				{
					for (int col = 0; col < TableColumnCount; col++)
					{
						var scaledDataWord = System.BitConverter.ToUInt16(data, offset);

						SetTableValue(col, row, ScaledWordToValue(scaledDataWord, maxColumnValues[col]));
						offset += 2;
					}
				}

				TotalizerUnit = (TNBLUnits.eNBLUnitID)data[offset];

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Mirrors LoadFromBytes6 field for field. As in versions 4 and 5, the totalizer unit's
		/// position follows the device's column count.
		/// </summary>
		private bool SaveToBytes6(byte[] data, ushort dataPos)
		{
			if (data.Length < dataPos + ByteSize_V6)
			{
				return false;
			}

			try
			{
				var maxColumnValues = new float[2];

				data[dataPos] = (byte)VelocityInputSource;

				ushort val = (ushort)PrimaryDeviceID;
				System.Buffer.BlockCopy(System.BitConverter.GetBytes(val), 0, data, 1 + dataPos, 2);

				ushort offset = (ushort)(3 + dataPos);

				for (var i = 0; i < ArgumentCount + 1; i++)
				{
					System.Buffer.BlockCopy(System.BitConverter.GetBytes(Arguments[i].Argument), 0, data, offset, 4);
					offset += 4;
					data[offset++] = (byte)Arguments[i].MeasurementUnit;
				}

				System.Buffer.BlockCopy(System.BitConverter.GetBytes(MaxLevel), 0, data, 33 + dataPos, 4);

				maxColumnValues[0] = GetMaxColumnValue(0);
				System.Buffer.BlockCopy(System.BitConverter.GetBytes(maxColumnValues[0]), 0, data, 37 + dataPos, 4);

				maxColumnValues[1] = GetMaxColumnValue(1);
				System.Buffer.BlockCopy(System.BitConverter.GetBytes(maxColumnValues[1]), 0, data, 41 + dataPos, 4);

				offset = (ushort)(45 + dataPos);

				for (int row = 0; row < TableRowCount; row++)
				{
					for (int col = 0; col < TableColumnCount; col++)
					{
						val = ValueToScaledWord(GetTableValue(col, row), maxColumnValues[col]);
						System.Buffer.BlockCopy(System.BitConverter.GetBytes(val), 0, data, offset, 2);
						offset += 2;
					}
				}

				data[offset] = (byte)TotalizerUnit;

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Reads five bare floats without unit bytes, so after Clear argument 0 keeps the inches
		/// unit and arguments 1 to 4 keep Unknown. The sixth slot stays 0.
		/// </summary>
		private bool LoadFromBytes7(byte[] data, ushort dataPos)
		{
			Clear();

			if (data.Length < dataPos + ByteSize_V7)
			{
				return false;
			}

			try
			{
				var maxColumnValues = new float[2];

				FlowUnit = TNBLUnits.eNBLUnitID.GallonsPerMinute;
				VelocityInputSource = (TNBLDataSource.eDataSourceID)data[dataPos];
				PrimaryDeviceID = (PrimaryDeviceType)System.BitConverter.ToUInt16(data, 1 + dataPos);

				var offset = (ushort)(3 + dataPos);

				for (var i = 0; i < ArgumentCount; i++)
				{
					Arguments[i].Argument = System.BitConverter.ToSingle(data, offset);
					offset += 4;
				}

				// The first three arguments carry MaxLevel and the two column maxima. This
				// assignment follows PrimaryDeviceID so that a table exists to receive it.
				MaxLevel = Arguments[0].Argument;
				maxColumnValues[0] = Arguments[1].Argument;
				maxColumnValues[1] = Arguments[2].Argument;

				offset = (ushort)(23 + dataPos);

				// Every row takes 4 bytes whatever the device, so the totalizer unit always lands
				// at 23 + 60 × 4 = 263 past dataPos.
				for (int row = 0; row < TableRowCount; row++, offset = (ushort) (offset + 4))
				{
					switch (PrimaryDeviceID)
					{
						case PrimaryDeviceType.AreaVelocityLevelArea:
							SetTableValue(0, row, ScaledWordToValue(System.BitConverter.ToUInt16(data, offset), maxColumnValues[0]));
							SetTableValue(1, row, ScaledWordToValue(System.BitConverter.ToUInt16(data, 2 + offset), maxColumnValues[1]));
							break;

						case PrimaryDeviceType.HeadFlow:
							// Head-flow cells are stored as raw floats, not scaled words, so no
							// maximum limits their precision. Other devices without a table load
							// no cells.
							SetTableValue(0, row, System.BitConverter.ToSingle(data, offset));
							break;
					}
				}

				TotalizerUnit = (TNBLUnits.eNBLUnitID)data[offset];

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Before writing, this copies MaxLevel and the column maxima into the first arguments.
		/// After a save, Arguments therefore hold those values for level-area and head-flow
		/// devices, which is what LoadFromBytes7 expects to read back.
		/// </summary>
		private bool SaveToBytes7(byte[] data, ushort dataPos)
		{
			if (data.Length < dataPos + ByteSize_V7)
			{
				return false;
			}

			try
			{
				data[dataPos] = (byte)VelocityInputSource;

				ushort val = (ushort)PrimaryDeviceID;
				System.Buffer.BlockCopy(System.BitConverter.GetBytes(val), 0, data, 1 + dataPos, 2);

				ushort offset;

				switch (PrimaryDeviceID)
				{
					case PrimaryDeviceType.AreaVelocityLevelArea:
						Arguments[0].Argument = MaxLevel;
						Arguments[1].Argument = GetMaxColumnValue(0);
						Arguments[2].Argument = GetMaxColumnValue(1);
						break;

					case PrimaryDeviceType.HeadFlow:
						Arguments[0].Argument = MaxLevel;
						Arguments[1].Argument = GetMaxColumnValue(0);
						break;
				}

				offset = (ushort)(3 + dataPos);

				for (var i = 0; i < ArgumentCount; i++)
				{
					System.Buffer.BlockCopy(System.BitConverter.GetBytes(Arguments[i].Argument), 0, data, offset, 4);
					offset += 4;
				}

				offset = (ushort)(23 + dataPos);

				for (int row = 0; row < TableRowCount; row++, offset = (ushort) (offset + 4))
				{
					switch (PrimaryDeviceID)
					{
						case PrimaryDeviceType.AreaVelocityLevelArea:
							// Scales against Arguments[1] and Arguments[2], which the switch above
							// has just set to the column maxima; each row's two words fill its
							// 4-byte slot.
							System.Buffer.BlockCopy(System.BitConverter.GetBytes(ValueToScaledWord(GetTableValue(0, row), Arguments[1].Argument)), 0, data, offset, 2);
							System.Buffer.BlockCopy(System.BitConverter.GetBytes(ValueToScaledWord(GetTableValue(1, row), Arguments[2].Argument)), 0, data, 2 + offset, 2);
							break;

						case PrimaryDeviceType.HeadFlow:
							System.Buffer.BlockCopy(System.BitConverter.GetBytes(GetTableValue(0, row)), 0, data, offset, 4);
							break;

						default:
							// Devices without a table still fill each 4-byte row slot with a zero
							// float, so the totalizer position stays fixed.
							System.Buffer.BlockCopy(System.BitConverter.GetBytes(0.0f), 0, data, offset, 4);
							break;
					}
				}

				// After 60 rows the offset is 263 past dataPos, the last byte of the 264-byte
				// layout.
				data[offset] = (byte)TotalizerUnit;

				return true;
			}
			catch
			{
				return false;
			}
		}
		#endregion

		#endregion
		#region Nested Types

		/// <summary>
		/// A mutable reference type with public fields. GetArgument hands out the stored instance
		/// itself, and SetArgument copies field values into the stored instance.
		/// </summary>
		public class TPrimaryDeviceArgument
		{
			public float Argument;
			public TNBLUnits.eNBLUnitID MeasurementUnit;
		}

		#endregion

	}
}
