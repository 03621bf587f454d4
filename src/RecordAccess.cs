using System;

using Nexus.TPI.Utils;

namespace Nexus.TPI
{
    /// <summary>
    /// Encapuslates access to data stored in the Logic Analyzer's memory as created by the last acquisition.
    /// </summary>
    public class RecordAccess
    {
        private RecordAccess() { }
        /// <summary>
        /// Subscribes at once so validity changes from the instrument are passed on through this
        /// wrapper's ValidityChanged event.
        /// </summary>
        internal RecordAccess(Tektronix.LogicAnalyzer.Common.IRecordAccess ira)
        {
            this.ira = ira;
            // Nothing removes this handler, even in Dispose, so the instrument object keeps a
            // reference to this wrapper.
            ira.ValidityChanged += new EventHandler(ira_ValidityChanged);
        }

        /// <summary>
        /// Tells the LA whether to formulate the data according to the polarity assignment
        /// </summary>
        public bool Polarize
        {
            get
            {
                return ira.Polarize;
            }
            set
            {
                ira.Polarize = value;
            }
        }

        /// <summary>
        /// Get or set the dataset whence data should be taken. Reading big pieces of data from Raw should be the quickest way to access
        /// data.
        /// </summary>
        public DataSetValue DataSet
        {
            get
            {
                return TPIUtils.ToNexusDataset(ira.DataSet);
            }

            set
            {
                ira.DataSet = TPIUtils.ToTekDataset(value);
            }
        }

        /// <summary>
        /// A string separating the elements (data signals and groups) of each concatenated string returned by 
        /// GetStringRecords. Use caution when choosing this since it may cause a collision with a 
        /// value within a GetByteRecord's data representation (which is binary).
        /// 
        /// Performance degradation occurs (it takes longer) with longer seperator strings.
        /// </summary>
        public string StringSeparator
        {
            get { return ira.StringSeparator; }
            set { ira.StringSeparator = value; }
        }

        /// <summary>
        /// Name of the group in the Logical data set which represents timestamps (time relative to trigger).
        /// </summary>
        public string TimestampGroupName
        {
            get { return ira.TimestampGroupName; }
        }

        /// <summary>
        /// Multiplier to convert the timestamps in the Logical data set to absolute time.
        /// </summary>
        public decimal RawTimestampMultiplier
        {
            get { return ira.RawTimestampMultiplier; }
        }

        /// <summary>
        /// Checks to see whether a data set is supported
        /// </summary>
        /// <param name="dset">The dataset type </param>
        /// <returns>Whether the dataset is supported. Warning: a dataset could be supported but null. Check data[dset] != null.</returns>
        public bool IsDataSetSupported(DataSetValue dset)
        {
            return ira.IsDataSetSupported(TPIUtils.ToTekDataset(dset));
        }

        public long NumberOfRecords(DataSetValue dset)
        {
            return ira.NumberOfRecords(TPIUtils.ToTekDataset(dset));
        }

        /// <summary>
        /// Switches to the Raw dataset - a unique sample record for each physical signal with timestamp. 
        /// Each raw sample record is a combination of physical data, a logical timestamp value, and 
        /// a channel indication relating the raw data to a probe point.
        /// </summary>
        public void FormatRaw()
        {
            ira.FormatRaw();
        }

        /// <summary>
        /// Switches to the Logical dataset - a fixed length sample record, with possible timestamp. 
        /// If any of the groupings are not valid, no update occurs. Use the RawTimestampMultiplier to turn the timestamps of the records
        /// into absolute time.
        /// </summary>
        /// <param name="groupings">The groupings which should be taken for a record. If it is null, nothing happens (use an empty array to get just timestamps)</param>
        /// <returns>Whether a valid formatted logical was finished. Up to the calling application to determine the proper course of action if not.</returns>
        public bool FormatLogical(string[] groupings)
        {
            // Only ArgumentException becomes false; any other exception from the instrument still
            // reaches the caller.
            try
            {
                ira.FormatLogical(groupings);
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the given records as raw bytes taken from the current data set. No initialization is done to the byte blob that is returned from this
        /// method - if your data acquisition starts on the 4th record and you call this method expecting the first returned record to be of index 0, your data is wrong.
        /// 
        /// In the raw data set, each byte blob represents potentially both a change to a digital signal, but a change to the analog signal in some
        /// fashion and an encoded timestamp representing when it occurred in time.
        /// 
        /// In the logical data set, each byte blob represents the data that was taken from the sample.
        /// </summary>
        /// <param name="start">The offset to the first record to return. If the record offset is greater than the number currently available, we may deadlock... hopefully not though.</param>
        /// <param name="count">The number of records (entire blobs) to return from the dataset, starting at record 'start'. If the count goes outside the bounds of the data (too many is requested),
        /// then the method returns until the acquisition is done - if this value is too large, we will deadlock... hopefully not though. </param>
        public byte[,] GetByteRecords(long start, int count)
        {
            // The instrument returns an untyped object; this cast throws InvalidCastException if
            // it is not a two-dimensional byte array.
            return (byte[,])ira.GetByteRecords(start, count);
        }

        /// <summary>
        /// Returns the records as human-readable strings taken from the current data set. No initialization is done to the byte array returned from this
        ///  method - if your data acquisition starts on the 4th record and you call this method expecting the first returned record to be of index 0, your data is wrong.
        /// 
        /// In the raw data set, each concatenated string represents data for both one of the 80(?) channels and an encoded timestamp representing when it changed in time. Each probe is a separate
        /// element of the array - if a probe is not included in the return data, the element of the array corresponding to it is null or garbage.
        /// In logical data set, each element of the array is set to the NRZ, etc in the current string base that represents the entire sample after formatting.
        /// </summary>
        /// <param name="start">The offset to the first record to return. If the record offset is greater than the number currently available, we may deadlock... hopefully not though.</param>
        /// <param name="count">The number of records (entire strings) to return, starting at 'start'. If the count goes outside the bounds of the data (too many is requested),
        /// then the method returns until the acquisition is done - if this value is too large, it may deadlock... hopefully not though. </param>
        public string[] GetStringRecords(long start, int count)
        {
            return ira.GetStringRecords(start, count);
        }

        /// <summary>
        /// If this object is no longer valid since the LA has started an acquisition session, this will be true. Even stopping and completing an acquisition will affect it.
        ///  New RecordAccess functionality will be required to record information from the new acquisition.
        /// </summary>
        public bool IsGarbage
        {
            get
            {
                return ira.IsGarbage;
            }
        }

        public bool IsValid
        {
            get
            {
                return ira.IsValid;
            }
        }


        public event EventHandler ValidityChanged;

        /// <summary>
        /// Disposes only the underlying instrument object; the event subscription made in the
        /// constructor stays in place.
        /// </summary>
        public void Dispose()
        {
            ira.Dispose();
        }

        /// <summary>
        /// Senses a change in the validity of the record access object, proxies up from the LA through there and to our Nexus TPI event handlers.
        /// </summary>
        /// <param name="sender">The object (probably just this RecordAccess) that told us the validity changed</param>
        /// <param name="e">Arguments that may or may not have been associated with the validity change of this RecordAccess</param>
        private void ira_ValidityChanged(object sender, EventArgs e)
        {
            // Copying the delegate to a local first would guard against a handler being removed
            // between the null check and the call.
            if (ValidityChanged != null)
                ValidityChanged(sender, e);
        }

        private Tektronix.LogicAnalyzer.Common.IRecordAccess ira;
    }
}
