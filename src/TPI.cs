/*
 * Wraps the plug-in support object the analyzer hands over, keeping the system's data-source list
 * from construction time and filtering it for logic-analyzer modules on request. The nested
 * TriggerAction class pairs a list of human-readable trigger-action labels with the keyword
 * strings they stand for, matched by position in that list. Module lookups rebuild the filtered
 * array from the stored list on every call.
 */
using System;
using System.Collections;
using Tektronix.LogicAnalyzer.TpiNet;

namespace Nexus.TPI
{
    public class TPI
    {
        /// <summary>
        /// Holds only static members; the private constructor keeps it from being instantiated.
        /// </summary>
        public class TriggerAction
        {
            private TriggerAction()
            {
            }

            /// <summary>
            /// Position pos indexes the label array from GetHumanReadableTriggerActions, so both
            /// methods must keep the same order. For example, position 4, labelled "Trigger
            /// MagniVu", returns TRIGGER_MAG, and position 5, "Snapshot Current Sample", returns
            /// "SnapshotSample". Any position outside 0 to 28, negative numbers included, returns
            /// "Undefined".
            /// </summary>
            public static string HumanReadableTriggerActionToTriggerAction(int pos)
            {
                if (pos == 0)
                    return TRIGGER;
                else if (pos == 1)
                    return TRIGGER_ALL;
                else if (pos == 2)
                    return WAIT_FOR_SYSTEM_TRIGGER;
                else if (pos == 3)
                    return TRIGGER_MAIN;
                else if (pos == 4)
                    return TRIGGER_MAG;
                else if (pos == 5)
                    return SNAPSHOT_CURRENT_SAMPLE;
                else if (pos == 6)
                    return INC_COUNTER1;
                else if (pos == 7)
                    return INC_COUNTER2;
                else if (pos == 8)
                    return DEC_COUNTER1;
                else if (pos == 9)
                    return DEC_COUNTER2;
                else if (pos == 10)
                    return RESET_COUNTER1;
                else if (pos == 11)
                    return RESET_COUNTER2;
                else if (pos == 12)
                    return START_TIMER1;
                else if (pos == 13)
                    return START_TIMER2;
                else if (pos == 14)
                    return CLEAR_TIMER1;
                else if (pos == 15)
                    return CLEAR_TIMER2;
                else if (pos == 16)
                    return STOP_TIMER1;
                else if (pos == 17)
                    return STOP_TIMER2;
                else if (pos == 18)
                    return SET_SIGNAL1;
                else if (pos == 19)
                    return SET_SIGNAL2;
                else if (pos == 20)
                    return SET_SIGNAL3;
                else if (pos == 21)
                    return SET_SIGNAL4;
                else if (pos == 22)
                    return CLEAR_SIGNAL1;
                else if (pos == 23)
                    return CLEAR_SIGNAL2;
                else if (pos == 24)
                    return CLEAR_SIGNAL3;
                else if (pos == 25)
                    return CLEAR_SIGNAL4;
                else if (pos == 26)
                    return STORE_SAMPLE;
                else if (pos == 27)
                    return DONT_STORE;
                else if (pos == 28)
                    return DO_NOTHING;

                return "Undefined";
            }

            public static string[] GetHumanReadableTriggerActions()
            {
                // Builds a new array of 29 labels on each call, so a caller may change it freely;
                // adding or reordering an action means editing this array and the position chain
                // above together.
                string[] strings = new string[29];
                strings[0] = "Trigger";
                strings[1] = "Trigger All Modules";
                strings[2] = "Wait For System Trigger";
                strings[3] = "Trigger Main";
                strings[4] = "Trigger MagniVu";
                strings[5] = "Snapshot Current Sample";
                strings[6] = "Inc Counter 1";
                strings[7] = "Inc Counter 2";
                strings[8] = "Dec Counter 1";
                strings[9] = "Dec Counter 2";
                strings[10] = "Reset Counter 1";
                strings[11] = "Reset Counter 2";
                strings[12] = "Start Timer 1";
                strings[13] = "Start Timer 2";
                strings[14] = "Clear Timer 1";
                strings[15] = "Clear Timer 2";
                strings[16] = "Stop Timer 1";
                strings[17] = "Stop Timer 2";
                strings[18] = "Set Signal 1";
                strings[19] = "Set Signal 2";
                strings[20] = "Set Signal 3";
                strings[21] = "Set Signal 4";
                strings[22] = "Clear Signal 1";
                strings[23] = "Clear Signal 2";
                strings[24] = "Clear Signal 3";
                strings[25] = "Clear Signal 4";
                strings[26] = "Store Sample";
                strings[27] = "Don't Store";
                strings[28] = "Do Nothing";
                return strings;
            }

