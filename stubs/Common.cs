// Stand-in for the logic analyzer's programming interface (namespace Tektronix.LogicAnalyzer.Common):
// the types and members that src/ calls, no others. The simulated analyzer behind them is in
// SimulatedTlaSystem.cs, SimulatedModule.cs and SimulatedAcquisition.cs.
using System;

namespace Tektronix.LogicAnalyzer.Common
{
    public enum DataSetValue { Main, MagniVu, Violation, Invalid, Compare }

    public enum RunStateValue { IDLE, READY, STARTED, ARMED, TRIGGERED, COMPLETE }

    public enum TriggerReasonValue { NoTrigger, ModuleTrigger, SystemTrigger, UnknownTrigger }

    public enum PolarityValue { Positive, Negative }

    public interface IDataSource
    {
    }

    public interface IStandardDataSource : IDataSource
    {
    }

    public interface IChannelBit
    {
        PolarityValue Polarity { get; set; }
        string Name { get; set; }
        string HardwareName { get; }
        bool CanGroup { get; }
        bool FromProbe { get; }
    }

    public interface IChannelGroup
    {
        string Name { get; set; }
        string BitsAssigned { set; }
        short NumberOfBits { get; }
        IChannelBit BitOfGroup(short index);
        decimal TimeOffset { get; }
    }

    public interface IAcquisitionData
    {
        DateTime AcquisitionDate { get; }
        TriggerReasonValue TriggerReason { get; }
        decimal SystemTriggerTime { get; }
        decimal FrameTimeOffset { get; }
        decimal TimeOffset { get; set; }
        decimal CorrelationTimeOffset { get; }
        decimal GetTimestamp(long sample, DataSetValue dataSet);
        bool IsDataSetSupported(DataSetValue dataSet);
        IRecordAccess CreateRecordAccessObject();
    }

    public interface IRecordAccess : IDisposable
    {
        bool Polarize { get; set; }
        DataSetValue DataSet { get; set; }
        string StringSeparator { get; set; }
        string TimestampGroupName { get; }
        decimal RawTimestampMultiplier { get; }
        bool IsGarbage { get; }
        bool IsValid { get; }
        bool IsDataSetSupported(DataSetValue dataSet);
        long NumberOfRecords(DataSetValue dataSet);
        void FormatRaw();
        void FormatLogical(string[] groupNames);
        object GetByteRecords(long start, int count);
        object GetByteRecords(long start, int count, ref int bytesPerRecord);
        string[] GetStringRecords(long start, int count);
        event EventHandler ValidityChanged;
    }
}
