using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Nexus.TPI.Tests
{
    /// <summary>
    /// The tests' description file, TpiNetRemoteClient.config, and the samples it holds.
    /// </summary>
    internal static class Analyzer
    {
        internal static readonly string ConfigPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TpiNetRemoteClient.config");

        private static readonly string[][] FirstModuleSamples = Samples("LA 1");

        internal static TLA Connect()
        {
            return new TLA(ConfigPath);
        }

        /// <summary>
        /// The sample lines ("time bits") of the module with this user name.
        /// </summary>
        internal static string[][] Samples(string module)
        {
            List<string[]> samples = new List<string[]>();
            bool inModule = false;
            foreach (string line in File.ReadAllLines(ConfigPath))
            {
                if (line.StartsWith("module ")) inModule = line == "module " + module;
                else if (inModule && char.IsDigit(line[0])) samples.Add(line.Split(' '));
            }
            return samples.ToArray();
        }

        internal static decimal Time(int sample)
        {
            return decimal.Parse(FirstModuleSamples[sample][0], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The value of count channels of LA 1 from channel first on, the first the highest bit.
        /// </summary>
        internal static ulong Value(int sample, int first, int count)
        {
            return Convert.ToUInt64(FirstModuleSamples[sample][1].Substring(first, count), 2);
        }

        /// <summary>
        /// A description file of one more module, LA 3, in a new temporary folder.
        /// </summary>
        internal static string ThirdModuleFile()
        {
            string path = Path.Combine(TempFolder(), "extra.config");
            File.WriteAllText(path, "module LA 3\nchannels C0:0\n0 1\n");
            return path;
        }

        internal static string TempFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
