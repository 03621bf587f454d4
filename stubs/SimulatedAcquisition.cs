// Stand-in for the logic analyzer (not the real instrument or its application): a simulated
// module's acquisition and its record access objects, behind the interface in TpiNet.cs and
// Common.cs.
using System;
using System.Collections.Generic;
using Tektronix.LogicAnalyzer.Common;

namespace Tektronix.LogicAnalyzer.TpiNet
{
    /// <summary>
    /// The samples one run acquired on one module; only the Main data set is supported.
    /// </summary>
    internal class SimulatedAcquisition : ILAAcquisitionData
    {
        internal const int TriggerPercent = 50;

        private readonly List<SimulatedRecordAccess> accessObjects = new List<SimulatedRecordAccess>();

        internal SimulatedAcquisition(SimulatedModule module, List<ProbeSample> samples, DateTime date, ClockModeValue clockMode)
        {
            Module = module;
            Samples = samples;
            AcquisitionDate = date;
            ClockMode = clockMode;
        }

        internal SimulatedModule Module { get; private set; }

        internal List<ProbeSample> Samples { get; private set; }

        internal int Count
        {
            get { return Samples.Count; }
        }

        /// <summary>
        /// The samples before the trigger; the trigger sample is the first after them.
        /// </summary>
        internal int Prefill
        {
            get { return Count * TriggerPercent / 100; }
        }

        public DateTime AcquisitionDate { get; private set; }

        public TriggerReasonValue TriggerReason
        {
            get { return Count == 0 ? TriggerReasonValue.NoTrigger : TriggerReasonValue.ModuleTrigger; }
        }

        public decimal SystemTriggerTime
        {
            get { return Count == 0 ? 0 : Samples[Prefill].Time; }
        }

        public decimal FrameTimeOffset
        {
            get { return 0; }
        }

        public decimal TimeOffset { get; set; }

        public decimal CorrelationTimeOffset
        {
            get { return 0; }
        }

        public decimal GetTimestamp(long sample, DataSetValue dataSet)
        {
            return Samples[(int)sample].Time + TimeOffset;
        }

        public bool IsDataSetSupported(DataSetValue dataSet)
        {
            return dataSet == DataSetValue.Main;
        }

        public IRecordAccess CreateRecordAccessObject()
        {
            SimulatedRecordAccess access = new SimulatedRecordAccess(this);
            accessObjects.Add(access);
            return access;
        }

        public ClockModeValue ClockMode { get; private set; }

        public StatusBitsModeValue StatusBitsMode
        {
            get { return StatusBitsModeValue.CURRENT_TRIGGER_STATE; }
        }

        /// <summary>
        /// A later run replaced this acquisition.
        /// </summary>
        internal void MakeGarbage()
        {
            foreach (SimulatedRecordAccess access in accessObjects)
            {
                access.MakeGarbage();
            }
        }
    }

    /// <summary>
    /// Reads an acquisition's samples as records: each record holds the formatted groups in
    /// order, each in whole bytes, most significant byte first, with the group's first channel
    /// as its highest bit.
    /// </summary>
    internal class SimulatedRecordAccess : IRecordAccess
    {
        private readonly SimulatedAcquisition acquisition;
        private List<SimulatedChannelBit[]> format = new List<SimulatedChannelBit[]>();
        private bool isGarbage;
        private bool isDisposed;

        internal SimulatedRecordAccess(SimulatedAcquisition acquisition)
        {
            this.acquisition = acquisition;
            Polarize = true;
            DataSet = DataSetValue.Main;
            StringSeparator = ",";
            FormatRaw();
        }

        public bool Polarize { get; set; }

        public DataSetValue DataSet { get; set; }

        public string StringSeparator { get; set; }

        public string TimestampGroupName
        {
            get { return ""; }
        }

        public decimal RawTimestampMultiplier
        {
            get { return 1; }
        }

        public bool IsGarbage
        {
            get { return isGarbage; }
        }

        public bool IsValid
        {
            get { return !isGarbage && !isDisposed; }
        }

        public event EventHandler ValidityChanged;

