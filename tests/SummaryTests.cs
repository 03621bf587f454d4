/*
 * Feeds timed activities into statistical and utilization summaries and checks what they derive,
 * then runs a multi-acquisition summary that keeps each group's minimum and maximum across
 * acquisitions, writes capture files and a serialized summary, and keeps working with an unusable
 * path. Progress reporting in whole percent is checked last. Groups are indexed in constructor
 * order, A as 0 and B as 1.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Tektronix.LogicAnalyzer.TpiNet;
using Xunit;

namespace Nexus.TPI.Tests
{
    public class SummaryTests
    {
        [Fact]
        public void StatisticalSummaryMeasuresTimeBetweenActivities()
        {
            StatisticalSummary summary = new StatisticalSummary("A", "B");
            summary.TotalNumberOfSamples = 100;
            summary.ActivityAt("A", 0, 0m);
            summary.ActivityAt("A", 10, 1m);
            summary.ActivityAt("A", 40, 4m);
            summary.ActivityAt("B", 5, 0.5m);

            // A's times 0, 1, 4 give gaps of 1 (samples 0 to 10) and 3 (samples 10 to 40).
            TimeDifference minimum = summary.GetMinimum(0), maximum = summary.GetMaximum(0);
            Assert.Equal(new object[] { 1m, 0L, 10L }, new object[] { minimum.Value, minimum.FirstSampleNumber, minimum.SecondSampleNumber });
            Assert.Equal(new object[] { 3m, 10L, 40L }, new object[] { maximum.Value, maximum.FirstSampleNumber, maximum.SecondSampleNumber });
            Assert.Equal(2m, summary.GetAverage(0));
            // Gaps 1 and 3 around the mean 2 give 1.0, the population form; the sample form would
            // give about 1.414.
            Assert.Equal(1.0, summary.GetStandardDeviation(0), 9);
            // Occurrences count the three activities, not the two gaps.
            Assert.Equal(3, summary.TotalNumberOfOccurences(0));
            // Three occurrences out of 100 samples, given as a fraction.
            Assert.Equal(0.03, summary.GetPercentOfTotalActivity(0), 9);

            Assert.Equal(1, summary.TotalNumberOfOccurences(1));
            // B has one activity and so no gap; minimum, average and deviation report -1.
            Assert.Equal(-1m, summary.GetMinimum(1).Value);
            Assert.Equal(-1m, summary.GetAverage(1));
            Assert.Equal(-1.0, summary.GetStandardDeviation(1));

            summary.ResetActivityState();
            summary.ActivityAt("A", 90, 100m);
            // After the reset the new activity forms no gap with the one at time 4, which would be
            // 96, yet the earlier maximum and count are kept.
            Assert.Equal(3m, summary.GetMaximum(0).Value);
            Assert.Equal(4, summary.TotalNumberOfOccurences(0));
        }

        [Fact]
        public void UtilizationSummaryCountsPerBucket()
        {
            // Four buckets over 0 to 1, each 0.25 wide.
            UtilizationSummary summary = new UtilizationSummary(4, 0m, 1m, "A", "B");
            foreach (decimal time in new[] { 0.1m, 0.3m, 0.6m, 1.0m })
            {
                // 0.1, 0.3, 0.6 and 1.0 fall in buckets 0 to 3; the end time 1.0 goes to the last
                // bucket.
                summary.Increment("A", time);
            }
            summary.Increment("B", 0.6m);
            summary.Increment("B", 0.7m);

            Assert.Equal(new object[] { 1L, 1L, 1L, 1L }, summary.Results("A").ToArray());
            Assert.Equal(new object[] { 0L, 0L, 2L, 0L }, summary.Results("B").ToArray());
            // Indexed by group, then bucket: B's two hits in bucket 2.
            Assert.Equal(2L, summary.Counts[1, 2]);
            Assert.Equal(2, summary.MaxValue);
            Assert.Equal(3, summary.TimestampToCountLocation(0.9m));
            // An unknown group gives an empty result.
            Assert.Empty(summary.Results("C"));
            Assert.Equal(new object[] { "A", "B" }, summary.GroupNamesAsCollection.ToArray());
        }

        [Fact]
        public void MultipleAcquisitionSummaryKeepsRecordsAndSaves()
        {
            TLA tla = Analyzer.Connect();
            tla.LARunControl.RequestRun();
            string folder = Analyzer.TempFolder();
            MultipleAcquisitionSummary multiple = new MultipleAcquisitionSummary(tla);
            multiple.Path = new FileInfo(Path.Combine(folder, "summary.bin"));

            // Gaps per acquisition: first A 5, 10 and B none; second A 3, 12 and B 2, 4; third A
            // 4, 4 and B none.
            StatisticalSummary first = Statistics(new[] { 0m, 5m, 15m }, new[] { 1m });
            multiple.AddAcquisitionResults(first, new UtilizationSummary(2, 0m, 20m, "A", "B"));
            StatisticalSummary second = Statistics(new[] { 0m, 3m, 15m }, new[] { 0m, 2m, 6m });
            UtilizationSummary secondUtilization = new UtilizationSummary(2, 0m, 20m, "A", "B");
            multiple.AddAcquisitionResults(second, secondUtilization);
            multiple.AddAcquisitionResults(Statistics(new[] { 0m, 4m, 8m }, new decimal[0]), new UtilizationSummary(2, 0m, 20m, "A", "B"));

            // One minimum and one maximum per group remain; acquisition 1, counting from 0, holds
            // all four, since the third beats none of them.
            Assert.Equal(new[] { "A MINIMUM 3 1", "A MAXIMUM 12 1", "B MINIMUM 2 1", "B MAXIMUM 4 1" },
                multiple.Items.Cast<MultipleAcquisitionItem>().Select(i => i.Group + " " + i.ValueType + " " + i.Value + " " + i.AcquisitionNumber));
            Assert.Same(second, multiple.GetStatistics(1));
            Assert.Same(secondUtilization, multiple.GetUtilization(1));

            // The acquisition holding the records was written as 1.tla; the third, which set no
            // record, left no 2.tla.
            Assert.True(File.Exists(Path.Combine(folder, "1.tla")));
            Assert.False(File.Exists(Path.Combine(folder, "2.tla")));
            Assert.Equal(2, RemoteTlaSystem.Connect(Path.Combine(folder, "1.tla")).DataSources.Count);
            MultipleAcquisitionSummary saved;
            using (FileStream stream = File.OpenRead(multiple.Path.FullName))
            {
                // The file read back reflects all three acquisitions.
                saved = (MultipleAcquisitionSummary)new BinaryFormatter().Deserialize(stream);
            }
            Assert.Equal(3, saved.TotalAcquisitionCount);
            Assert.Equal(multiple.Items.Cast<MultipleAcquisitionItem>().Select(i => i.Value), saved.Items.Cast<MultipleAcquisitionItem>().Select(i => i.Value));

            multiple.Reset();
            Assert.Empty(multiple.Items);
            Assert.Equal(0, multiple.TotalAcquisitionCount);

            MultipleAcquisitionSummary unsaved = new MultipleAcquisitionSummary(tla);
            unsaved.AddAcquisitionResults(first, new UtilizationSummary(2, 0m, 20m, "A", "B"));
            // The path points into a folder the test never creates, yet the next add still counts
            // and keeps its results.
            unsaved.Path = new FileInfo(Path.Combine(folder, "missing", "summary.bin"));
            unsaved.AddAcquisitionResults(second, secondUtilization);
            Assert.Equal(2, unsaved.TotalAcquisitionCount);
            Assert.Same(second, unsaved.GetStatistics(1));
        }

        [Fact]
        public void ProgressIsReportedInWholePercent()
        {
            Progress progress = new Progress();
            int reported = -1;
            progress.OnProgressUpdate += percent => reported = percent;
            progress.Report(2, 3);
            // 2 of 3 is 66.67 percent, reported as 66: the fraction is cut, not rounded.
            Assert.Equal(66, reported);
            progress.Complete();
            Assert.Equal(100, reported);
        }

        /// <summary>
        /// Activities of group A and B at the given times, one sample per unit of time.
        /// </summary>
        private static StatisticalSummary Statistics(decimal[] a, decimal[] b)
        {
            StatisticalSummary statistics = new StatisticalSummary("A", "B");
            foreach (decimal time in a)
            {
                // The time doubles as the sample number.
                statistics.ActivityAt("A", (long)time, time);
            }
            foreach (decimal time in b)
            {
                statistics.ActivityAt("B", (long)time, time);
            }
            return statistics;
        }

        /// <summary>
        /// Exposes the protected progress calls of ThreadedProgress so the test can drive them.
        /// </summary>
        private class Progress : ThreadedProgress
        {
            public void Report(long done, long total)
            {
                UpdateProgress(done, total);
            }

            public void Complete()
            {
                CompletedProgress();
            }
        }
    }
}
