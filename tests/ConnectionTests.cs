/*
 * Checks that each way of building a TLA reaches the same modules: the default constructor, an
 * explicit description file and plug-in support around a simulated system. Failures while
 * connecting surface as TLAException with CONNECTION_PROBLEM. Further checks confirm that the
 * module list is rebuilt before system events reach subscribers, and that the TPI plug-in entry
 * takes its module list once at construction.
 */
using System;
using System.IO;
using System.Linq;
using Tektronix.LogicAnalyzer.TpiNet;
using Xunit;

namespace Nexus.TPI.Tests
{
    public class ConnectionTests
    {
        [Fact]
        public void ConnectsThroughEachStartAndListsModules()
        {
            string folder = Directory.GetCurrentDirectory();
            // The parameterless constructor is expected to find the description file in the
            // current directory. The finally block restores the folder even if construction
            // throws, so later tests are unaffected.
            Directory.SetCurrentDirectory(Path.GetDirectoryName(Analyzer.ConfigPath));
            TLA byDefault;
            try { byDefault = new TLA(); }
            finally { Directory.SetCurrentDirectory(folder); }
            TLA plugIn = new TLA(new SimulatedPlugInSupport(new SimulatedTlaSystem(Analyzer.ConfigPath)));

            foreach (TLA tla in new[] { byDefault, Analyzer.Connect(), plugIn })
            {
                Assert.Equal(new[] { "LA 1", "LA 2" }, tla.GetLAModules().Select(m => m.UserName));
                Assert.Equal(tla.ITlaSystem.SWVersion, tla.Version);
            }
            // Only a connection built from plug-in support exposes ITlaPlugInSupport.
            Assert.Null(byDefault.ITlaPlugInSupport);
            Assert.NotNull(plugIn.ITlaPlugInSupport);

            TLA connected = Analyzer.Connect();
            // The system trigger time is zero before any run and afterwards equals the time of LA
            // 1's sample 4.
            Assert.Equal(0m, connected.SystemTriggerTime);
            connected.LARunControl.RequestRun();
            Assert.Equal(Analyzer.Time(4), connected.SystemTriggerTime);

            Probe[] probes = TLA.GetKnownProbes();
            Assert.Equal(12, probes.Length);
            Assert.Equal(34, probes.Single(p => p.Name == "P6860").ChannelCount);
        }

        [Fact]
        public void MissingOrMalformedFileIsAConnectionProblem()
        {
            TLAException missing = Assert.Throws<TLAException>(() => new TLA(Path.Combine(Analyzer.TempFolder(), "none.config")));
            Assert.Equal(TLAException.Type.CONNECTION_PROBLEM, missing.ErrorType);

            string malformed = Path.Combine(Analyzer.TempFolder(), "bad.config");
            // A channels line with no preceding module line counts as malformed, just like a
            // missing file.
            File.WriteAllText(malformed, "channels A0:0\n");
            Assert.Equal(TLAException.Type.CONNECTION_PROBLEM, Assert.Throws<TLAException>(() => new TLA(malformed)).ErrorType);
        }

        [Fact]
        public void ModuleListIsRebuiltBeforeSystemEventsReachSubscribers()
        {
            TLA tla = Analyzer.Connect();
            SimulatedTlaSystem system = (SimulatedTlaSystem)tla.ITlaSystem;
            int seen = 0;
            // The handler reads the module list inside the event, so seeing 3 proves the list was
            // rebuilt before subscribers ran.
            tla.DataSourcesChanged += (s, e) => seen = tla.GetLAModules().Length;
            system.Load(Analyzer.ThirdModuleFile());
            Assert.Equal(3, seen);

            LAModule before = tla.GetLAModules()[0];
            bool rebuilt = false;
            // Default creates new module objects, so a reference comparison detects the rebuild.
            // The loaded third module survives it.
            tla.Defaulted += (s, e) => rebuilt = tla.GetLAModules()[0] != before;
            system.Default();
            Assert.True(rebuilt);
            Assert.Equal(3, tla.ILAModules.Length);
        }

        [Fact]
        public void PlugInEntryReadsTheSystemOnce()
        {
            SimulatedTlaSystem system = new SimulatedTlaSystem(Analyzer.ConfigPath);
            TPI tpi = new TPI(new SimulatedPlugInSupport(system));
            Assert.Equal(2, tpi.Modules.Length);
            Assert.Same(tpi.Modules[0], tpi.GetModuleBySupportPackage("P6860"));
            Assert.Same(tpi.Modules[1], tpi.GetModuleBySupportPackage("Generic"));
            Assert.Null(tpi.GetModuleBySupportPackage("P6999"));

            // TPI read its modules when it was constructed, so a later Load leaves DataSources at
            // two.
            system.Load(Analyzer.ThirdModuleFile());
            Assert.Equal(2, tpi.DataSources.Count);

            string[] labels = TPI.TriggerAction.GetHumanReadableTriggerActions();
            // Each label index maps to a distinct action, and an index one past the last label
            // gives Undefined.
            string[] actions = labels.Select((l, i) => TPI.TriggerAction.HumanReadableTriggerActionToTriggerAction(i)).ToArray();
            Assert.Equal(labels.Length, actions.Distinct().Count());
            Assert.Equal("Trigger", labels[0]);
            Assert.Equal(TPI.TriggerAction.TRIGGER, actions[0]);
            Assert.Equal("Do Nothing", labels[28]);
            Assert.Equal(TPI.TriggerAction.DO_NOTHING, actions[28]);
            Assert.Equal("Undefined", TPI.TriggerAction.HumanReadableTriggerActionToTriggerAction(labels.Length));

            Assert.Throws<TLAException>(() => new TPI(null));
        }
    }
}