            /// <summary>
            /// The exact keyword text, including the space before "One", "Two" or a digit, is what
            /// the position lookup returns, so changing a value here changes every lookup result
            /// for that position.
            /// </summary>
            public static readonly string TRIGGER = "TriggerSelf";
            public static readonly string TRIGGER_MAIN = "TriggerMain";
            public static readonly string TRIGGER_MAG = "TriggerMagniVu";
            public static readonly string TRIGGER_ALL = "TriggerAll";
            public static readonly string WAIT_FOR_SYSTEM_TRIGGER = "WaitForSysTrig";
            public static readonly string INC_COUNTER1 = "IncCounter One";
            public static readonly string INC_COUNTER2 = "IncCounter Two";
            public static readonly string DEC_COUNTER1 = "DecCounter One";
            public static readonly string DEC_COUNTER2 = "DecCounter Two";
            public static readonly string RESET_COUNTER1 = "ResetCounter One";
            public static readonly string RESET_COUNTER2 = "ResetCounter Two";
            public static readonly string START_TIMER1 = "StartTimer One";
            public static readonly string START_TIMER2 = "StartTimer Two";
            public static readonly string STOP_TIMER1 = "StopTimer One";
            public static readonly string STOP_TIMER2 = "StopTimer Two";
            public static readonly string CLEAR_TIMER1 = "ClearTimer One";
            public static readonly string CLEAR_TIMER2 = "ClearTimer Two";
            public static readonly string SET_SIGNAL1 = "SetSignal 1";
            public static readonly string SET_SIGNAL2 = "SetSignal 2";
            public static readonly string SET_SIGNAL3 = "SetSignal 3";
            public static readonly string SET_SIGNAL4 = "SetSignal 4";
            public static readonly string CLEAR_SIGNAL1 = "ClearSignal 1";
            public static readonly string CLEAR_SIGNAL2 = "ClearSignal 2";
            public static readonly string CLEAR_SIGNAL3 = "ClearSignal 3";
            public static readonly string CLEAR_SIGNAL4 = "ClearSignal 4";
            public static readonly string STORE_SAMPLE = "StoreSample";
            public static readonly string SNAPSHOT_CURRENT_SAMPLE = "SnapshotSample";
            public static readonly string DONT_STORE = "DontStore";
            public static readonly string DO_NOTHING = "DoNothing";
        }

        public TPI(ITlaPlugInSupport plugIn)
        {
            this.plugIn = plugIn;
            // A null plugIn throws TLAException here, before plugIn.System is read, so a
            // constructed instance always has a data-source list.
            if (plugIn == null)
            {
                throw new TLAException("No reference to TLA.");
            }
            // The list is read once here; Modules, DataSources and GetModuleBySupportPackage all
            // use this stored reference rather than asking plugIn.System again.
            dataSources = plugIn.System.DataSources;
        }

        /// <summary>
        /// Gets the modules that may be contained in the TLA
        /// </summary>
        public ILAModule[] Modules
        {
            get
            {
                // The first pass only counts ILAModule entries so the array can be sized exactly;
                // a list of three sources with two modules gives an array of length 2.
                int size = 0;
                foreach (object o in dataSources)
                {
                    if (o is ILAModule) size++;
                }

                ILAModule[] modules = new ILAModule[size];
                
                // The counter is reset and reused as the write index, so the second pass fills
                // slots 0 to size-1 in list order.
                size = 0;
                foreach (object o in dataSources)
                {
                    if (o is ILAModule) modules[size++] = o as ILAModule;
                }

                return modules;
            }
        }

        /// <summary>
        /// Get all available data sources.
        /// </summary>
        /// <returns>An arraylist of the system's data sources</returns>
        public ArrayList DataSources
        {
            get
            {
                // Returns the stored list itself, not a copy, so a caller's changes to it are seen
                // by later Modules calls.
                return dataSources;
            }
        }

        public ILAModule GetModuleBySupportPackage(string supportPackageName)
        {
            // Modules is rebuilt on each call, and the search goes through it in list order; the
            // first module whose support package name equals the argument exactly, case included,
            // is returned, and null means no match.
            foreach (ILAModule module in Modules)
            {
                if (module.GetSupportPackageName().Equals(supportPackageName))
                {
                    return module;
                }
            }
            return null;
        }
        
        private ITlaPlugInSupport plugIn;
        private ArrayList dataSources;
    }
}
