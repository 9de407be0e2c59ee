/*
 * Holds one channel's data points and answers time-based queries over them. AddDataPoint appends
 * without ordering and sets a dirty flag. Every sorted reader (SmallestInterval, GetDataTimeRange,
 * both GetData overloads and FindNearestDataIndex) calls SortData first when that flag is set, so
 * sorting and duplicate removal happen once per batch of additions. Range queries find their start
 * through the binary search in FindNearestDataIndex, which needs m_Data in ascending m_Timestamp
 * order.
 */
namespace Modbus.Garlavia.NBL.DataLog
{
	using System;
	using System.Collections.Generic;
	
	///////////////////////////////////////////////////////////////////////////////
	// TDataChannel                                                              //
	///////////////////////////////////////////////////////////////////////////////
	public class TDataChannel
	{
		///////////////////////////////////////////////////////////////////////////////
		// Private Members                                                           //
		///////////////////////////////////////////////////////////////////////////////
		eLogChannel				m_LogChannel;
		internal List<TDataPoint>	m_Data;
		bool					m_DataSorted;
		/// <summary>
		/// Cached result of the last SortData; reset to Minutes_1 on every addition so a stale
		/// value is never returned.
		/// </summary>
		eLoggingInterval		m_SmallestInterval;
		
		///////////////////////////////////////////////////////////////////////////////
		// Construction / Destruction / Overrides                                    //
		///////////////////////////////////////////////////////////////////////////////
		internal TDataChannel(eLogChannel logChannel)
		{
			m_LogChannel = logChannel;
			m_Data = new List<TDataPoint>();
			m_DataSorted = true;
			m_SmallestInterval = eLoggingInterval.Minutes_1;
		}

		///////////////////////////////////////////////////////////////////////////////
		// Internal Methods                                                          //
		///////////////////////////////////////////////////////////////////////////////
		internal void AddDataPoint(TDataPoint dataPoint)
		{
			m_Data.Add(dataPoint);
			m_DataSorted = false;
			m_SmallestInterval = eLoggingInterval.Minutes_1;
		}
		
		///////////////////////////////////////////////////////////////////////////////
		// Private Methods                                                           //
		///////////////////////////////////////////////////////////////////////////////
		private void SortData()
		{
			// Uses the list's default comparison; the duplicate loop below and every search assume
			// this gives ascending m_Timestamp order.
			m_Data.Sort();
			m_DataSorted = true;
			m_SmallestInterval = eLoggingInterval.Minutes_1;

			int idx = 0;
			int
				smallestDiff = 0;

			while (idx < m_Data.Count - 1)
			{
				// When neighbours share a timestamp the earlier one is removed and idx stays put,
				// so the later entry survives and is compared with the next one.
				if (m_Data[idx].m_Timestamp == m_Data[idx + 1].m_Timestamp)
				{
					m_Data.RemoveAt(idx);
				}
				else
				{

					// 0 doubles as "not set yet", so the first gap is always taken and later ones
					// only if smaller.
					int diff = (int)(m_Data[idx + 1].m_Timestamp - m_Data[idx].m_Timestamp);
					if (diff < smallestDiff || smallestDiff == 0)
					{
						smallestDiff = diff;
					}
					idx++;
				}
			}

			if (m_Data.Count > 1)
			{
				// Integer division to whole minutes: points at 0, 300 and 900 give gaps 300 and
				// 600, so 300 / 60 = 5; a 90-second gap gives 1.
				smallestDiff /= 60;
				// A minute count is used only if it is a defined eLoggingInterval value;
				// otherwise, and with fewer than two points, the interval stays Minutes_1.
				if (Enum.IsDefined(typeof(eLoggingInterval), smallestDiff))
				{
					m_SmallestInterval = (eLoggingInterval)smallestDiff;
				}
			}			
		}
		
		///////////////////////////////////////////////////////////////////////////////
		// Properties                                                                //
		///////////////////////////////////////////////////////////////////////////////
		public eLoggingInterval SmallestInterval
		{
			get
			{
				if (m_DataSorted == false)
					SortData();
	
				return m_SmallestInterval;
			}
		}
		
