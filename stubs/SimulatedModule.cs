// Stand-in for the logic analyzer (not the real instrument or its application): a simulated
// module of the analyzer, with its channels, groups and settings, behind the interface in
// TpiNet.cs and Common.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Tektronix.LogicAnalyzer.Common;

namespace Tektronix.LogicAnalyzer.TpiNet
{
    /// <summary>
    /// A simulated logic analyzer module. Its settings objects (clock, thresholds, memory depth,
    /// acquire mode, detailed status) are the module itself.
    /// </summary>
    public class SimulatedModule : ILAModule, IClockMode, IThresholds, IMemoryDepth, IAcquireMode, IDetailedStatus
    {
        private const long MinimumDepth = 16;
        private const long MaximumDepth = 65536;
        private const double DefaultVolts = 1.5;

        private readonly string describedName;
        private readonly string fileName;
        private readonly int slot;
        private readonly SimulatedChannelGrouping grouping;
        private string userName;
        private bool isEnabled;
        private RunStateValue runState = RunStateValue.IDLE;
        private ClockModeValue clockMode;
        private AcquireModeValue acquireMode;
        private long memoryDepth;
        private readonly Dictionary<string, double> volts = new Dictionary<string, double>();

        internal SimulatedModule(string userName, string fileName, int slot)
        {
            describedName = userName;
            this.fileName = fileName;
            this.slot = slot;
            PackageName = "Generic";
            Channels = new List<SimulatedChannelBit>();
            Samples = new List<ProbeSample>();
            grouping = new SimulatedChannelGrouping(this);
            Acquisition = new SimulatedAcquisition(this, new List<ProbeSample>(), default(DateTime), ClockModeValue.INTERNAL);
            Default();
        }

        internal string PackageName { get; set; }

        internal List<SimulatedChannelBit> Channels { get; private set; }

        /// <summary>
        /// Every sample the description file holds for this module.
        /// </summary>
        internal List<ProbeSample> Samples { get; private set; }

        internal SimulatedAcquisition Acquisition { get; private set; }

