/*
 * Drives the analyzer's run control through a single run, a repetitive run and a refused run,
 * checking the events raised, the run counter and the reason given when no module is enabled.
 */
using Xunit;

namespace Nexus.TPI.Tests
{
    public class RunControlTests
    {
        [Fact]
        public void RunRaisesEventsAndCounts()
        {
            LARunControl control = Analyzer.Connect().LARunControl;
            int started = 0, completed = 0, iterations = 0, stopped = 0;
            control.OnRunStart += (s, e) => started++;
            control.OnRunCompleted += (s, e) => completed++;
            control.OnRepetitiveInterationStopped += (s, e) => iterations++;
            control.OnRepetitiveRunStopped += (s, e) => stopped++;
            // Read as a baseline so the count check holds whatever runs came before.
            int runs = control.RunCount;

            control.RequestRun();
            Assert.Equal(new[] { 1, 1, 0 }, new[] { started, completed, iterations });
            Assert.Equal(runs + 1, control.RunCount);
            // IsRunning is already false once RequestRun returns.
            Assert.False(control.IsRunning);

            control.IsRepetitive = true;
            control.RequestRun();
            // In repetitive mode one request raises one iteration event.
            Assert.Equal(1, iterations);
            control.RequestStop();
            Assert.Equal(1, stopped);
        }

        [Fact]
        public void RunWithoutEnabledModuleGivesItsReason()
        {
            TLA tla = Analyzer.Connect();
            foreach (LAModule module in tla.GetLAModules())
            {
                module.IsEnabled = false;
            }
            // With every module disabled the request throws instead of running.
            LARunControlException refused = Assert.Throws<LARunControlException>(() => tla.LARunControl.RequestRun());
            Assert.Equal(LARunControlException.Reason.NO_ENABLED_DATASOURCE, refused.ErrorReason);
            Assert.Equal("No enabled data sources", refused.Message);
        }
    }
}
