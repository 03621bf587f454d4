using System;
using Nexus.TPI.Utils;

namespace Nexus.TPI
{
    /// <summary>
    /// Wraps one capture from the analyzer and maps its library enums to this library's own values,
    /// so callers never see the instrument types directly.
    /// </summary>
    public class AcquisitionData
    {
        /// <summary>
        /// Blocks construction without an underlying capture; instances come only from inside this
        /// assembly.
        /// </summary>
        private AcquisitionData() { }

        internal AcquisitionData(Tektronix.LogicAnalyzer.Common.IAcquisitionData data)
        {
            this.data = data;
        }

        public DateTime Date
        {
            get
            {
                return data.AcquisitionDate;
            }
        }

        public TriggerReasonValue TriggerReason
        {
            get
            {
                Tektronix.LogicAnalyzer.Common.TriggerReasonValue reason = data.TriggerReason;
                // Any value not listed here, including values a newer instrument library might
                // add, falls through to UnknownTrigger below.
                switch (reason)
                {
                    case Tektronix.LogicAnalyzer.Common.TriggerReasonValue.NoTrigger: return TriggerReasonValue.NoTrigger;
                    case Tektronix.LogicAnalyzer.Common.TriggerReasonValue.ModuleTrigger: return TriggerReasonValue.ModuleTrigger;
                    case Tektronix.LogicAnalyzer.Common.TriggerReasonValue.SystemTrigger: return TriggerReasonValue.SystemTrigger;
                    case Tektronix.LogicAnalyzer.Common.TriggerReasonValue.UnknownTrigger: return TriggerReasonValue.UnknownTrigger;
                }

                return TriggerReasonValue.UnknownTrigger;
            }
        }

        public decimal SystemTriggerTime
        {
            get { return data.SystemTriggerTime; }
        }

        public decimal FrameTimeOffset
        {
            get { return data.FrameTimeOffset; }
        }

        public decimal TimeOffset
        {
            get { return data.TimeOffset; }
            set
            {
                // Any failure from the instrument is reported as a read-only error, so the
                // original exception and its message are lost.
                try
                {
                    data.TimeOffset = value;
                }
                catch
                {
                    throw new TLAException(TLAException.Type.READ_ONLY, "Could not set acquisition data time offset.");
                }
            }
        }

        public decimal CorrelationTimeOffset
        {
            get { return data.CorrelationTimeOffset; }
        }

        public Tektronix.LogicAnalyzer.Common.IAcquisitionData IAcquisitionData
        {
            get { return data; }
        }

        /// <summary>
        /// Get the corrected timestamp for a sample in a given dataset. Timestamps are corrected for the manually-adjusted time offset (as well as correlation
        ///     time offset and manual correlation time offset) as well as for any dated precision as applied within a group.
        ///     Notes regarding corrections to timestamps:
        ///     
        /// 1) The same timestamp will have a different value when grouped by nested groups as opposed to when grouped by a single group. 
        ///     See TlaNetHelp for more details on this special case.
        ///     
        /// 2) Timestamps should be used with the DataSet.Raw mode. The library allows dates and timestamps to be queried in other dataset
        ///     modes, but those dates and timestamps are not known to make any sense. TPI protocol does not provide a means to prevent this from happening, other than by
        ///     documentation as part of the complete TPI reference.
        ///     
        /// 3) If you are storing the file and you wish the timestamps in the saved file to match the data that the GUI presents, check the 
        ///     "Apply Corrections to Timestamps on Save" Button from the GUI. 
        /// 
        /// 4) Please ensure to use IsDataSetSupported before blindly requesting a timestamp from a dataset, though this is unlikely to become an issue.
        ///     None of the modules supported by the LA and shipped from Tektronix currently exhibit an unsupported dataset.
        /// </summary>
        /// <param name="sample">The sample number whose timestamp should be returned.</param>
        /// <param name="dataset">The dataset with which to timestamp the sample. </param>
        /// <returns>The "true" timestamp of the sample in the given dataset</returns>
        public decimal GetTimestamp(long sample, DataSetValue dataset)
        {
            return data.GetTimestamp(sample, TPIUtils.ToTekDataset(dataset));
        }

        /// <summary>
        /// Gives the time since the previous sample; sample 0 has no predecessor and returns 0.
        /// Example: timestamps 10.5 and 12.0 for samples 3 and 4 give 1.5 for sample 4.
        /// </summary>
        public decimal GetTimestampRelative(long sample, DataSetValue dataset)
        {
            if (sample == 0) return 0;
            return GetTimestamp(sample, dataset) - GetTimestamp(sample - 1, dataset);
        }

        public bool IsDataSetSupported(DataSetValue dataset)
        {
            return data.IsDataSetSupported(TPIUtils.ToTekDataset(dataset));
        }

        /// <summary>
        /// Returns 0 both for an empty capture and for any failure, so callers cannot tell the two
        /// apart.
        /// </summary>
        public long NumberOfRecords(DataSetValue dataset)
        {
            Tektronix.LogicAnalyzer.Common.IRecordAccess access = null;
            try
            {
                access = ((Tektronix.LogicAnalyzer.Common.IRecordAccess)
                    data.CreateRecordAccessObject());
                long records = access.NumberOfRecords(TPIUtils.ToTekDataset(dataset));
                access.Dispose();
                access = null;
                return records;
            }
            catch
            {
                // The record access object is released on failure too.
                if (access != null) access.Dispose();
            }

            return 0;
        }

        /// <summary>
        /// Gives a new RecordAccess over this capture's records; dispose it when done.
        /// </summary>
        public RecordAccess GetRecordAccess()
        {
            return new RecordAccess(data.CreateRecordAccessObject());
        }

        protected Tektronix.LogicAnalyzer.Common.IAcquisitionData data;
    }
}
