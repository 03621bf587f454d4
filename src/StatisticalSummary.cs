using System;

namespace Nexus.TPI
{
    [Serializable()]
    public partial class StatisticalSummary
    {
        /// <summary>
        /// StatisticalSummary may track multiple groups <i>in parallel</i>.  When multiple groups are
        /// provided their names are specified in the order they should be tracked by the array.
        /// No two groups in the array should be named the same string.
        /// </summary>
        public string[] Groups
        {
            get
            {
                string[] outputArray = new string[this.groupNames.Length];
                for (int i = 0; i < this.groupNames.Length; ++i)
                {
                    outputArray[i] = groupNames[i];
                }

                return outputArray;
            }
        }

        public int GroupLength
        {
            get
            {
                return groupNames.Length;
            }
        }

        public long TotalNumberOfSamples
        {
            get
            {
                return totalNumberOfSamples;
            }
            set
            {
                totalNumberOfSamples = value;
            }
        }

        /// <summary>
        /// Each per-group array uses the same index as groupNames; the array is kept as passed in,
        /// not copied. The minimum starts at MaxValue and the maximum at MinValue so the first real
        /// difference replaces both.
        /// </summary>
        public StatisticalSummary(params string[] groupNames)
        {
            this.groupNames = groupNames;
            this.totalNumberOfSamples = 0;
            int groupLength = groupNames.Length;

            minimumTimes = new decimal[groupLength];
            maximumTimes = new decimal[groupLength];
            lastTimestamp = new decimal[groupLength];
            lastSampleNumbers = new long[groupLength];
            totalTimes = new decimal[groupLength];
            counts = new long[groupLength];
            minimumTimeSampleNumbers = new long[2, groupLength];
            maximumTimeSampleNumbers = new long[2, groupLength];
            first = new bool[groupLength];
            second = new bool[groupLength];
            sumOfSquares = new double[groupLength];
            totalNumberOfOccurences = new long[groupLength];

            for (int i = 0; i < groupLength; ++i)
            {
                minimumTimes[i] = decimal.MaxValue;
                maximumTimes[i] = decimal.MinValue;
                lastTimestamp[i] = 0;
                lastSampleNumbers[i] = 0;
                totalTimes[i] = 0;
                counts[i] = 0;
                minimumTimeSampleNumbers[0, i] = 0;
                minimumTimeSampleNumbers[1, i] = 0;
                maximumTimeSampleNumbers[0, i] = 0;
                maximumTimeSampleNumbers[1, i] = 0;
                first[i] = true;
                second[i] = true;
                sumOfSquares[i] = 0;
                totalNumberOfOccurences[i] = 0;
            }
        }

        /// <summary>
        /// Sets only first, so the next activity for a group starts a new interval. second and the
        /// totals gathered so far are kept.
        /// </summary>
        public void ResetActivityState()
        {
            for (int i = 0; i < groupNames.Length; ++i)
            {
                first[i] = true;
            }
        }

        /// <summary>
        /// Update the statistics tracker with a new activity on the group at a given time with a given sample number. 
        /// Before statistics can be collected, the group controlled by this statistics tracker must have engaged
        /// an activity twice.
        /// 
        /// It is <b>VERY IMPORTANT</b> to ensure that sampleNumbers are added from 0 on up, otherwise the logic for when
        /// the second activity has occurred may be wrong. Also the logic for what the total acquisition time is may be wrong.
        /// 
        /// </summary>
        public void ActivityAt(string groupName, long sampleNumber, decimal timestamp)
        {
            // Every group with a matching name is updated, so duplicate names would each be
            // counted. An unknown name is ignored.
            for (int i = 0; i < groupNames.Length; ++i)
            {
                if (groupName.Equals(groupNames[i]))
                {
                    ActivityAt(i, sampleNumber, timestamp);
                }
            }
        }

