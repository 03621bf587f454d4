/*
 * Checks what the wrapper reports after one simulated run: the metadata of the acquisition,
 * group-formatted record access and the block-wise sequential query. Each test connects from the
 * shared description file, may build channel groups, calls LARunControl.RequestRun and then reads
 * results. Expected values come from Analyzer.Time and Analyzer.Value, which read the sample lines
 * of LA 1 straight from that same file. In those values, bit position 0 is A0:0, positions 0 to 11
 * hold A0:0 through A1:3, and positions 32 and 33 hold CK0 and CK1.
 */
using System;
using System.Linq;
using Xunit;

namespace Nexus.TPI.Tests
{
    public class AcquisitionTests
    {
        [Fact]
        public void AcquisitionDataDescribesTheRun()
        {
            TLA tla = Analyzer.Connect();
            LAModule module = tla.GetLAModules()[0];
            // The clock mode is set before the run because the assertion on data.ClockMode below
            // expects this value.
            module.ClockMode = ClockModeValue.SOURCE_SYNC;
            // Taken before the run so that InRange can bracket data.Date between this moment and
            // the moment after the run.
            DateTime before = DateTime.Now;
            tla.LARunControl.RequestRun();

            Assert.IsType<LAAcquisitionData>(module.GetAcquisitionData());
            LAAcquisitionData data = module.GetLAAcquisitionData();
            Assert.InRange(data.Date, before, DateTime.Now);
            Assert.Equal(TriggerReasonValue.ModuleTrigger, data.TriggerReason);
            Assert.Equal(ClockModeValue.SOURCE_SYNC, data.ClockMode);
            Assert.Equal(StatusBitsModeValue.CURRENT_TRIGGER_STATE, data.StatusBitsMode);
            // The run gives eight Main records. MagniVu is unsupported, so it reports zero records
            // instead of failing.
            Assert.Equal(8, data.NumberOfRecords(DataSetValue.Main));
            Assert.Equal(0, data.NumberOfRecords(DataSetValue.MagniVu));
            Assert.False(data.IsDataSetSupported(DataSetValue.MagniVu));

            // Absolute timestamps are the time field of the sample line. Relative ones are the
            // difference from the previous record, and record 0 has no previous record, so it
            // gives 0.
            Assert.Equal(Analyzer.Time(3), data.GetTimestamp(3, DataSetValue.Main));
            Assert.Equal(Analyzer.Time(4) - Analyzer.Time(3), data.GetTimestampRelative(4, DataSetValue.Main));
            Assert.Equal(0m, data.GetTimestampRelative(0, DataSetValue.Main));
            // TimeOffset is added to every absolute timestamp, so 0.5 moves record 3 to Time(3) +
            // 0.5.
            data.TimeOffset = 0.5m;
            Assert.Equal(Analyzer.Time(3) + 0.5m, data.GetTimestamp(3, DataSetValue.Main));
        }

