// Stand-in for the logic analyzer's programming interface (namespace Tektronix.LogicAnalyzer.TpiNet):
// the types and members that src/ calls, no others. The simulated analyzer behind them is in
// SimulatedTlaSystem.cs, SimulatedModule.cs and SimulatedAcquisition.cs.
using System;
using System.Collections;
using Tektronix.LogicAnalyzer.Common;

namespace Tektronix.LogicAnalyzer.TpiNet
{
    public enum ClockModeValue
    {
        INTERNAL, INTERNAL_2X, INTERNAL_4X, EXTERNAL, EXTERNAL_2X, EXTERNAL_4X, SOURCE_SYNC, CUSTOM, EXTERNAL450
    }

    public enum StatusBitsModeValue
    {
        CURRENT_TRIGGER_STATE, NEXT_TRIGGER_STATE, CURRENT_CLOCKING_STATE, NEXT_CLOCKING_STATE, CLOCKING_GROUP_VALID
    }

    public enum AcquireModeValue { Normal, Block, Glitches, SetupHold }

    public enum SaveDataOptions { ALL_ACQUISITIONS_SINGLE_FILE }

    public class SystemCollectionEventArgs : EventArgs
    {
    }

    public class RunStateEventArgs : EventArgs
    {
    }

    public class ObjectEventArgs : EventArgs
    {
    }

    public class RepetitiveStopArgs : EventArgs
    {
    }

    public delegate void CollectionChangedHandler(object sender, SystemCollectionEventArgs e);

    public delegate void RunStateChangedHandler(object sender, RunStateEventArgs e);

    public delegate void ObjectEventHandler(object sender, ObjectEventArgs e);

    public delegate void RepetitiveStopHandler(object sender, RepetitiveStopArgs e);

    /// <summary>
    /// A remoter passes an analyzer event on to its own subscribers.
    /// </summary>
    public class EventRemoter
    {
        public event EventHandler RemoteEventOccurred;

        public void OnRemoteEvent(object sender, EventArgs e)
        {
            if (RemoteEventOccurred != null) RemoteEventOccurred(sender, e);
        }
    }

    public class CollectionChangedRemoter
    {
        public event CollectionChangedHandler RemoteEventOccurred;

        public void OnRemoteEvent(object sender, SystemCollectionEventArgs e)
        {
            if (RemoteEventOccurred != null) RemoteEventOccurred(sender, e);
        }
    }

    public class RunStateChangedRemoter
    {
        public event RunStateChangedHandler RemoteEventOccurred;

        public void OnRemoteEvent(object sender, RunStateEventArgs e)
        {
            if (RemoteEventOccurred != null) RemoteEventOccurred(sender, e);
        }
    }

    public class ObjectEventRemoter
    {
        public event ObjectEventHandler RemoteEventOccurred;

        public void OnRemoteEvent(object sender, ObjectEventArgs e)
        {
            if (RemoteEventOccurred != null) RemoteEventOccurred(sender, e);
        }
    }

    public class RepetitiveStopRemoter
    {
        public event RepetitiveStopHandler RemoteEventOccurred;

        public void OnRemoteEvent(object sender, RepetitiveStopArgs e)
        {
            if (RemoteEventOccurred != null) RemoteEventOccurred(sender, e);
        }
    }

    public interface ITlaSystem
    {
        string SWVersion { get; }
        ArrayList DataSources { get; }
        decimal GetSystemTriggerTime();
        ITlaRunControl RunControl { get; }
        event EventHandler Defaulted;
        event CollectionChangedHandler DataSourcesChanged;
        void SaveSystem(string fileName, string comment, SaveDataOptions options);
    }

    public interface ITlaPlugInSupport
    {
        ITlaSystem System { get; }
    }

    public interface ITlaRunControl
    {
        bool IsRepetitive { get; set; }
        bool IsRunning { get; }
        int RunCount { get; }
        void Run();
        void Stop();
        event EventHandler RunStarted;
        event EventHandler RunCompleted;
        event EventHandler RepetitiveIterationStopped;
        event RepetitiveStopHandler RepetitiveRunStopped;
    }

    public interface IModule : IStandardDataSource
    {
        bool IsEnabled { get; set; }
        RunStateValue RunState { get; }
        string UserName { get; }
        string FileName { get; }
        string FilePath { get; }
        bool IsReference { get; }
        bool IsReadOnlySetup { get; }
        bool IsDataAvailable { get; }
        IDetailedStatus GetDetailedStatus();
        IChannelGrouping GetChannelGroupingObject();
        IAcquisitionData GetAcquisitionDataObject();
        event EventHandler Defaulted;
        event EventHandler UserNameChanged;
        event EventHandler ValidityChanged;
        event RunStateChangedHandler RunStateChanged;
    }

    public interface ILAModule : IModule
    {
        string GetSupportPackageName();
        string GetSupportPackagePath();
        IClockMode GetClockModeObject();
        IThresholds GetThresholdsObject();
        IMemoryDepth GetMemoryDepthObject();
        IAcquireMode GetAcquireModeObject();
        IPhysicalModule[] PhysicalModuleArray { get; }
    }

    public interface IDetailedStatus
    {
        bool TimebaseStatusSupported(DataSetValue dataSet);
        RunStateValue TimebaseRunState(DataSetValue dataSet);
        long TimebaseSampleDepth(DataSetValue dataSet);
        int TimebaseTriggerPercent(DataSetValue dataSet);
        long TimebaseTriggerPrefill(DataSetValue dataSet);
        long TimebaseTriggerPostfill(DataSetValue dataSet);
    }

    public interface IChannelGrouping
    {
        ArrayList Groups { get; }
        ArrayList Bits { get; }
        event ObjectEventHandler GroupsChanged;
        IChannelGroup CreateGroup(string name);
        void AddGroup(IChannelGroup group);
        void RemoveGroup(string name);
    }

    public interface IClockMode
    {
        ClockModeValue[] SupportedClockModes { get; }
        ClockModeValue ClockMode { get; set; }
    }

    public interface IMemoryDepth
    {
        long MemoryDepth { get; set; }
        long MaximumMemoryDepth { get; }
        long MinimumMemoryDepth { get; }
    }

    public interface IAcquireMode
    {
        AcquireModeValue AcquireMode { get; set; }
    }

    public interface IThresholds
    {
        int Length { get; }
        string GetName(int index);
        void SetVolts(int index, double volts);
        double GetVolts(int index);
    }

    public interface IPhysicalModule
    {
        string ModelName { get; }
        string FirmwareVersion { get; }
    }

    public interface IPhysicalInternalModule : IPhysicalModule
    {
        int Slot { get; }
        int MainframeNumber { get; }
    }

    public interface ILAAcquisitionData : IAcquisitionData
    {
        ClockModeValue ClockMode { get; }
        StatusBitsModeValue StatusBitsMode { get; }
    }

    /// <summary>
    /// The form a plug-in shows inside the analyzer's application; here a plain form.
    /// </summary>
    public class TlaForm : System.Windows.Forms.Form
    {
    }
}