        /// <summary>
        /// Update the statistics of the group at groupIndex. The first activity after the start or
        /// a ResetActivityState only marks the time; each later one adds the interval since the
        /// previous activity.
        /// </summary>
        public void ActivityAt(int groupIndex, long sampleNumber, decimal timestamp)
        {
            ++totalNumberOfOccurences[groupIndex];
            if (first[groupIndex])
            {
                first[groupIndex] = false;
            }
            else
            {
                decimal difference = timestamp - lastTimestamp[groupIndex];
                second[groupIndex] = false;
                totalTimes[groupIndex] += difference;
                ++counts[groupIndex];
                sumOfSquares[groupIndex] += (double)(difference * difference);
                if (difference < minimumTimes[groupIndex])
                {
                    minimumTimes[groupIndex] = difference;
                    minimumTimeSampleNumbers[0, groupIndex] = lastSampleNumbers[groupIndex];
                    minimumTimeSampleNumbers[1, groupIndex] = sampleNumber;
                }
                if (difference > maximumTimes[groupIndex])
                {
                    maximumTimes[groupIndex] = difference;
                    maximumTimeSampleNumbers[0, groupIndex] = lastSampleNumbers[groupIndex];
                    maximumTimeSampleNumbers[1, groupIndex] = sampleNumber;
                }
            }
            lastTimestamp[groupIndex] = timestamp;
            lastSampleNumbers[groupIndex] = sampleNumber;
        }

        /// <summary>
        /// Get the group name whose statistics would be tracked at a given offset
        /// </summary>
        public string GetGroupName(int groupIndex)
        {
            return groupNames[groupIndex];
        }

        public TimeDifference GetMinimum(int groupIndex)
        {
            TimeDifference output = new TimeDifference();
            output.DifferenceType = "Minimum";
            output.GroupName = groupNames[groupIndex];
            // second stays true until a group has had two activities; until then the minimum is
            // reported as -1 with sample numbers of -1.
            if (!second[groupIndex])
            {
                output.Value = minimumTimes[groupIndex];
                output.FirstSampleNumber = minimumTimeSampleNumbers[0, groupIndex];
                output.SecondSampleNumber = minimumTimeSampleNumbers[1, groupIndex];
            }
            else
            {
                output.Value = -1;
                output.FirstSampleNumber = -1;
                output.SecondSampleNumber = -1;
            }

            return output;
        }

        public decimal GetAverage(int groupIndex)
        {
            if (!second[groupIndex])
            {
                // counts is at least 1 once second is false, so this never divides by zero.
                return totalTimes[groupIndex] / counts[groupIndex];
            }
            return -1;
        }

        public double GetStandardDeviation(int groupIndex)
        {
            if (!second[groupIndex])
            {
                // Population standard deviation as sqrt(E[x²] - mean²). Example: differences 1 and
                // 3 give sqrt(10/2 - 4) = 1. Rounding can make the value under the root slightly
                // negative, which gives NaN.
                return Math.Sqrt(sumOfSquares[groupIndex] / counts[groupIndex] - Math.Pow((double)GetAverage(groupIndex), 2));
            }
            return -1;
        }

        public TimeDifference GetMaximum(int groupIndex)
        {
            TimeDifference output = new TimeDifference();
            output.DifferenceType = "Maximum";
            output.GroupName = groupNames[groupIndex];
            if (!second[groupIndex])
            {
                output.Value = maximumTimes[groupIndex];
                output.FirstSampleNumber = maximumTimeSampleNumbers[0, groupIndex];
                output.SecondSampleNumber = maximumTimeSampleNumbers[1, groupIndex];
            }
            else
            {
                output.Value = -1;
                output.FirstSampleNumber = -1;
                output.SecondSampleNumber = -1;
            }

            return output;
        }

        public long TotalNumberOfOccurences(int groupIndex)
        {
            return totalNumberOfOccurences[groupIndex];
        }

        public double GetPercentOfTotalActivity(int groupIndex)
        {
            // Fraction from 0 to 1, not a percentage. With TotalNumberOfSamples left at 0 this
            // gives Infinity or NaN rather than an exception.
            return (double)(totalNumberOfOccurences[groupIndex]) / totalNumberOfSamples;
        }

        private int GroupNameToIndex(string groupName)
        {
            for (int i = 0; i < groupNames.Length; ++i)
            {
                if (groupNames[i].Equals(groupName))
                {
                    return i;
                }
            }
            return -1;
        }

        private StatisticalSummary() { }

        private string[] groupNames;
        private decimal[] minimumTimes;
        private decimal[] maximumTimes;
        private decimal[] totalTimes;
        private long[] counts;
        private decimal[] lastTimestamp;
        private long[] lastSampleNumbers;
        private long[,] minimumTimeSampleNumbers;
        private long[,] maximumTimeSampleNumbers;
        private bool[] first;
        private bool[] second;
        private double[] sumOfSquares;
        private long[] totalNumberOfOccurences;
        private long totalNumberOfSamples;
    }
}