        /// <summary>
        /// Setting the name is the host's action; it raises UserNameChanged.
        /// </summary>
        public string UserName
        {
            get { return userName; }
            set
            {
                userName = value;
                if (UserNameChanged != null) UserNameChanged(this, EventArgs.Empty);
            }
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        public RunStateValue RunState
        {
            get { return runState; }
        }

        public string FileName
        {
            get { return Path.GetFileName(fileName); }
        }

        public string FilePath
        {
            get { return Path.GetDirectoryName(fileName); }
        }

        public bool IsReference
        {
            get { return false; }
        }

        public bool IsReadOnlySetup
        {
            get { return false; }
        }

        public bool IsDataAvailable
        {
            get { return Acquisition.Count > 0; }
        }

        public event EventHandler Defaulted;
        public event EventHandler UserNameChanged;
        public event EventHandler ValidityChanged;
        public event RunStateChangedHandler RunStateChanged;

        public IDetailedStatus GetDetailedStatus()
        {
            return this;
        }

        public IChannelGrouping GetChannelGroupingObject()
        {
            return grouping;
        }

        public IAcquisitionData GetAcquisitionDataObject()
        {
            return Acquisition;
        }

        public string GetSupportPackageName()
        {
            return PackageName;
        }

        /// <summary>
        /// The folder named after the package beside the description file.
        /// </summary>
        public string GetSupportPackagePath()
        {
            return Path.Combine(FilePath, PackageName);
        }

        public IClockMode GetClockModeObject()
        {
            return this;
        }

        public IThresholds GetThresholdsObject()
        {
            return this;
        }

        public IMemoryDepth GetMemoryDepthObject()
        {
            return this;
        }

        public IAcquireMode GetAcquireModeObject()
        {
            return this;
        }

        public IPhysicalModule[] PhysicalModuleArray
        {
            get { return new IPhysicalModule[] { new SimulatedPhysicalModule(PackageName, slot) }; }
        }

        /// <summary>
        /// Restores the settings the description file left and raises Defaulted.
        /// </summary>
        internal void Default()
        {
            userName = describedName;
            isEnabled = true;
            clockMode = ClockModeValue.INTERNAL;
            acquireMode = AcquireModeValue.Normal;
            memoryDepth = MaximumDepth;
            volts.Clear();
            foreach (SimulatedChannelBit channel in Channels)
            {
                channel.Name = "";
                channel.Polarity = PolarityValue.Positive;
            }
            grouping.Clear();
            if (Defaulted != null) Defaulted(this, EventArgs.Empty);
        }

        /// <summary>
        /// Acquires the first MemoryDepth samples as a new acquisition; the earlier one's record
        /// access objects become garbage.
        /// </summary>
        internal SimulatedAcquisition Acquire(DateTime date)
        {
            SetRunState(RunStateValue.STARTED);
            SimulatedAcquisition earlier = Acquisition;
            int count = (int)Math.Min(memoryDepth, Samples.Count);
            Acquisition = new SimulatedAcquisition(this, Samples.GetRange(0, count), date, clockMode);
            SetRunState(RunStateValue.TRIGGERED);
            SetRunState(RunStateValue.COMPLETE);
            if (ValidityChanged != null) ValidityChanged(this, EventArgs.Empty);
            earlier.MakeGarbage();
            return Acquisition;
        }

        /// <summary>
        /// The channel with this user name, else with this hardware name, else null.
        /// </summary>
        internal SimulatedChannelBit FindChannel(string name)
        {
            SimulatedChannelBit channel = Channels.Find(delegate(SimulatedChannelBit c) { return c.Name.Length > 0 && c.Name == name; });
            return channel ?? Channels.Find(delegate(SimulatedChannelBit c) { return c.HardwareName == name; });
        }

        private void SetRunState(RunStateValue state)
        {
            runState = state;
            if (RunStateChanged != null) RunStateChanged(this, new RunStateEventArgs());
        }

        /// <summary>
        /// The probe pods in channel order: each channel's name before ':'.
        /// </summary>
        private List<string> ProbePods()
        {
            List<string> pods = new List<string>();
            foreach (SimulatedChannelBit channel in Channels)
            {
                string pod = channel.HardwareName.Split(':')[0];
                if (!pods.Contains(pod)) pods.Add(pod);
            }
            return pods;
        }

        ClockModeValue[] IClockMode.SupportedClockModes
        {
            get
            {
                List<ClockModeValue> modes = new List<ClockModeValue>((ClockModeValue[])Enum.GetValues(typeof(ClockModeValue)));
                modes.Remove(ClockModeValue.EXTERNAL450);
                return modes.ToArray();
            }
        }

        ClockModeValue IClockMode.ClockMode
        {
            get { return clockMode; }
            set
            {
                if (value == ClockModeValue.EXTERNAL450) throw new ArgumentException("Clock mode " + value + " is not supported.");
                clockMode = value;
            }
        }

        int IThresholds.Length
        {
            get { return ProbePods().Count; }
        }

        string IThresholds.GetName(int index)
        {
            return ProbePods()[index];
        }

        void IThresholds.SetVolts(int index, double value)
        {
            volts[ProbePods()[index]] = value;
        }

        /// <summary>
        /// A pod whose threshold was not set since the last default is at 1.5 V.
        /// </summary>
        double IThresholds.GetVolts(int index)
        {
            double value;
            return volts.TryGetValue(ProbePods()[index], out value) ? value : DefaultVolts;
        }

        long IMemoryDepth.MemoryDepth
        {
            get { return memoryDepth; }
            set
            {
                if (value < MinimumDepth || value > MaximumDepth) throw new ArgumentOutOfRangeException("value", value, "Memory depth out of range.");
                memoryDepth = value;
            }
        }

        long IMemoryDepth.MaximumMemoryDepth
        {
            get { return MaximumDepth; }
        }

        long IMemoryDepth.MinimumMemoryDepth
        {
            get { return MinimumDepth; }
        }

        AcquireModeValue IAcquireMode.AcquireMode
        {
            get { return acquireMode; }
            set { acquireMode = value; }
        }

        bool IDetailedStatus.TimebaseStatusSupported(DataSetValue dataSet)
        {
            return dataSet == DataSetValue.Main;
        }

        RunStateValue IDetailedStatus.TimebaseRunState(DataSetValue dataSet)
        {
            return runState;
        }

        long IDetailedStatus.TimebaseSampleDepth(DataSetValue dataSet)
        {
            return dataSet == DataSetValue.Main ? Acquisition.Count : 0;
        }

        int IDetailedStatus.TimebaseTriggerPercent(DataSetValue dataSet)
        {
            return SimulatedAcquisition.TriggerPercent;
        }

        long IDetailedStatus.TimebaseTriggerPrefill(DataSetValue dataSet)
        {
            return dataSet == DataSetValue.Main ? Acquisition.Prefill : 0;
        }

        long IDetailedStatus.TimebaseTriggerPostfill(DataSetValue dataSet)
        {
            return dataSet == DataSetValue.Main ? Acquisition.Count - Acquisition.Prefill : 0;
        }
    }

