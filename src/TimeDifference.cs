namespace Nexus.TPI
{
    /// <summary>
    /// A time difference between two samples of a group, as reported by a statistical summary.
    /// </summary>
    public class TimeDifference
    {
        /// <summary>
        /// Plain holder filled by StatisticalSummary; Value and both sample numbers are -1 when
        /// fewer than two activities were seen.
        /// </summary>
        public TimeDifference()
        {
        }

        public decimal Value;
        public long FirstSampleNumber;
        public long SecondSampleNumber;
        public string GroupName;
        public string DifferenceType;
    }
}
