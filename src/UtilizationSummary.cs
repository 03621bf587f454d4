using System;
using System.Collections;
using Nexus.TPI;

namespace Nexus.TPI
{
	/// <summary> Utilization map of the sampling window - how was multiplicities of the utilization in a given percent of time were represented.
	/// 
	/// For instance, if you divided the utilization into 25 parts, this would say how many samples were seen during each of the 25 time segments.
	/// </summary>
	[Serializable()]
	public partial class UtilizationSummary
	{
        /// <summary>
        /// Tells whether the first bar (if shown) is equivalent to utilization, or 1-utilization. The latter
        /// is commonly used for flight-line performance - in these (BRUTAL) cases, the utilization as percent is inverted with a scale
        /// from 0 to 100
        /// </summary>
		public int Flag
		{
			get
			{
				return flag;
			}
			set
			{
				flag = value;
			}
		}

		/// <summary>
		/// Breaks the recording window into 'storageSize' pieces.
		/// </summary>
		public int StorageSize
		{
			get
			{
				return storageSize;
			}
		}

		public decimal SummaryResolution
		{
			get
			{
				return summaryResolution;
			}
		}

		public decimal FirstSampleTimestamp
		{
			get
			{
				return firstSampleTimestamp;
			}
		}

		public decimal LastSampleTimestamp
		{
			get
			{
				return lastSampleTimestamp;
			}
		}

		/// <summary>
		/// Get the number of groups tracked by this summary
		/// </summary>
		public int GroupLength
		{
			get
			{
				return groupNames.Length;
			}
		}

		public string[] GroupNames
		{
			get
			{
				string[] array = new string[groupNames.Length];
				for (int i = 0; i < groupNames.Length; ++i)
				{
					array[i] = groupNames[i];
				}

				return array;
			}
		}

        /// <summary>
        /// Holds one entry per group name.
        /// </summary>
        public ArrayList GroupNamesAsCollection
        {
            get
            {
                ArrayList t = new ArrayList(1);
                t.AddRange(GroupNames);
                return t;
            }
        }

		/// <summary>
		/// The maximum value in the Counts array (current maximum in the number of times a given box might be filled)
		/// </summary>
		public long MaxValue
		{
			get
			{
				long max = 0;
				// Starts at 0, so the result is 0 when every bucket is empty or there are no
				// groups.
				for (int i = 0; i < counts.GetLength(0); ++i)
				{
					for (int j = 0; j < counts.GetLength(1); ++j)
					{
						if (counts[i,j] > max)
						{
							max = counts[i,j];
						}
					}
				}

				return max;
			}
		}

		public long[,] Counts
		{
			get
			{
				// Returns the live array, so changes made by a caller alter this summary.
				return counts;
			}
		}

        private int GetGroupIndex(string groupName)
        {
            for (int i = 0; i < groupNames.Length; ++i)
            {
                if (groupName.Equals(groupNames[i]))
                {
                    return i;
                }
            }
            return -1;
        }

        public int TimestampToCountLocation(decimal timestamp)
        {
            // Bucket index = elapsed time / bucket width. Example: start 0, end 1, 4 buckets gives
            // width 0.25, and timestamp 0.6 falls in bucket 2.
            int location = (int)((timestamp - firstSampleTimestamp) / summaryResolution);
            // A timestamp exactly equal to the last sample's time would land one past the end, so
            // it goes into the final bucket. Times outside the capture window are not clamped.
            if (location == counts.GetLength(1)) --location;
            return location;
        }

        /// <summary>
        /// Get the name of the group at a given index
        /// </summary>
        public string GroupName(int groupIndex)
        {
            return groupNames[groupIndex];
        }

        public ArrayList Results(int groupIndex)
        {
            ArrayList output = new ArrayList(counts.GetLength(1));
            for (int i = 0; i < counts.GetLength(1); ++i)
            {
                output.Add(counts[groupIndex, i]);
            }
            return output;
        }

        public ArrayList Results(string groupName)
        {
            int idx = GetGroupIndex(groupName);
            if (idx >= 0) return Results(idx);
            else return new ArrayList(0);
        }

        /// <summary>
        /// Increment the utilization summary based upon the last activity for a given group
        /// </summary>
        public void Increment(string groupName, decimal timestamp)
        {
            // An unknown group gives index -1, which the indexed overload receives unchanged.
            Increment(GetGroupIndex(groupName), timestamp);
        }

        /// <summary>
        /// Count one activity of the group at groupIndex in the bucket that holds timestamp
        /// </summary>
        public void Increment(int groupIndex, decimal timestamp)
        {
            ++counts[groupIndex, TimestampToCountLocation(timestamp)];
        }

        private UtilizationSummary(int storageSize, long memoryLength, decimal firstSampleTimestamp, decimal lastSampleTimestamp)
        {
        }

        /// <param name="storageSize">The number of "buckets" in which data should be separated</param>
        /// <param name="firstSampleTimestamp">A timestamp representing when the first sample in the capture area occurs (result of NEXT_RECORD i.e. input start time) (in seconds) </param>
        /// <param name="lastSampleTimestamp">A timestamp representing when the last sample in the capture area occurs (result of SAMPLE_COUNT i.e. input end time) (in seconds) </param>
        /// <param name="groupNames">The groups that we want to check for utilization</param>
        public UtilizationSummary(int storageSize, decimal firstSampleTimestamp, decimal lastSampleTimestamp, params string[] groupNames)
        {
            this.storageSize = storageSize;
            this.firstSampleTimestamp = firstSampleTimestamp;
            this.lastSampleTimestamp = lastSampleTimestamp;
            this.memoryTime = lastSampleTimestamp - firstSampleTimestamp;
            // A zero storageSize throws DivideByZeroException. Equal first and last timestamps
            // give a width of 0, and TimestampToCountLocation then divides by zero.
            this.summaryResolution = this.memoryTime / storageSize;

            // The names are copied, so later changes to the caller's array do not affect this
            // summary.
            this.groupNames = new string[groupNames.Length];
            this.counts = new long[groupNames.Length, storageSize];
            for (int i = 0; i < groupNames.Length; ++i)
            {
                this.groupNames[i] = groupNames[i];
                for (int j = 0; j < storageSize; ++j)
                {
                    counts[i, j] = 0;
                }
            }
        }

        private int storageSize;
        private decimal firstSampleTimestamp;
        private decimal lastSampleTimestamp;
        private decimal memoryTime;
        private decimal summaryResolution;
        private string[] groupNames;
        private long[,] counts;
        private int flag;
    }
}
