using System;
using System.Collections;
using System.IO;
using Nexus.TPI;

namespace Nexus.TPI
{
    /// <summary>
    /// Records the acquisition in which a group reached its smallest or largest time difference so
    /// far.
    /// </summary>
    [Serializable()]
    public class MultipleAcquisitionItem
    {
        [Serializable()]
        public enum Type
        {
            MINIMUM,
            MAXIMUM
        }

        public MultipleAcquisitionItem(int acquisitionNumber, string groupName, Type type, decimal value)
        {
            this.acqNumber = acquisitionNumber;
            this.groupName = groupName;
            this.type = type;
            this.value = value;
        }

        public int AcquisitionNumber
        {
            get
            {
                return acqNumber;
            }
        }

        public string Group
        {
            get
            {
                return groupName;
            }
        }

        public Type ValueType
        {
            get
            {
                return type;
            }
        }

        public decimal Value
        {
            get
            {
                return value;
            }
        }

        private int acqNumber;
        private string groupName;
        private Type type;
        private decimal value;
    }

    /// <summary>
    /// A typed view over ArrayList. The base Add(object) is still visible, so items of other types
    /// can be added; the typed indexer then returns null for them.
    /// </summary>
    [Serializable()]
    public class MultipleAcquisitionItems : ArrayList
    {
        internal MultipleAcquisitionItems()
        {
        }

        public MultipleAcquisitionItem this[int index]
        {
            get
            {
                return base[index] as MultipleAcquisitionItem;
            }
            set
            {
                base[index] = value;
            }
        }

        public void Add(MultipleAcquisitionItem ss)
        {
            base.Add(ss);
        }
    }

    /// <summary>
    /// Keeps the record minimum and maximum per group across acquisitions and saves itself to Path
    /// after each one.
    /// </summary>
    [Serializable()]
    public class MultipleAcquisitionSummary
    {
        /// <summary>
        ///  Reset all the information contained in this multiple acquisition summary
        /// </summary>
        public void Reset()
        {
            // Both lists are cleared and the counter restarts, so acquisition numbers stay aligned
            // with positions in generalAcquisitionInformation.
            items.Clear();
            generalAcquisitionInformation.Clear();
            acquisitionNumber = 0;
        }

        public MultipleAcquisitionItems Items
        {
            get {
                return items;
            }
        }

        public int TotalAcquisitionCount
        {
            get
            {
                return acquisitionNumber;
            }
        }

        private MultipleAcquisitionSummary()
        {
        }

        public MultipleAcquisitionSummary(TLA tla)
        {
            this.tla = tla;
            items = new MultipleAcquisitionItems();
            acquisitionNumber = 0;
            generalAcquisitionInformation = new ArrayList();
        }

        public UtilizationSummary GetUtilization(int acquisitionNumber) 
        {
            // Results are stored in pairs, statistics then utilization, so acquisition n has
            // statistics at index 2n and utilization at 2n+1. Example: acquisition 3 uses indexes
            // 6 and 7.
            return generalAcquisitionInformation[acquisitionNumber * 2 + 1] as UtilizationSummary;
        }

        public StatisticalSummary GetStatistics(int acquisitionNumber) 
        {
            return generalAcquisitionInformation[acquisitionNumber * 2] as StatisticalSummary;
        }

        /// <summary>
        /// A path at which to save the information as acquisitions are taken. If its directory does not exist, nothing is saved.
        /// Any previous contents of the file are overwritten.
        /// </summary>
        public FileInfo Path
        {
            get
            {
                return path;
            }
            set
            {
                path = value;
            }
        }