		public eLogChannel LogChannel
		{ 
			get { return m_LogChannel; } 
		}

		public int DataCount
		{
			// Does not call SortData, so before the next sorted read this count can include
			// duplicate timestamps.
			get { return m_Data.Count; }
		}
		
        ///////////////////////////////////////////////////////////////////////////////
		// Public Methods                                                            //
		///////////////////////////////////////////////////////////////////////////////
		public void GetDataTimeRange(out DateTime startTime, out DateTime endTime)
		{
			if (m_DataSorted == false)
				SortData();
			
			if (m_Data.Count < 1)
			{
				startTime = endTime = TDataPoint.Year2000;
				return;
			}
			
			startTime = m_Data[0].Time;
			endTime = m_Data[m_Data.Count - 1].Time;
		}

		public TDataPoint GetData(int dataIndex)
		{

            if (m_DataSorted == false)
				SortData();

            // An out-of-range index yields null instead of an exception.
            try
            {
                return m_Data[dataIndex];
            }
            catch
            {
                return null;
            }
		}
		
		// Returns an entire range of data points depending if you pass in a positive or negative
		// TimeSpan. Pass negative to go back in time.
		public IList<TDataPoint> GetData(DateTime time, TimeSpan span)
		{
			if (m_DataSorted == false)
				SortData();

			List<TDataPoint> list = new List<TDataPoint>();

            DateTime endTime = time.Add(span);
			Int32 index = 0;
			UInt32 timestamp;

			// End time is not earlier than the start time.
			if (endTime >= time)
			{
				// Forward: start at the first point at or after time and collect in ascending
				// order up to and including endTime.
				index = FindNearestDataIndex(time, true);
				if (index < 0)
					return list;

                timestamp = (uint)(endTime - TDataPoint.Year2000).TotalSeconds;
				while (index < m_Data.Count && m_Data[index].m_Timestamp <= timestamp)
				{
					list.Add(m_Data[index++]);
				}

			}
			// Starting time is greater than endTime.
			else
			{
				// Backward: start at the last point at or before time and collect in descending
				// order down to and including endTime, so the list is newest first.
				index = FindNearestDataIndex(time, false);
				if (index < 0)
					return list;

				timestamp = (uint)(endTime - TDataPoint.Year2000).TotalSeconds;
				while (index >= 0 && m_Data[index].m_Timestamp >= timestamp)
				{
					list.Add(m_Data[index--]);
				}
			}

			return list;
		}

		public int FindNearestDataIndex(DateTime time, bool equalOrGreater)
		{
			if (m_DataSorted == false)
				SortData();

            uint timestamp = (uint)(time - TDataPoint.Year2000).TotalSeconds ;

			int from = 0;
			int to = m_Data.Count - 1;
			int middle = -1;

			// Use binary search for O(LOG(n)) search performance
			while (from <= to)
			{
				middle = (to - from) / 2 + from;
				if (m_Data[middle].m_Timestamp > timestamp)
				{
					to = middle - 1;
				}
				else if (m_Data[middle].m_Timestamp < timestamp)
				{
					from = middle + 1;
				}
				else
				{
					return middle;
				}
			}

			// After a miss, middle is the last probed point, next to the target's position; step
			// once toward the requested side. With timestamps 10, 20, 30 and target 25 the search
			// ends at index 2; equalOrGreater keeps 2, otherwise it steps to 1.
			if (middle >= 0 && middle < m_Data.Count)
			{
				if (equalOrGreater)
				{
					if (m_Data[middle].m_Timestamp < timestamp)
						middle++;
				}
				else if (m_Data[middle].m_Timestamp > timestamp)
					middle--;
			}

			// -1 covers an empty list or a step off either end, e.g. target 35 with equalOrGreater
			// on 10, 20, 30 moves to index 3.
			if (middle >= 0 && middle < m_Data.Count)
				return middle;
			else
				return -1;
		}
	}
}
