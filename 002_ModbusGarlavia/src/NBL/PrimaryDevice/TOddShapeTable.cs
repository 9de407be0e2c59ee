using System;
using System.Collections.Generic;
using System.Text;

namespace Modbus.Garlavia.NBL.PrimaryDevice
{
	/// <summary>
	/// Level to area table for odd shaped channels.
	/// </summary>
	public class TOddShapeTable
	{
		/// <summary>
		/// Total number of fixed records
		/// </summary>
		public static short TableRecordCount = 60;
		private bool m_TableValidated;

		/// <summary>
		/// Level of the last record in inches
		/// </summary>
		private double m_MaxHeightIN;

		/// <summary>
		/// Table of records consistng of m_TableRecordCount fixed size records.
		/// Each record has the following structure.
		///			Total Area in Sq. In.
		///			Multiplier
		/// </summary>
		private List<TTableRecord> m_TableRecords;

		#region TTableRecord

		/// <summary>
		/// Describes a volume or area record in the odd shapre table.
		/// </summary>
		public class TTableRecord
		{
			/// <summary>
			/// Gets the table area value.
			/// </summary>
			public double AreaSQIN
			{
				get
				{
					return m_AreaSQIN;
				}
			}

			private double m_AreaSQIN;

			/// <summary>
			/// Gets the table multiplier value.
			/// </summary>
			public Double Multiplier
			{
				get
				{
					return m_Multiplier;
				}
			}

			private double m_Multiplier;

			/// <summary>
			/// Initializes a new instance of the <see cref="TTableRecord"/> class.
			/// </summary>
			/// <param name="areaSQIN">The area SQIN.</param>
			/// <param name="multiplier">The multiplier.</param>
			public TTableRecord(Double areaSQIN, Double multiplier)
			{
				m_AreaSQIN = areaSQIN;
				m_Multiplier = multiplier;
			}
		}

		/// <summary>
		/// Describes a level/area record.
		/// </summary>
		public struct TLevAreaRecord
		{
			/// <summary>
			/// The level attribute
			/// </summary>
			public Double LevelIN;

			/// <summary>
			/// The area attribute
			/// </summary>
			public Double AreaSQIN;
		}


		#endregion


		#region Methods

		/// <summary>
		/// Initializes a new instance of the <see cref="TOddShapeTable"/> class.
		/// </summary>
		public TOddShapeTable()
		{
			m_TableRecords = new List<TTableRecord>();
			Clear();
		}

		/// <summary>
		/// Empties the Odd Shape Table.
		/// </summary>
		public void Clear()
		{
            m_MaxHeightIN = 0.0;
			m_TableRecords.Clear();
			for ( short i = 0; i < TableRecordCount; i++ )
			{
				// Every slot is refilled so the list always holds exactly TableRecordCount records
				// and index access never goes out of range.
				m_TableRecords.Add( new TTableRecord( 0.0, 1.0 ) );
			}
			m_TableValidated = false;
		}

		/// <summary>
		/// Converts a descriptive string of the table object
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			short badIndex = -1;
			if ( !m_TableValidated )
			{
				// Calling GetBadRecord revalidates, so ToString can set m_TableValidated to true
				// as a side effect.
				GetBadRecord( out badIndex );
			}

			double incr = LevelIncrementValue;

			StringBuilder sb = new StringBuilder( "Odd Shape Table:" );
			if ( !m_TableValidated )
			{
				sb.Append( "\r\n\tBadRecordIndex: " );
				sb.Append( badIndex );
			}

			sb.Append( "\r\n\tMaxHeight: " );
			sb.Append( m_MaxHeightIN );

			sb.Append( "\r\n\tTable Records:" );
			for ( short i = 0; i < TableRecordCount; i++ )
			{
				sb.Append( "\r\n\t\t" );
				sb.AppendFormat( "{0}: Level={1}, Area={2}, Mult={3}", i, incr * i, m_TableRecords[i].AreaSQIN, m_TableRecords[i].Multiplier );
			}
			return sb.ToString();
		}