        /// <summary>
        /// Add to the listing of acquisitions that have been taken - the multiple acquisition summary is best when all results are added from
        /// beginning of mutli acqusition period - if not, the SummarizeAcquisition will not have summaries for each acquisition.
        /// </summary>
        /// <param name="stats">Statistical information per group about this particular acquisition - only one entry should be per-group - the class doesn't actually check
        /// for more.</param>
        /// <param name="summary">The acquisition summary</param>
        public void AddAcquisitionResults(StatisticalSummary stats, UtilizationSummary summary)
        {
            // Both entries are added on every call, even when nothing changes, so the 2n and 2n+1
            // layout read by GetStatistics and GetUtilization always holds.
            generalAcquisitionInformation.Add(stats);
            generalAcquisitionInformation.Add(summary);

            bool needsUpdating = false;
            // Each group has a MINIMUM and a MAXIMUM item, so a group is matched twice in the
            // inner loop. A replaced item keeps its place in the list, so both are checked.
            for (int i = 0; i < stats.GroupLength; ++i)
            {
                bool found = false;
                for (int j = 0; j < items.Count; ++j)
                {
                    MultipleAcquisitionItem item = items[j];
                    if (item.Group.Equals(stats.GetGroupName(i)))
                    {
                        found = true;
                        if (item.ValueType == MultipleAcquisitionItem.Type.MINIMUM)
                        {
                            // -1 means the group has fewer than two activities in this
                            // acquisition, so it must not replace a stored minimum; a stored -1
                            // is replaced by the first real minimum.
                            if (stats.GetMinimum(i).Value != -1 && (item.Value == -1 || item.Value > stats.GetMinimum(i).Value))
                            {
                                needsUpdating = true;
                                items[j] = new MultipleAcquisitionItem(acquisitionNumber, stats.GetGroupName(i), MultipleAcquisitionItem.Type.MINIMUM, stats.GetMinimum(i).Value);
                            }
                        }
                        else if (item.ValueType == MultipleAcquisitionItem.Type.MAXIMUM)
                        {
                            // The -1 sentinel cannot win here, because a real maximum from an
                            // earlier acquisition is never below -1.
                            if (item.Value < stats.GetMaximum(i).Value)
                            {
                                needsUpdating = true;
                                items[j] = new MultipleAcquisitionItem(acquisitionNumber, stats.GetGroupName(i), MultipleAcquisitionItem.Type.MAXIMUM, stats.GetMaximum(i).Value);
                            }
                        }
                    }
                }

                if (!found)
                {
                    needsUpdating = true;
                    // A first sighting stores both extremes, even -1 sentinels; a later real
                    // minimum or maximum replaces a -1.
                    items.Add(new MultipleAcquisitionItem(acquisitionNumber, stats.GetGroupName(i), MultipleAcquisitionItem.Type.MINIMUM, stats.GetMinimum(i).Value));
                    items.Add(new MultipleAcquisitionItem(acquisitionNumber, stats.GetGroupName(i), MultipleAcquisitionItem.Type.MAXIMUM, stats.GetMaximum(i).Value));
                }

                found = false;
            }

            if (needsUpdating && this.path != null && this.path.Directory.Exists)
            {
                // When a record changes, the whole instrument state is saved next to Path under
                // the current acquisition number; without Path or its directory nothing is saved.
                tla.ITlaSystem.SaveSystem(this.path.Directory.FullName + "\\" + acquisitionNumber + ".tla", "Auto-Save by ZENVODOR-PERFSW", Tektronix.LogicAnalyzer.TpiNet.SaveDataOptions.ALL_ACQUISITIONS_SINGLE_FILE);
            }

            // Incremented only after the save, so record items and save files use the number of
            // the acquisition just added, starting at 0.
            ++acquisitionNumber;

            SaveMyself();
        }

        private void SaveMyself()
        {
            System.IO.FileStream fileStream = null;
            try
            {
                // If the directory is missing, nothing is written and no error is shown.
                if (this.path != null && this.path.Directory.Exists)
                {
                    // FileMode.Create replaces any earlier summary file completely.
                    fileStream = new System.IO.FileStream(this.path.FullName, FileMode.Create);
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    // tla is not serialized, so an instance restored from the file has a null tla
                    // and throws in AddAcquisitionResults when a record changes.
                    bf.Serialize(fileStream, this);
                    fileStream.Close();
                }
            }
            catch (Exception e)
            {
                // Errors are shown to the user in a message box instead of being thrown, so
                // callers are not told the save failed.
                System.Windows.Forms.MessageBox.Show(e.Message);
                try
                {
                    if (fileStream != null) fileStream.Close();
                }
                catch
                {
                }
            }
        }

        private MultipleAcquisitionItems items;
        private FileInfo path;
        private int acquisitionNumber;
        [NonSerialized()]
        private TLA tla;
        private ArrayList generalAcquisitionInformation;
    }
}
