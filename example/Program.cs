/*
 * Walks one acquisition of a channel group sample by sample and turns its value changes into
 * statistics. After the modules are listed, the group is built on the first module and a run is
 * requested. A SequentialTPIQuery and the same module's AcquisitionData then supply the value and
 * timestamp for each index. Each change from the previous sample feeds a StatisticalSummary and a
 * four-part UtilizationSummary, which are printed after the query is disposed.
 */
using System;
using Nexus.TPI;

namespace Nexus.TPI.Example
{
    /// <summary>
    /// Connects to the analyzer that TpiNetRemoteClient.config in the working folder describes,
    /// groups channels of its first module, runs once and summarizes the group's activity.
    /// Usage: Example.exe [channel ...]   (all channels of the first module when none are named)
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            TLA tla = new TLA();
            Console.WriteLine("Version: " + tla.Version);
            foreach (LAModule module in tla.GetLAModules())
            {
                Console.Write("Module " + module.UserName + ", support package " + module.GetSupportPackageName() + ", physical modules:");
                foreach (PhysicalModule physical in module.PhysicalModules)
                {
                    Console.Write(" " + physical.Name + " (mainframe " + physical.MainFrameNumber + ", slot " + physical.Slot + ")");
                }
                Console.WriteLine();
            }

            LAModule first = tla.GetLAModules()[0];
            ChannelGroup group = new ChannelGroup(first, "Example");
            // Named channels are joined into one comma list, so the arguments D0 D1 become
            // "D0,D1"; with no arguments, every channel of the module is assigned. A false result
            // ends the program with exit code 1 before any run.
            bool assigned = args.Length > 0 ? group.AssignChannels(string.Join(",", args)) : group.AssignChannels(first.GetAllChannels());
            if (!assigned)
            {
                Console.WriteLine("No such channel among: " + string.Join(" ", args));
                return 1;
            }

            // The run comes before the data, the query and the timestamps are taken, so all of
            // them read the acquisition this run makes.
            tla.LARunControl.RequestRun();
            AcquisitionData data = first.GetAcquisitionData();
            SequentialTPIQuery query = new SequentialTPIQuery(first, DataSetValue.Main, group);
            decimal firstTime = data.GetTimestamp(0, DataSetValue.Main);
            // The last index is query.Length - 1, so the first and last timestamps span every
            // sample the loop visits and bound the utilization range.
            decimal lastTime = data.GetTimestamp(query.Length - 1, DataSetValue.Main);
            StatisticalSummary statistics = new StatisticalSummary(group.Name);
            statistics.TotalNumberOfSamples = query.Length;
            UtilizationSummary utilization = new UtilizationSummary(4, firstTime, lastTime, group.Name);

            Console.WriteLine("Group " + group.Name + " (" + group.NumberOfChannels + " channels), " + query.Length + " samples:");
            // While previous is still null the first sample is never counted, so the values 3, 3,
            // 5, 5, 2 give changes at samples 2 and 4 only.
            Number previous = null;
            for (long i = 0; i < query.Length; i++)
            {
                Number value = query[i];
                decimal time = data.GetTimestamp(i, DataSetValue.Main);
                Console.WriteLine(i + "\t" + time + " s\t" + value.ToDecimalString());
                // A change is recorded at the later sample's index and time.
                if (previous != null && !value.Equals(previous))
                {
                    statistics.ActivityAt(group.Name, i, time);
                    utilization.Increment(group.Name, time);
                }
                previous = value;
            }
            query.Dispose();

            // Index 0 is passed to every summary query, since both summaries were fed the single
            // group name.
            TimeDifference minimum = statistics.GetMinimum(0);
            TimeDifference maximum = statistics.GetMaximum(0);
            Console.WriteLine("Changes: " + statistics.TotalNumberOfOccurences(0) + ", share of samples " + statistics.GetPercentOfTotalActivity(0));
            Console.WriteLine("Time between changes: minimum " + minimum.Value + " s (samples " + minimum.FirstSampleNumber + " to " + minimum.SecondSampleNumber
                + "), maximum " + maximum.Value + " s (samples " + maximum.FirstSampleNumber + " to " + maximum.SecondSampleNumber
                + "), average " + statistics.GetAverage(0) + " s, standard deviation " + statistics.GetStandardDeviation(0) + " s");
            Console.Write("Changes per quarter of the acquisition:");
            foreach (long count in utilization.Results(0))
            {
                Console.Write(" " + count);
            }
            Console.WriteLine();
            return 0;
        }
    }
}
