/*
 * Checks that LAModule settings written through the wrapper read back from the simulated module
 * and that per-data-set status reflects a completed run. It also covers channel and group
 * handling: lookups by hardware or user name, failed assignments, removal and the GroupsChanged
 * notification.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace Nexus.TPI.Tests
{
    public class ModuleTests
    {
        [Fact]
        public void SettingsReachTheModule()
        {
            TLA tla = Analyzer.Connect();
            LAModule module = tla.GetLAModules()[0];
            module.IsEnabled = false;
            Assert.False(module.IsEnabled);

            ClockModeValue[] supported = module.GetSupportedClockModes();
            // Every mode the module lists as supported must round-trip, while EXTERNAL450 is
            // absent from that list.
            foreach (ClockModeValue mode in supported)
            {
                Assert.True(module.IsClockModeSupported(mode));
                module.ClockMode = mode;
                Assert.Equal(mode, module.ClockMode);
            }
            Assert.False(module.IsClockModeSupported(ClockModeValue.EXTERNAL450));
            foreach (LAModule.AcquireModeValue mode in Enum.GetValues(typeof(LAModule.AcquireModeValue)))
            {
                module.AcquireMode = mode;
                Assert.Equal(mode, module.AcquireMode);
            }
            // A fresh module starts at its maximum memory depth.
            Assert.Equal(module.MemoryDepthMaximum, module.MemoryDepth);
            module.MemoryDepth = module.MemoryDepthMinimum;
            Assert.Equal(module.MemoryDepthMinimum, module.MemoryDepth);

            // Thresholds are set per group: the four data pods and each clock channel.
            Assert.Equal(new[] { "A0", "A1", "A2", "A3", "CK0", "CK1" }, module.GetThresholdSettingsGroups());
            double volts = 0;
            Assert.True(module.SetThreshold("A1", 0.8));
            Assert.True(module.GetThreshold("A1", ref volts));
            Assert.Equal(0.8, volts);
            // An unknown group returns false and leaves the ref argument untouched, so volts keeps
            // 0.8.
            Assert.False(module.SetThreshold("Z9", 2.0));
            Assert.False(module.GetThreshold("Z9", ref volts));
            Assert.Equal(0.8, volts);

            PhysicalModule physical = module.PhysicalModules.Single();
            Assert.Equal(new object[] { "P6860", 1, 1 }, new object[] { physical.Name, physical.Slot, physical.MainFrameNumber });
            Assert.Equal("P6860", module.GetSupportPackageName());
            Assert.Equal(Path.GetFileName(Analyzer.ConfigPath), module.FileName);
            Assert.False(module.IsDataAvailable);
        }

        [Fact]
        public void DataSetStatusFollowsTheRun()
        {
            TLA tla = Analyzer.Connect();
            LAModule module = tla.GetLAModules()[0];
            // A module that has not run yet reports IDLE.
            Assert.Equal(Module.RunStateValue.IDLE, module.RunState);
            tla.LARunControl.RequestRun();

            Assert.Equal(Module.RunStateValue.COMPLETE, module.DataSetRunState(DataSetValue.Main));
            Assert.True(module.IsDataAvailable);
            Assert.True(module.IsDataSetSupported(DataSetValue.Main));
            Assert.False(module.IsDataSetSupported(DataSetValue.MagniVu));
            Assert.Equal(8, module.DataSetSampleDepth(DataSetValue.Main));
            // A 50 percent trigger on eight samples gives a prefill of 4 and a postfill of 4. The
            // trigger timestamp is the time of sample 3, the last prefill sample.
            Assert.Equal(50, module.DataSetTriggerPercent(DataSetValue.Main));
            Assert.Equal(4, module.DataSetTriggerPrefill(DataSetValue.Main));
            Assert.Equal(4, module.DataSetTriggerPostfill(DataSetValue.Main));
            Assert.Equal(Analyzer.Time(3), module.GetTriggerTimestamp(DataSetValue.Main));
        }

        [Fact]
        public void ChannelsAndGroups()
        {
            LAModule module = Analyzer.Connect().GetLAModules()[0];
            Assert.Equal(34, module.GetAllChannels().Length);
            Channel data = module.GetChannelByHardwareName("A0:1");
            // Surrounding spaces do not prevent the lookup by DATA1 below from finding the
            // channel.
            data.NameUser = " DATA1 ";
            data.Polarity = Channel.PolarityValue.Negative;
            Assert.Equal("A0:1", module.GetChannelByUserName("DATA1").NameHardware);
            Assert.Equal(Channel.PolarityValue.Negative, module.GetChannelByHardwareName("A0:1").Polarity);
            Assert.Null(module.GetChannelByHardwareName("Z9"));

            ManualResetEvent changed = new ManualResetEvent(false);
            // The test waits on a ManualResetEvent for up to five seconds, so it tolerates the
            // event arriving late or on another thread.
            module.GroupsChanged += () => changed.Set();
            ChannelGroup address = new ChannelGroup(module, "Address");
            // Channels can be named by hardware or user name, so DATA1 resolves to A0:1. The group
            // keeps the order given.
            Assert.True(address.AssignChannels("A0:0,DATA1,CK0"));
            Assert.Equal(new[] { "A0:0", "A0:1", "CK0" }, address.GetChannels().Select(c => c.NameHardware));
            // The failed assignment leaves the group with its earlier three channels.
            Assert.False(address.AssignChannels("A0:0,Z9"));
            Assert.Equal(3, address.NumberOfChannels);
            ChannelGroup pod = new ChannelGroup(module, "Pod");
            // Channel objects are kept in the order passed in, not in hardware order.
            Assert.True(pod.AssignChannels(new[] { module.GetAllChannels()[2], data }));
            Assert.Equal(new[] { "A0:2", "A0:1" }, pod.GetChannels().Select(c => c.NameHardware));

            Assert.Equal(new[] { "Address", "Pod" }, module.GetChannelGroups().Select(g => g.Name));
            Assert.Equal("Pod", module.GetChannelGroupByName("Pod").Name);
            Assert.Null(module.GetChannelGroupByName("None"));
            // Removing a group that is already gone returns false.
            Assert.True(module.RemoveGroup(pod));
            Assert.False(module.RemoveGroup(pod));
            Assert.Equal("Address", module.GetChannelGroups().Single().Name);
            Assert.True(changed.WaitOne(5000));
        }
    }
}