		private void FindLineSegment( IList<TLevAreaRecord> levAreaTbl, double levelIN, ref TLevAreaRecord point1, ref TLevAreaRecord point2 )
		{
			point1.LevelIN = 0.0;
			point1.AreaSQIN = 0.0;
			point2.LevelIN = 0.0;
			point2.AreaSQIN = 0.0;

			short i = 0;
			for ( ; i < levAreaTbl.Count; i++ )
			{
				if ( levelIN <= levAreaTbl[i].LevelIN )
				{
					break;
				}
			}
			if ( i >= levAreaTbl.Count )
			{
				i = (short)( levAreaTbl.Count - 1 );
			}
			if ( i > 0 )
			{
				point1.LevelIN = levAreaTbl[i - 1].LevelIN;
				point1.AreaSQIN = levAreaTbl[i - 1].AreaSQIN;
			}

			point2.LevelIN = levAreaTbl[i].LevelIN;
			point2.AreaSQIN = levAreaTbl[i].AreaSQIN;
		}

		/// <summary>
		/// Imports the level area data.
		/// </summary>
		/// <param name="levAreaTbl">The lev area TBL.</param>
		/// <exception cref="Exception"></exception>
		public void ImportLevelAreaData( IList<TLevAreaRecord> levAreaTbl )
		{
			if ( levAreaTbl.Count < 2 )
			{
				throw new Exception( "There must be 2 or more level/area records." );
			}
			if ( levAreaTbl[0].LevelIN < 0 || levAreaTbl[0].AreaSQIN < 0 )
			{
				throw new Exception( "Level/area values cannot be negative." );
			}

			for ( short i = 1; i < levAreaTbl.Count; i++ )
			{
				if ( levAreaTbl[i - 1].LevelIN > levAreaTbl[i].LevelIN || levAreaTbl[i - 1].AreaSQIN > levAreaTbl[i].AreaSQIN )
				{
					throw new Exception( "Input data is invalid. Values cannot decrease." );
				}
			}

			// Setting MaxHeightIN clears the table and resets every record, so it must come before
			// the records are filled. A last level of 0.99 or less throws here.
			MaxHeightIN = levAreaTbl[levAreaTbl.Count - 1].LevelIN;

			// With 60 records the grid has 59 steps; for a 59 in maximum height each record is 1
			// in above the previous one.
			double incr = LevelIncrementValue;

			double x, slope, intercept, areaVal;
			TLevAreaRecord point1 = new TLevAreaRecord();
			TLevAreaRecord point2 = new TLevAreaRecord();
			for ( short i = 1; i < TableRecordCount; i++ )
			{
				x = incr * i;
				// FindLineSegment returns the first user point at or above x and its predecessor.
				// When x equals the first point's level the predecessor is the origin (0, 0), so a
				// first point at level 0 gives equal levels and a zero divisor in the slope.
				FindLineSegment( levAreaTbl, x, ref point1, ref point2 );
				slope = ( point2.AreaSQIN - point1.AreaSQIN ) / ( point2.LevelIN - point1.LevelIN );
				intercept = point2.AreaSQIN - slope * point2.LevelIN;
				areaVal = slope * x + intercept;
				// Record 0 is never written here and keeps area 0 and multiplier 1 from Clear,
				// matching SetRecord's rule that the first area is fixed at zero.
				SetRecord( i, (Single)areaVal, 1.0 );
			}

			short recIndex;
			GetBadRecord( out recIndex );
			// GetBadRecord sets m_TableValidated as a side effect, which is what this check relies
			// on.
			if ( !m_TableValidated )
			{
				throw new Exception( "Input data is invalid." );
			}
		}

		/// <summary>
		/// Gets the level increment value.
		/// </summary>
		public double LevelIncrementValue
		{
			get
			{
				return m_MaxHeightIN / ( TableRecordCount - 1 );
			}
		}

		/// <summary>
		/// Gets the record value.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns></returns>
		/// <exception cref="IndexOutOfRangeException"></exception>
		public TTableRecord GetRecord( short index )
		{
			if ( index >= 0 && index < TableRecordCount )
			{
				return m_TableRecords[index];
			}
			throw new IndexOutOfRangeException();
		}

		/// <summary>
		/// Sets the record.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="areaSQIN">The area SQIN.</param>
		/// <param name="multiplier">The multiplier.</param>
		/// <exception cref="IndexOutOfRangeException"></exception>
		public void SetRecord( short index, double areaSQIN, double multiplier )
		{
			if ( index >= 0 && index < TableRecordCount )
			{
				// Only 0 value is accepted as first record
				if ( index == 0 && Math.Abs( areaSQIN ) > 0.0 )
				{
					throw new Exception( "The first area record is fixed at zero" );
				}

				TTableRecord record = new TTableRecord( areaSQIN, multiplier );
				m_TableRecords[index] = record;
				m_TableValidated = false;
			}
			else
			{
				throw new IndexOutOfRangeException();
			}
		}

