using System;
using System.Collections.Generic;

using Modbus.Garlavia.FS950.Enumerations;  // LoggingIntervalType

namespace Modbus.Garlavia.FS950.DataLog {
    /// <summary>Identifies all channel data which exists within the
    /// FS950 data log, on a per-channel basis.</summary>
    /// <remarks>Time-ordering of the contained data records is not
    /// guaranteed after calling AddDataRecord; however, the
    /// DataRecords property as well as all Retrieve* methods will
    /// properly order all data records - in ascending order - prior
    /// to use.<br /><br />Duplicate data records are not allowed; they
    /// will be automatically identified and removed by the
    /// DataChannel class when requested.</remarks>
    public class DataChannel
      : IDataChannel {
        public DataChannel(int channelIndex) {
            ChannelIndex = channelIndex;
            // Clear provides the initial empty state: no duplicates, unsorted, Minutes1 interval.
            Clear();
        }

        /// <summary>Retrieves the value for the Channel
        /// that this DataChannel object represents.</summary>
        public int ChannelIndex { get; private set; }

        /// <summary>Indicates whether any records have
        /// been logged to this channel.</summary>
        /// <value><b>True</b> if any records
        /// have been logged to this channel;
        /// otherwise, <b>false</b>.</value>
        public bool IsLogged {
            get { return _dataRecords.Count > 0; }
        }

        /// <summary>Retrieves all DataRecords which have been
        /// logged to this channel, in ascending time order.</summary>
        /// <remarks>The list which is brought back is read-only.</remarks>
        public IList<IDataRecord> DataRecords {
            get {
                if (IsSorted == false) {
                    SortDataRecords();
                }

                // A read-only wrapper over the live list, so later adds and sorts show through it.
                return _dataRecords.AsReadOnly();
            }
        }

        /// <summary>Retrieves the time of the first record logged
        /// to this channel.</summary>
        /// <value>The time of the first record logged to this channel,
        /// or Y2K if no records have been logged yet (see IsLogged
        /// property).</value>
        public DateTime StartTime {
            get {
                if (IsSorted == false) {
                    SortDataRecords();
                }

                if (_dataRecords.Count >= 1) {
                    return _dataRecords[0].RecordTime;
                }

                // Y2K stands in for "no records", so check IsLogged to tell an empty channel from
                // a real Y2K record.
                return Y2KTime.Y2K;
            }
        }

        /// <summary>Retrieves the time of the last (and therefore
        /// most recent) record logged to this channel.</summary>
        /// <value>The time of the last (and therefore
        /// most recent) record logged to this channel,
        /// or Y2K if no records have been logged yet
        /// (see IsLogged property).</value>
        public DateTime EndTime {
            get {
                if (IsSorted == false) {
                    SortDataRecords();
                }

                if (_dataRecords.Count >= 1) {
                    return _dataRecords[_dataRecords.Count - 1].RecordTime;
                }

                return Y2KTime.Y2K;
            }
        }

        /// <summary>The period between internal waking of the instrument,
        /// where readings are taken per the channel saving interval
        /// requirements.</summary>
        /// <remarks>This is the single smallest interval across all
        /// data records.</remarks>
        public LoggingIntervalType SmallestInterval {
            get {
                if (IsSorted == false) {
                    SortDataRecords();
                }

                return _smallestInterval;
            }
        }

        private LoggingIntervalType _smallestInterval;

        /// <summary>Internal collection of DataRecords for this channel.</summary>
        private readonly List<IDataRecord> _dataRecords = new List<IDataRecord>();

        /// <summary>Indicates whether data records have been sorted; set to <b>False</b>
        /// within AddDataRecord, and to <b>True</b> after any function which iterates
        /// over all sorted data samples.</summary>
        private bool IsSorted { get; set; }

        /// <summary>
        /// Retrieves the number of duplicate records which were removed
        /// based on 2 or more data records sharing the same timestamp.
        /// </summary>
        /// <value>The number of duplicate records which were removed
        /// based on 2 or more data records sharing the same timestamp.</value>
        /// <remarks>If this is a non-zero number after all data has been
        /// provided to the DataChannel parent class, it is an indication that the
        /// data log record is fragmented - e.g., the host or the instrument may
        /// have been restarted during the logging flow resulting in duplicate
        /// records.</remarks>
        public int DuplicateRecordCount { get; private set; }

        /// <summary>Clears all logged records from the DataChannel,
        /// effectively clearing the data log for this channel.</summary>
        public void Clear() {
            DuplicateRecordCount = 0;
            IsSorted = false;
            // Minutes1 is the interval reported until at least two distinct records have been
            // sorted.
            _smallestInterval = LoggingIntervalType.Minutes1;
            _dataRecords.Clear();
        }

        /// <summary>Adds a non-null reference to a data record to this channel.</summary>
        /// <param name="dataRecord">IDataRecord indicating the parsed data record,
        /// to be added to the collection of existing records.</param>
        /// <exception cref="ArgumentNullException">If <em>dataRecord</em> is null.</exception>
        public void AddDataRecord(IDataRecord dataRecord) {
            if (dataRecord == null) {
                // Rejecting null here keeps the sort and the timestamp reads from meeting a null
                // record.
                throw new ArgumentNullException("dataRecord");
            }

            _dataRecords.Add(dataRecord);
            // Any add invalidates order, duplicate removal and the interval until the next sorted
            // access.
            IsSorted = false;
        }

        /// <summary>Removes an individual, exact-match data record from the DataChannel,
        /// based on instrument time.</summary>
        /// <param name="recordTime">DateTime indicating the exact time
        /// of the record to be removed.<br />
        /// <br />
        /// Any time value before Y2K is considered invalid, as is any
        /// time value which includes sub-second precision (e.g.,
        /// millisecond values are extraneous and not used by the
        /// instrument).
        /// </param>
        /// <returns>IDataRecord of the record which was removed,
        /// or null if the record could not be found or removed.</returns>
        public IDataRecord RemoveDataRecord(DateTime recordTime) {
            if (IsSorted == false) {
                SortDataRecords();
            }

            var i = GetIndexOfClosestDataRecord(recordTime, SearchMethodType.Equal);
            if (i < 0) {
                return null;
            }

            var removedRecord = _dataRecords[i];
            // The record is taken at the exact-match index; Remove returning false gives null
            // instead of an exception.
            if (_dataRecords.Remove(removedRecord) == false) {
                return null;
            }

            return removedRecord;
        }

        /// <summary>Sorts the list of IDataRecords in ascending time order.</summary>
        /// <remarks>Duplicate records, which share the same timestamp, are removed
        /// during the sort.</remarks>
        private void SortDataRecords() {
            if (IsSorted) {
                return;
            }

            // Uses the default comparer of the stored records; the duplicate scan below relies on
            // equal timestamps being adjacent.
            _dataRecords.Sort();

            // Resets on every sort, so a channel whose records were removed cannot keep an
            // interval taken from older data.
            _smallestInterval = LoggingIntervalType.Minutes1;

            var idx = 0;
            var smallestMinutes = 0;

            // Stops one short of the end because each pass compares a record with the next one.
            // After a RemoveAt the index stays put, so the record that slid into this slot is
            // compared again. For example, three records at 10 s lets two duplicates go in turn.
            while (idx < _dataRecords.Count - 1) {
                //  If duplicate dates/times, remove data record and increment count.
                if (_dataRecords[idx].SecondsSinceY2K == _dataRecords[idx + 1].SecondsSinceY2K) {
                    DuplicateRecordCount++;
                    _dataRecords.RemoveAt(idx);
                }
                else {
                    // The gap between neighbours, truncated to whole seconds. For example, 90.5
                    // seconds gives 90.
                    var minMinutes = (int)((_dataRecords[idx + 1].RecordTime - _dataRecords[idx].RecordTime).TotalSeconds);
                    // Zero means no gap has been recorded yet, so the first gap seen always
                    // replaces it. A truncated gap of 0 is also replaced by the next gap.
                    if (minMinutes < smallestMinutes || smallestMinutes == 0) {
                        smallestMinutes = minMinutes;
                    }

                    idx++;
                }
            }

            // With zero or one record this returns before IsSorted is set. The next accessor
            // therefore sorts again, and SmallestInterval stays Minutes1.
            if (_dataRecords.Count <= 1) {
                return;
            }

            // The minimum gap is divided by 60 and cast to the enum only when the result is a
            // defined LoggingIntervalType value. For example, 120 seconds gives 2. Any undefined
            // result leaves the Minutes1 default in place.
            smallestMinutes /= 60;
            if (Enum.IsDefined(typeof(LoggingIntervalType), smallestMinutes)) {
                _smallestInterval = (LoggingIntervalType)smallestMinutes;
            }

            IsSorted = true;
        }

        /// <summary>Retrieves the IDataRecords among all records which occur,
        /// or occurred, within a specified time span.</summary>
        /// <param name="startTime">DateTime indicating the beginning of
        /// the requested time span.<br />
        /// <br />
        /// Any time value before Y2K is considered invalid, as is any
        /// time value which includes sub-second precision (e.g.,
        /// millisecond values are extraneous and not used by the
        /// instrument).</param>
        /// <param name="timeSpan">TimeSpan indicating the length of
        /// time extending in a forward or reverse direction from
        /// the specified <em>startTime</em> value.<br />
        /// <br />
        /// The instrument's data which is timestamped between
        /// the beginning of the startTime and the end of the
        /// startTime + timeSpan values (inclusive of endpoints)
        /// will be returned.</param>
        /// <returns>IList of zero or more IDataRecords occurring between
        /// the startTime and the startTime + timeSpan, if data was contained
        /// within the DataLog at those time periods; the list is guaranteed
        /// to be ordered in time-ascending fashion, or, if a negative
        /// timeSpan value was specified, time-descending order (albeit
        /// with the actual DataRecords themselves filled in IDataRecord
        /// according to their date/time values).<br />
        /// <br />
        /// If the IDataRecord collection is empty, this indicates
        /// the supplied time range did not contain any data records
        /// logged by the instrument between start and end times.</returns>
        public IList<IDataRecord> GetDataWithinTimespan(DateTime startTime, TimeSpan timeSpan) {
            if (IsSorted == false) {
                SortDataRecords();
            }

            var resultRecords = new List<IDataRecord>();

            var endTime = (startTime + timeSpan);
            int startIdx;
            uint endTimeInSec;

            // The sign of timeSpan picks the direction. A zero span is handled forwards and
            // returns only an exact-second match.
            if (endTime >= startTime) {
                //  Find the first index equal to, or after, the specified start time.

                startIdx = GetIndexOfClosestDataRecord(startTime, SearchMethodType.EqualOrGreater);
                if (startIdx < 0) {
                    return resultRecords;
                }

                //  Search forwards, copying records, until the specified end time is achieved.

                endTimeInSec = (uint)((endTime - Y2KTime.Y2K).TotalSeconds);

                // The end second is inclusive. Because the list is sorted, the first record beyond
                // it ends the scan.
                while (startIdx < _dataRecords.Count && _dataRecords[startIdx].SecondsSinceY2K <= endTimeInSec) {
                    resultRecords.Add(_dataRecords[startIdx++]);
                }
            }
            else  // end is before the start time; search backwards instead
            {
                startIdx = GetIndexOfClosestDataRecord(startTime, SearchMethodType.EqualOrLess);
                if (startIdx < 0) { return resultRecords; }

                //  Search backwards, copying records, until the specified end time is achieved.

                endTimeInSec = (endTime < Y2KTime.Y2K) ? 0u : (uint)((endTime - Y2KTime.Y2K).TotalSeconds);

                // The index is checked first because the decrement can reach -1 after the earliest
                // record is added. Results come out newest first.
                while (startIdx >= 0 && _dataRecords[startIdx].SecondsSinceY2K >= endTimeInSec) {
                    resultRecords.Add(_dataRecords[startIdx--]);
                }
            }

            return resultRecords;
        }

        /// <summary>Retrieves the index location of a closely-matching DataRecord,
        /// based on the particular search filter.</summary>
        /// <param name="time">DateTime value to be searched for.<br />
        /// <br />
        /// Any time value before Y2K is considered invalid, as is any
        /// time value which includes sub-second precision (e.g.,
        /// millisecond values are extraneous and not used by the
        /// instrument).</param>
        /// <param name="searchType">SearchMethodType value indicating the
        /// search filter to use. The <em>time</em> value specified may not
        /// exist in the data records, and the closest-matching record may
        /// therefore be desired rather than a strictly "exact match" search.</param>
        /// <returns>Zero-based Integer representing the zero or higher idx
        /// of the given element in the data records collection, or -1 to
        /// indicate no record matching the given criteria could be found.</returns>
        /// <see>SearchMethodType</see>
        public int GetIndexOfClosestDataRecord(DateTime time, SearchMethodType searchType) {
            //  bail for invalid date range

            if (time < Y2KTime.Y2K) { return -1; }

            //  Since a binary search is used, the data needs to be sorted in ascending order,
            //  or the search parameters won't work out.
            //
            //  Some functions require search results in whole-second precision, given that
            //  no data record timestamp includes sub-second data; this will get translated
            //  to uint seconds-since-Y2K.

            if (IsSorted == false) {
                SortDataRecords();
            }

            // Whole seconds since Y2K, truncated. Times before Y2K were already rejected above, so
            // the uint cast never sees a negative value.
            var secondsSinceY2K = (uint)((time - Y2KTime.Y2K).TotalSeconds);

            //  Utilize a binary search within the value range of the Data Record list container:
            //
            //  low =   0
            //  high =  list.Count - 1

            int low = 0;
            int high = (_dataRecords.Count - 1);
            var mid = -1;

            while (low <= high) {
                //  Set Mid to the low index-offset
                //  to the avg halfway point between
                //  indices Low and High.
                mid = ((high - low) / 2 + low);

                //  choose the idx range for subsequent searches
                //  based on timecode comparison between current
                //  record (at idx mid) and the supplied time value
                if (_dataRecords[mid].SecondsSinceY2K > secondsSinceY2K) { high = mid - 1; }
                else if (_dataRecords[mid].SecondsSinceY2K < secondsSinceY2K) { low = mid + 1; }
                else { return mid; }  // catch the rare direct hit on a record timestamp
            }

            //  continue to validate that we have non-negative idx
            //  and we have records to search through, otherwise
            //  we're returning -1

            if ((mid >= 0) && (mid <= (_dataRecords.Count - 1))) {
                switch (searchType) {
                    case SearchMethodType.EqualOrLess:
                        // Steps back when the last probe lies after the target. That can reach -1,
                        // which the check below turns into a -1 result.
                        if (_dataRecords[mid].SecondsSinceY2K > secondsSinceY2K) { mid--; }
                        break;

                    case SearchMethodType.Equal:  // if exact match not found way up above, we're done
                        return -1;

                    case SearchMethodType.EqualOrGreater:
                        // Example: records at 10 and 20, searching for 15. The last probe is index
                        // 1 (20), which is kept. Had it ended on 10, it would step forward to 20.
                        if (_dataRecords[mid].SecondsSinceY2K < secondsSinceY2K) { mid++; }
                        break;

                    default:
                        // Only reached on a miss against a non-empty list. An exact hit returns
                        // the index before searchType is examined.
                        throw new ArgumentOutOfRangeException("searchType");
                }

                if ((mid >= 0) && (mid <= (_dataRecords.Count - 1))) {
                    return mid;
                }
            }

            return -1;
        }
    }
}