    internal class SimulatedChannelBit : IChannelBit
    {
        internal SimulatedChannelBit(string hardwareName, int index)
        {
            HardwareName = hardwareName;
            Index = index;
            Name = "";
        }

        /// <summary>
        /// The channel's position in its module, and in each sample's bits.
        /// </summary>
        internal int Index { get; private set; }

        public PolarityValue Polarity { get; set; }

        public string Name { get; set; }

        public string HardwareName { get; private set; }

        public bool CanGroup
        {
            get { return true; }
        }

        public bool FromProbe
        {
            get { return true; }
        }
    }

    internal class SimulatedChannelGroup : IChannelGroup
    {
        private readonly SimulatedModule module;

        internal SimulatedChannelGroup(SimulatedModule module, string name)
        {
            this.module = module;
            Name = name;
            Channels = new SimulatedChannelBit[0];
        }

        /// <summary>
        /// The group's channels, the most significant first.
        /// </summary>
        internal SimulatedChannelBit[] Channels { get; private set; }

        public string Name { get; set; }

        /// <summary>
        /// A comma list of channel user or hardware names; an unknown name changes nothing.
        /// </summary>
        public string BitsAssigned
        {
            set
            {
                List<SimulatedChannelBit> channels = new List<SimulatedChannelBit>();
                foreach (string part in value.Split(','))
                {
                    string name = part.Trim();
                    if (name.Length == 0) continue;
                    SimulatedChannelBit channel = module.FindChannel(name);
                    if (channel == null) throw new ArgumentException("Unknown channel " + name + ".");
                    channels.Add(channel);
                }
                Channels = channels.ToArray();
            }
        }

        public short NumberOfBits
        {
            get { return (short)Channels.Length; }
        }

        public IChannelBit BitOfGroup(short index)
        {
            return Channels[index];
        }

        public decimal TimeOffset
        {
            get { return 0; }
        }
    }

    internal class SimulatedChannelGrouping : IChannelGrouping
    {
        private readonly SimulatedModule module;
        private readonly List<SimulatedChannelGroup> groups = new List<SimulatedChannelGroup>();

        internal SimulatedChannelGrouping(SimulatedModule module)
        {
            this.module = module;
        }

        public ArrayList Groups
        {
            get { return new ArrayList(groups); }
        }

        public ArrayList Bits
        {
            get { return new ArrayList(module.Channels); }
        }

        public event ObjectEventHandler GroupsChanged;

        public IChannelGroup CreateGroup(string name)
        {
            return new SimulatedChannelGroup(module, name);
        }

        public void AddGroup(IChannelGroup group)
        {
            groups.Add((SimulatedChannelGroup)group);
            if (GroupsChanged != null) GroupsChanged(this, new ObjectEventArgs());
        }

        public void RemoveGroup(string name)
        {
            SimulatedChannelGroup group = Find(name);
            if (group == null) throw new ArgumentException("Unknown group " + name + ".");
            groups.Remove(group);
            if (GroupsChanged != null) GroupsChanged(this, new ObjectEventArgs());
        }

        internal SimulatedChannelGroup Find(string name)
        {
            return groups.Find(delegate(SimulatedChannelGroup g) { return g.Name == name; });
        }

        internal void Clear()
        {
            groups.Clear();
        }
    }

    internal class SimulatedPhysicalModule : IPhysicalInternalModule
    {
        internal SimulatedPhysicalModule(string modelName, int slot)
        {
            ModelName = modelName;
            Slot = slot;
        }

        public string ModelName { get; private set; }

        public string FirmwareVersion
        {
            // This stub reports the same fixed text for every module, whereas a real module
            // reports the firmware it runs.
            get { return "stand-in firmware 1.0"; }
        }

        public int Slot { get; private set; }

        public int MainframeNumber
        {
            // Every physical module reports mainframe 1 in this stub, whereas a real analyzer with
            // several mainframes reports the mainframe that holds the module.
            get { return 1; }
        }
    }
}