		/// <summary>
		/// Validates the table, returns the first bad record and its index.
		/// </summary>
		/// <param name="recordIndex">Index of the record.</param>
		/// <returns></returns>
		public TTableRecord GetBadRecord( out short recordIndex )
		{
			m_TableValidated = false;
			recordIndex = -1;

			double areaInc = m_TableRecords[0].AreaSQIN;
			for ( short i = 1; i < TableRecordCount; i++ )
			{
				// Equal neighbouring areas pass; only a decrease fails.
				if ( m_TableRecords[i].AreaSQIN < areaInc )
				{
					recordIndex = i;
					break;
				}
				areaInc = m_TableRecords[i].AreaSQIN;
			}

			// areaInc holds the last area read before any break; if that area is below 0.001 sq in
			// the table is rejected and record 1 is reported as bad.
			if ( areaInc < 0.001 )
			{
				recordIndex = 1;
			}

			if ( recordIndex >= 0 )
			{
				return m_TableRecords[recordIndex];
			}
			m_TableValidated = true;
			return null;
		}

		/// <summary>
		/// Gets the interpolated area and multiplier for a level.
		/// </summary>
		/// <param name="levelIN">The level IN.</param>
		/// <returns></returns>
		public TTableRecord GetInterpolatedData( double levelIN )
		{
			short badIndex;
			if ( !m_TableValidated )
			{
				// Validation is rerun lazily because SetRecord and Clear reset the flag; an
				// invalid table yields null rather than a value.
				GetBadRecord( out badIndex );
				if ( !m_TableValidated )
				{
					return null;
				}
			}

			double incr = LevelIncrementValue;
			// A level at or below zero, or a zero maximum height, gives null instead of a
			// zero-area record.
			if ( levelIN > 0.0 && incr > 0.0 )
			{
				int i = 0;
				// Finds the first grid index whose level is at or above levelIN; a level past the
				// last record walks beyond the table and is clamped below.
				while ( ( i * incr ) < levelIN )
				{
					i++;
				}
				if ( i >= TableRecordCount )
				{
					i = TableRecordCount - 1;
				}
				double areaVal = m_TableRecords[i].AreaSQIN;
				double multiplier = m_TableRecords[i].Multiplier;

				// Interpolate area and multiplier
				if ( i > 0 && levelIN < i * incr )
				{
					// Table levels are rounded to single precision here, matching the (Single)
					// area rounding applied when the table was built, so the fraction is taken
					// against the same grid the areas were computed on.
					double point1 = Convert.ToSingle( ( i - 1 ) * incr );
					double point2 = Convert.ToSingle( i * incr );
					double frac = ( levelIN - point1 ) / ( point2 - point1 );
					point1 = m_TableRecords[i - 1].AreaSQIN;
					point2 = areaVal;
					areaVal = frac * ( point2 - point1 ) + point1;
					point1 = m_TableRecords[i - 1].Multiplier;
					point2 = multiplier;
					// Both branches compute the same value; the multiplier follows frac from
					// record i-1 toward record i either way.
					if ( point1 > point2 )
					{
						multiplier = frac * ( point2 - point1 ) + point1;
					}
					else
					{
						multiplier = frac * ( point2 - point1 ) + point1;
					}
				}

				return new TTableRecord( areaVal, multiplier );
			}
			return null;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the max height in IN.
		/// </summary>
		public double MaxHeightIN
		{
			get
			{
				return m_MaxHeightIN;
			}
			set
			{
				// Heights must exceed 0.99 in; anything smaller is treated as no height at all.
				const double zeroInch = 0.99;

				if ( value > zeroInch )
				{
					Clear();
					m_MaxHeightIN = value;
				}
				else
				{
					throw new Exception( "Invalid MaxHeight specified" );
				}
			}
		}

		/// <summary>
		/// Gets the table records.
		/// </summary>
		public IList<TTableRecord> TableRecords
		{
			get
			{
				// Callers get a read-only view; records change only through SetRecord or an
				// import.
				return m_TableRecords.AsReadOnly();
			}
		}
		#endregion
	}
}
