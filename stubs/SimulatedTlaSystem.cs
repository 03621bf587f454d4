// Stand-in for the logic analyzer (not the real instrument or its application): a simulated
// analyzer read from a description file, behind the interface in TpiNet.cs and Common.cs.
// This file holds the system, its run control, the plug-in support and the description file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Tektronix.LogicAnalyzer.TpiNet
{
    /// <summary>
    /// Connects a client to the simulated analyzer that a description file describes.
    /// </summary>
    public static class RemoteTlaSystem
    {
        public static ITlaSystem Connect(string configFile)
        {
            return new SimulatedTlaSystem(configFile);
        }
    }

    /// <summary>
    /// What the analyzer's application hands a plug-in: the system it runs in.
    /// </summary>
    public class SimulatedPlugInSupport : ITlaPlugInSupport
    {
        private readonly ITlaSystem system;

        public SimulatedPlugInSupport(ITlaSystem system)
        {
            this.system = system;
        }

        public ITlaSystem System
        {
            get { return system; }
        }
    }

    /// <summary>
    /// A simulated analyzer: the modules of a description file, their settings and acquisitions.
    /// Default, Load and a module's UserName setter are the host's actions.
    /// </summary>
    public class SimulatedTlaSystem : ITlaSystem
    {
        private readonly List<SimulatedModule> modules;
        private readonly SimulatedRunControl runControl;

        public SimulatedTlaSystem(string descriptionFile)
        {
            modules = DescriptionFile.Read(descriptionFile, 1);
            runControl = new SimulatedRunControl(modules);
        }

        public string SWVersion
        {
            get { return "Analyzer stand-in 1.0"; }
        }

        public ArrayList DataSources
        {
            get { return new ArrayList(modules); }
        }

        public decimal GetSystemTriggerTime()
        {
            return runControl.TriggerTime;
        }

        public ITlaRunControl RunControl
        {
            get { return runControl; }
        }

        public event EventHandler Defaulted;

        public event CollectionChangedHandler DataSourcesChanged;

        public void SaveSystem(string fileName, string comment, SaveDataOptions options)
        {
            DescriptionFile.Write(fileName, comment, modules);
        }

        /// <summary>
        /// Restores every module's settings as its description file left them.
        /// </summary>
        public void Default()
        {
            foreach (SimulatedModule module in modules)
            {
                module.Default();
            }
            if (Defaulted != null) Defaulted(this, EventArgs.Empty);
        }

        /// <summary>
        /// Adds the modules of another description file.
        /// </summary>
        public void Load(string descriptionFile)
        {
            modules.AddRange(DescriptionFile.Read(descriptionFile, modules.Count + 1));
            if (DataSourcesChanged != null) DataSourcesChanged(this, new SystemCollectionEventArgs());
        }
    }

    /// <summary>
    /// Runs are synchronous: every enabled module acquires within Run().
    /// </summary>
    internal class SimulatedRunControl : ITlaRunControl
    {
        private readonly List<SimulatedModule> modules;
        private bool isRunning;
        private int runCount;

        internal SimulatedRunControl(List<SimulatedModule> modules)
        {
            this.modules = modules;
        }

        internal decimal TriggerTime { get; private set; }

        public bool IsRepetitive { get; set; }

        public bool IsRunning
        {
            get { return isRunning; }
        }

        public int RunCount
        {
            get { return runCount; }
        }

        public event EventHandler RunStarted;
        public event EventHandler RunCompleted;
        public event EventHandler RepetitiveIterationStopped;
        public event RepetitiveStopHandler RepetitiveRunStopped;

        public void Run()
        {
            List<SimulatedModule> enabled = modules.FindAll(delegate(SimulatedModule m) { return m.IsEnabled; });
            if (enabled.Count == 0) throw new ApplicationException("No enabled data sources");
            isRunning = true;
            if (RunStarted != null) RunStarted(this, EventArgs.Empty);
            DateTime date = DateTime.Now;
            bool triggered = false;
            foreach (SimulatedModule module in enabled)
            {
                SimulatedAcquisition acquisition = module.Acquire(date);
                if (!triggered && acquisition.Count > 0)
                {
                    TriggerTime = acquisition.SystemTriggerTime;
                    triggered = true;
                }
            }
            runCount++;
            isRunning = false;
            if (RunCompleted != null) RunCompleted(this, EventArgs.Empty);
            if (IsRepetitive && RepetitiveIterationStopped != null) RepetitiveIterationStopped(this, EventArgs.Empty);
        }

        public void Stop()
        {
            if (IsRepetitive && RepetitiveRunStopped != null) RepetitiveRunStopped(this, new RepetitiveStopArgs());
        }
    }

    /// <summary>
    /// One probed sample: its time in seconds and one bit per channel, in channel order.
    /// </summary>
    internal class ProbeSample
    {
        internal readonly decimal Time;
        internal readonly bool[] Bits;

        internal ProbeSample(decimal time, bool[] bits)
        {
            Time = time;
            Bits = bits;
        }
    }

    /// <summary>
    /// The description file: "module name", "package name", "channels names..." and sample lines
    /// "time bits"; blank lines and lines starting with # are skipped.
    /// </summary>
    internal static class DescriptionFile
    {
        internal static List<SimulatedModule> Read(string path, int firstSlot)
        {
            string fullPath = Path.GetFullPath(path);
            List<SimulatedModule> modules = new List<SimulatedModule>();
            SimulatedModule module = null;
            string[] lines = File.ReadAllLines(fullPath);
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                decimal time;
                if (words[0] == "module")
                {
                    module = new SimulatedModule(line.Substring(6).Trim(), fullPath, firstSlot + modules.Count);
                    modules.Add(module);
                }
                else if (module == null)
                {
                    throw Malformed(fullPath, i, "a module line must come first");
                }
                else if (words[0] == "package" && words.Length == 2)
                {
                    module.PackageName = words[1];
                }
                else if (words[0] == "channels" && module.Channels.Count == 0)
                {
                    for (int c = 1; c < words.Length; c++)
                    {
                        module.Channels.Add(new SimulatedChannelBit(words[c], c - 1));
                    }
                }
                else if (words.Length == 2 && words[1].Length == module.Channels.Count && words[1].Trim('0', '1').Length == 0
                    && decimal.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out time))
                {
                    bool[] bits = new bool[words[1].Length];
                    for (int c = 0; c < bits.Length; c++)
                    {
                        bits[c] = words[1][c] == '1';
                    }
                    module.Samples.Add(new ProbeSample(time, bits));
                }
                else
                {
                    throw Malformed(fullPath, i, "expected a sample of " + module.Channels.Count + " bits");
                }
            }
            if (modules.Count == 0) throw Malformed(fullPath, lines.Length, "no module");
            return modules;
        }

        /// <summary>
        /// Writes each module with its channels and its acquired samples.
        /// </summary>
        internal static void Write(string path, string comment, List<SimulatedModule> modules)
        {
            StringBuilder text = new StringBuilder();
            text.AppendLine("# " + comment);
            foreach (SimulatedModule module in modules)
            {
                text.AppendLine("module " + module.UserName);
                text.AppendLine("package " + module.PackageName);
                text.Append("channels");
                foreach (SimulatedChannelBit channel in module.Channels)
                {
                    text.Append(" " + channel.HardwareName);
                }
                text.AppendLine();
                foreach (ProbeSample sample in module.Acquisition.Samples)
                {
                    text.Append(sample.Time.ToString(CultureInfo.InvariantCulture) + " ");
                    foreach (bool bit in sample.Bits)
                    {
                        text.Append(bit ? '1' : '0');
                    }
                    text.AppendLine();
                }
            }
            File.WriteAllText(path, text.ToString());
        }

        private static Exception Malformed(string path, int lineIndex, string reason)
        {
            return new InvalidDataException(path + " line " + (lineIndex + 1) + ": " + reason);
        }
    }
}