        public bool IsDataSetSupported(DataSetValue dataSet)
        {
            return acquisition.IsDataSetSupported(dataSet);
        }

        public long NumberOfRecords(DataSetValue dataSet)
        {
            return dataSet == DataSetValue.Main ? acquisition.Count : 0;
        }

        /// <summary>
        /// One record of all channels in channel order.
        /// </summary>
        public void FormatRaw()
        {
            format = new List<SimulatedChannelBit[]>();
            format.Add(acquisition.Module.Channels.ToArray());
        }

        /// <summary>
        /// Each name must be a group of the module; null changes nothing.
        /// </summary>
        public void FormatLogical(string[] groupNames)
        {
            if (groupNames == null) return;
            List<SimulatedChannelBit[]> groups = new List<SimulatedChannelBit[]>();
            SimulatedChannelGrouping grouping = (SimulatedChannelGrouping)acquisition.Module.GetChannelGroupingObject();
            foreach (string name in groupNames)
            {
                SimulatedChannelGroup group = grouping.Find(name);
                if (group == null) throw new ArgumentException("Unknown group " + name + ".");
                groups.Add(group.Channels);
            }
            format = groups;
        }

        public object GetByteRecords(long start, int count)
        {
            int bytesPerRecord = 0;
            byte[] records = (byte[])GetByteRecords(start, count, ref bytesPerRecord);
            byte[,] table = new byte[bytesPerRecord == 0 ? 0 : records.Length / bytesPerRecord, bytesPerRecord];
            Buffer.BlockCopy(records, 0, table, 0, records.Length);
            return table;
        }

        public object GetByteRecords(long start, int count, ref int bytesPerRecord)
        {
            bytesPerRecord = 0;
            foreach (SimulatedChannelBit[] group in format)
            {
                bytesPerRecord += (group.Length + 7) / 8;
            }
            int records = RecordsFrom(start, count);
            byte[] bytes = new byte[records * bytesPerRecord];
            int offset = 0;
            for (int r = 0; r < records; r++)
            {
                foreach (SimulatedChannelBit[] group in format)
                {
                    byte[] value = GroupBytes(acquisition.Samples[(int)start + r], group);
                    value.CopyTo(bytes, offset);
                    offset += value.Length;
                }
            }
            return bytes;
        }

        /// <summary>
        /// Each record's group values in upper-case hex, one digit per four channels.
        /// </summary>
        public string[] GetStringRecords(long start, int count)
        {
            string[] records = new string[RecordsFrom(start, count)];
            for (int r = 0; r < records.Length; r++)
            {
                List<string> values = new List<string>();
                foreach (SimulatedChannelBit[] group in format)
                {
                    string hex = BitConverter.ToString(GroupBytes(acquisition.Samples[(int)start + r], group)).Replace("-", "");
                    values.Add(hex.Substring(hex.Length - (group.Length + 3) / 4));
                }
                records[r] = string.Join(StringSeparator, values.ToArray());
            }
            return records;
        }

        public void Dispose()
        {
            isDisposed = true;
        }

        internal void MakeGarbage()
        {
            isGarbage = true;
            if (ValidityChanged != null) ValidityChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// How many records there are from start on, at most count.
        /// </summary>
        private int RecordsFrom(long start, int count)
        {
            return (int)Math.Max(0, Math.Min(count, NumberOfRecords(DataSet) - start));
        }

        /// <summary>
        /// A group's value in the sample, right-aligned in whole bytes, most significant first;
        /// with Polarize, negative channels are inverted.
        /// </summary>
        private byte[] GroupBytes(ProbeSample sample, SimulatedChannelBit[] group)
        {
            byte[] value = new byte[(group.Length + 7) / 8];
            for (int c = 0; c < group.Length; c++)
            {
                bool bit = sample.Bits[group[c].Index] ^ (Polarize && group[c].Polarity == PolarityValue.Negative);
                int position = group.Length - 1 - c;
                if (bit) value[value.Length - 1 - position / 8] |= (byte)(1 << (position % 8));
            }
            return value;
        }
    }
}