        [Fact]
        public void RecordAccessReadsGroupsUntilTheNextRun()
        {
            TLA tla = Analyzer.Connect();
            LAModule module = tla.GetLAModules()[0];
            // Wide covers bit positions 0 to 11 and Clock covers positions 32 and 33, which is why
            // the loop below reads Value(r, 0, 12) and Value(r, 32, 2).
            new ChannelGroup(module, "Wide").AssignChannels("A0:0,A0:1,A0:2,A0:3,A0:4,A0:5,A0:6,A0:7,A1:0,A1:1,A1:2,A1:3");
            new ChannelGroup(module, "Clock").AssignChannels("CK0,CK1");
            tla.LARunControl.RequestRun();
            RecordAccess access = module.GetAcquisitionData().GetRecordAccess();
            bool validityChanged = false;
            // Subscribed before the second run so that the flag records the invalidation that run
            // causes.
            access.ValidityChanged += (s, e) => validityChanged = true;

            Assert.Equal(8, access.NumberOfRecords(DataSetValue.Main));
            Assert.Equal(DataSetValue.Main, access.DataSet);
            Assert.True(access.FormatLogical(new[] { "Wide", "Clock" }));
            // Ten records are asked for from record 5, but only 5, 6 and 7 exist, so three rows
            // come back. Wide needs two bytes for 12 bits and Clock one, so there are three
            // columns.
            byte[,] records = access.GetByteRecords(5, 10);
            string[] strings = access.GetStringRecords(5, 10);
            Assert.Equal(3, records.GetLength(0));
            Assert.Equal(3, records.GetLength(1));
            for (int r = 0; r < 3; r++)
            {
                ulong wide = Analyzer.Value(5 + r, 0, 12), clock = Analyzer.Value(5 + r, 32, 2);
                // Bytes are big-endian within a group: a Wide value of 0xABC comes back as 0x0A,
                // 0xBC. Strings use one hex digit per four bits, three for Wide and one for Clock,
                // joined by a comma.
                Assert.Equal(wide, (ulong)(records[r, 0] << 8 | records[r, 1]));
                Assert.Equal(clock, records[r, 2]);
                Assert.Equal(wide.ToString("X3") + "," + clock.ToString("X1"), strings[r]);
            }
            // One unknown group name makes the whole logical format fail.
            Assert.False(access.FormatLogical(new[] { "Wide", "None" }));

            // CK1 is the lower of the two Clock bits, so negative polarity flips bit 0 of the
            // Clock byte. Turning Polarize off restores the raw value.
            module.GetChannelByHardwareName("CK1").Polarity = Channel.PolarityValue.Negative;
            Assert.Equal(Analyzer.Value(5, 32, 2) ^ 1, access.GetByteRecords(5, 1)[0, 2]);
            access.Polarize = false;
            Assert.Equal(Analyzer.Value(5, 32, 2), access.GetByteRecords(5, 1)[0, 2]);
            access.StringSeparator = "|";
            Assert.Contains("|", access.GetStringRecords(0, 1)[0]);
            // Raw format ignores groups and packs all 34 channels into five bytes per record (34 /
            // 8 rounded up).
            access.FormatRaw();
            Assert.Equal(5, access.GetByteRecords(0, 1).GetLength(1));

            Assert.True(access.IsValid);
            // A new run leaves the old access object garbage and invalid, and raises its
            // ValidityChanged event.
            tla.LARunControl.RequestRun();
            Assert.True(access.IsGarbage);
            Assert.False(access.IsValid);
            Assert.True(validityChanged);
            access.Dispose();
        }

        [Fact]
        public void SequentialQueryReadsEachGroupAcrossBlocks()
        {
            TLA tla = Analyzer.Connect();
            LAModule module = tla.GetLAModules()[0];
            // The groups are 3, 8 and 34 channels wide. The 34-bit group does not fit one element,
            // so its Number has two.
            ChannelGroup three = new ChannelGroup(module, "Three");
            three.AssignChannels("A0:0,A0:1,A0:2");
            ChannelGroup eight = new ChannelGroup(module, "Eight");
            eight.AssignChannels("A1:0,A1:1,A1:2,A1:3,A1:4,A1:5,A1:6,A1:7");
            ChannelGroup all = new ChannelGroup(module, "All");
            all.AssignChannels(module.GetAllChannels());
            tla.LARunControl.RequestRun();

            // Columns 0 to 2 follow the order of the groups passed in. Column 3, one past them,
            // returns the sample timestamp as a Number.
            SequentialTPIQuery query = new SequentialTPIQuery(module, DataSetValue.Main, three, eight, all);
            // Samples are fetched three at a time. The loop reads 0 to 7, so the last block starts
            // at sample 6, as FirstSampleInMemory shows afterwards.
            query.SamplesPerRequest = 3;
            Assert.Equal(8, query.Length);
            for (int i = 0; i < query.Length; i++)
            {
                Assert.Equal(Analyzer.Value(i, 0, 3), query[0, i].ValueLong);
                Assert.Equal(Analyzer.Value(i, 8, 8), query[1, i].ValueLong);
                Number wide = query[2, i];
                Assert.Equal(2, wide.Value.Length);
                Assert.Equal(Analyzer.Value(i, 0, 34), wide.ValueLong);
            }
            Assert.Equal(6, query.FirstSampleInMemory);
            Assert.Equal(new Number(Analyzer.Time(5)).Value, query[3, 5].Value);

            // SetGroup accepts a name, a group or an index and picks the column the one-argument
            // indexer reads. Reading sample 1 after block 6 refetches starting at sample 1, not at
            // a multiple of three.
            query.SetGroup("Eight");
            Assert.Equal(Analyzer.Value(1, 8, 8), query[1].ValueLong);
            Assert.Equal(1, query.FirstSampleInMemory);
            query.SetGroup(all);
            Assert.Equal(Analyzer.Value(2, 0, 34), query[2].ValueLong);
            query.SetGroup(0);
            Assert.Equal(Analyzer.Value(2, 0, 3), query[2].ValueLong);
            // An unknown group name gives an empty Value instead of an exception.
            query.SetGroup("no such group");
            Assert.Empty(query[1].Value);
            query.Dispose();

            // A query on the unsupported MagniVu set has no samples.
            Assert.Equal(0, new SequentialTPIQuery(module, DataSetValue.MagniVu, three).Length);
        }
    }
}
