/*
 * Exercises the GUI helpers against the simulated system. ModuleComboBox must follow renames,
 * loads and defaults raised by that system, and must report selections once. Small subclasses at
 * the end expose protected members of DataWindowControl and PlugInForm to the test.
 */
using System;
using System.Linq;
using Nexus.TPI.GUI;
using Tektronix.LogicAnalyzer.TpiNet;
using Xunit;

namespace Nexus.TPI.Tests
{
    public class GuiTests
    {
        [Fact]
        public void ModuleComboBoxFollowsTheAnalyzer()
        {
            TLA tla = Analyzer.Connect();
            SimulatedTlaSystem system = (SimulatedTlaSystem)tla.ITlaSystem;
            using (ModuleComboBox box = new ModuleComboBox())
            {
                box.TLA = tla;
                // Each item is the module's user name followed by a number in parentheses.
                Assert.Equal(new[] { "LA 1(1)", "LA 2(1)" }, box.Items.Cast<string>());

                ((SimulatedModule)system.DataSources[1]).UserName = "Bus";
                // Renaming the module in the simulated system updates the item text in place.
                Assert.Equal("Bus(1)", box.Items[1]);

                system.Load(Analyzer.ThirdModuleFile());
                Assert.Equal("LA 3(1)", box.Items[2]);
                Assert.Equal(3, tla.GetLAModules().Length);

                system.Default();
                Assert.Equal(new[] { "LA 1(1)", "LA 2(1)", "LA 3(1)" }, box.Items.Cast<string>());

                LAModule chosen = null;
                box.OnLAModuleChange += (s, e) => chosen = e.laModule;
                box.SelectedIndex = 1;
                Assert.Equal("LA 2", chosen.UserName);

                // After the connection is replaced, one selection is expected to produce exactly
                // one notification to the new handler.
                box.TLA = Analyzer.Connect();
                int selections = 0;
                box.OnLAModuleChange += (s, e) => selections++;
                box.SelectedIndex = 0;
                Assert.Equal(1, selections);
            }
        }

        [Fact]
        public void DataWindowAndPlugInForm()
        {
            Window window = new Window();
            int renamed = 0, focused = 0;
            window.UserNameChanged += (s, e) => renamed++;
            window.WindowFocusRequested += (s, e) => focused++;
            window.UserName = "Nexus Data Window";
            window.UserName = "Bus";
            window.UserName = "Bus";
            window.RequestFocus();
            // Only a change of value raises UserNameChanged. Three assignments yield one event, so
            // the first matches the initial name and the repeated Bus is ignored.
            Assert.Equal(new[] { 1, 1 }, new[] { renamed, focused });

            TLA tla = Analyzer.Connect();
            Form form = new Form(tla);
            form.Show();
            Assert.Same(tla, form.Tla);
            // Closing a form that has been shown disposes it.
            form.Close();
            Assert.True(form.IsDisposed);
        }

        /// <summary>
        /// Exists only to call the protected IssueWindowFocusRequest from the test.
        /// </summary>
        private class Window : DataWindowControl
        {
            public void RequestFocus()
            {
                IssueWindowFocusRequest(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Exists only to read the protected tla field that PlugInForm keeps from its constructor.
        /// </summary>
        private class Form : PlugInForm
        {
            public Form(TLA tla) : base(tla)
            {
            }

            public TLA Tla
            {
                get { return tla; }
            }
        }
    }
}
