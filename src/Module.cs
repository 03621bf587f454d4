using System;
using System.Collections;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.CompilerServices;
using Tektronix.LogicAnalyzer.Common;
using Tektronix.LogicAnalyzer.TpiNet;
using Nexus.TPI.Utils;

namespace Nexus.TPI
{
  /// <summary>
  /// Represents an LA module.
  /// </summary>
  public class Module : StandardDataSource, DataSource, IDisposable
  {
    #region private
    private EventRemoter erDefaulted;
    private RunStateChangedRemoter erRunStateChanged;
    private EventRemoter erUserNameChanged;
    private EventRemoter erValidityChanged;
    private ObjectEventRemoter erGroupsChanged;

    /// <summary>
    /// a COM interface to an LA Module
    /// </summary>
    private IModule tpiModule;

    /// <summary>
    /// This is forbidden to create directly.
    /// If you mean to do this, you really ment LAModule.
    /// </summary>
    private Module() // forbidden to create
    {
    }

    #endregion

    #region properties

    #endregion

    #region methods
    /// <summary>
    /// Create a respresentation OBJECT from the COM interface
    /// </summary>
    /// <param name="tpiModule"></param>
    protected Module(IModule tpiModule)
    {
      // The same pattern as run control: instrument events go to remoters, and the remoters go to
      // the private handlers below. Dispose detaches only the instrument-to-remoter links.
      this.tpiModule = tpiModule;
      //---
      erDefaulted = new EventRemoter();
      erRunStateChanged = new RunStateChangedRemoter();
      erUserNameChanged = new EventRemoter();
      erValidityChanged = new EventRemoter();
      erGroupsChanged = new ObjectEventRemoter();
      //---
      tpiModule.Defaulted += new EventHandler(erDefaulted.OnRemoteEvent);
      tpiModule.RunStateChanged += new RunStateChangedHandler(erRunStateChanged.OnRemoteEvent);
      tpiModule.UserNameChanged += new EventHandler(erUserNameChanged.OnRemoteEvent);
      tpiModule.ValidityChanged += new EventHandler(erValidityChanged.OnRemoteEvent);
      // The grouping object is fetched again in Dispose to unsubscribe, so removal depends on the
      // instrument handing back an object that raises the same event.
      tpiModule.GetChannelGroupingObject().GroupsChanged += new ObjectEventHandler(erGroupsChanged.OnRemoteEvent);
      //---
      erDefaulted.RemoteEventOccurred += new EventHandler(tpiModule_Defaulted);
      erRunStateChanged.RemoteEventOccurred += new RunStateChangedHandler(tpiModule_RunStateChanged);
      erUserNameChanged.RemoteEventOccurred += new EventHandler(tpiModule_UserNameChanged);
      erValidityChanged.RemoteEventOccurred += new EventHandler(tpiModule_ValidityChanged);
      erGroupsChanged.RemoteEventOccurred += new ObjectEventHandler(Module_GroupsChanged);
    }

    /// <summary>
    /// Lookup the channel group by the string that you see in the channel grouping dialog box
    /// </summary>
    /// <param name="name">name from the channel grouping
    /// dialog box</param>
    /// <returns></returns>
    public ChannelGroup GetChannelGroupByName(string name)
    {
      // The match is case-sensitive and exact, and the first group with the name wins. Returns
      // null when no group matches or the module has no groups.
      ChannelGroup[] groups = GetChannelGroups();
      foreach (ChannelGroup group in groups)
      {
        if (group.Name.Equals(name))
          return group;
      }
      return null;
    }

    /// <summary>
    /// Returns <c>true</c> if this module is enabled.
    /// </summary>
    public bool IsEnabled
    {
      get
      {
        return tpiModule.IsEnabled;
      }
      set
      {
        tpiModule.IsEnabled = value;

      }
    }

    /// <summary>
    /// Represents Acquisition status in delayed and auto mode.
    /// </summary>
    public RunStateValue RunState
    {
      get
      {
        return TPIUtils.ToNexusRunState(tpiModule.RunState);
      }
    }

    /// <summary>
    /// Get the time stamp (relative to the most recent time
    /// on the time base) for the trigger point.
    /// </summary>
    /// <param name="dataset">select data set</param>
    /// <returns>relative time</returns>
    public Decimal GetTriggerTimestamp(DataSetValue dataset)
    {
      // The timestamp is read one sample before the trigger location. For example, a prefill of
      // 100 reads index 99, and a prefill of 0 would give -1, which is clamped to 0.
      long index = DataSetTriggerPrefill(dataset);

      // the time stamp for the trigger index is -1 sample
      // period from the trigger location.

      index--;

      if (index < 0)
        index = 0;

      return GetAcquisitionData().GetTimestamp(index, dataset);
    }

    /// <summary>
    /// Returns <c>true</c> if the selected time base is
    /// supported for this configuration.
    /// </summary>
    /// <param name="dataset">select time base</param>
    /// <returns>result</returns>
    public bool IsDataSetSupported(DataSetValue dataset)
    {
      // Each of these status queries fetches a fresh detailed-status object, so two calls can see
      // different states if a run is in progress.
      return tpiModule.GetDetailedStatus().TimebaseStatusSupported(TPIUtils.ToTekDataset(dataset));
    }

    /// <summary>
    /// Get the run state of a specific data set.
    /// </summary>
    /// <param name="dataset">select the dataset</param>
    /// <returns>run state</returns>
    public RunStateValue DataSetRunState(DataSetValue dataset)
    {
      return TPIUtils.ToNexusRunState(tpiModule.GetDetailedStatus().TimebaseRunState(TPIUtils.ToTekDataset(dataset)));
    }

    /// <summary>
    /// Get the sample depth for a specific data set
    /// </summary>
    /// <param name="dataset">select the timebase</param>
    /// <returns>sample depth</returns>
    public long DataSetSampleDepth(DataSetValue dataset)
    {
      return tpiModule.GetDetailedStatus().TimebaseSampleDepth(TPIUtils.ToTekDataset(dataset));
    }

    /// <summary>
    /// Get the trigger percentage for the select time base.
    /// </summary>
    /// <param name="dataset">select time base</param>
    /// <returns>trigger position (zero prefill to full postfill)</returns>
    public int DataSetTriggerPercent(DataSetValue dataset)
    {
      return tpiModule.GetDetailedStatus().TimebaseTriggerPercent(TPIUtils.ToTekDataset(dataset));
    }

    /// <summary>
    /// Get the prefill for the time base.
    /// </summary>
    /// <param name="dataset">selected time base</param>
    /// <returns>prefill for the trigger location</returns>
    public long DataSetTriggerPrefill(DataSetValue dataset)
    {
      return tpiModule.GetDetailedStatus().TimebaseTriggerPrefill(TPIUtils.ToTekDataset(dataset));
    }

    /// <summary>
    /// Get the postfill for the time base.
    /// </summary>
    /// <param name="dataset">select time base</param>
    /// <returns>postfill for the trigger location</returns>
    public long DataSetTriggerPostfill(DataSetValue dataset)
    {
      return tpiModule.GetDetailedStatus().TimebaseTriggerPostfill(TPIUtils.ToTekDataset(dataset));
    }

    /// <summary>
    /// Get the tpi data source interface.
    /// </summary>
    /// <returns></returns>
    public IDataSource GetIDataSource()
    {
      return tpiModule;
    }

    /// <summary>
    /// Get a tpi standard data source interface.
    /// </summary>
    /// <returns></returns>
    public IStandardDataSource GetIStandardDataSource()
    {
      return tpiModule;
    }

    /// <summary>
    /// Use this method to get the groupings on this module.
    /// Changes that are made the the returned array will not
    /// alter the settings of this module.
    /// </summary>
    /// <returns>channel groups</returns>
    public ChannelGroup[] GetChannelGroups()
    {
      // Builds new wrappers on every call, so the array is a snapshot. An element that is not an
      // IChannelGroup is wrapped as null by the "as" cast.
      ArrayList tpiGroups = tpiModule.GetChannelGroupingObject().Groups;
      ChannelGroup[] groups = new ChannelGroup[tpiGroups.Count];
      for (int i = 0; i < tpiGroups.Count; i++)
      {
        groups[i] = new ChannelGroup(tpiGroups[i] as IChannelGroup);
      }
      return groups;
    }

    /// <summary>
    /// Get the acquisition data of this module.
    /// </summary>
    /// <returns></returns>
    public AcquisitionData GetAcquisitionData()
    {
      // Returns the more specific LA wrapper when the instrument's data object supports it.
      // Otherwise it falls back to the generic wrapper, which fetches the data object a second
      // time.
      IAcquisitionData accDataTek = tpiModule.GetAcquisitionDataObject();
      if (accDataTek is ILAAcquisitionData)
      {
        return new LAAcquisitionData(accDataTek);
      }
      else
        return new AcquisitionData(tpiModule.GetAcquisitionDataObject());
    }

    #endregion

    #region TPI properties

    /// <summary>
    /// The name that is displayed on the screen as the title.
    /// May not represent the title in the logic analyser
    /// graphical application.
    /// </summary>
    public string UserName
    {
      get
      {
        return tpiModule.UserName;
      }
    }

    /// <summary>
    /// Path to the setup file.
    /// </summary>
    public string FileName
    {
      get
      {
        return tpiModule.FileName;
      }
    }
    /// <summary>
    /// Path to the setup directory.
    /// </summary>
    public string FilePath
    {
      get
      {
        return tpiModule.FilePath;
      }
    }

    /// <summary>
    /// Returns <c>true</c> if this module is loaded from
    /// a referenece setup.
    /// </summary>
    public bool IsReference
    {
      get
      {
        return tpiModule.IsReference;
      }
    }

    /// <summary>
    /// Returns <c>true</c> if this module is loaded from
    /// a read-only setup.
    /// </summary>
    public bool IsReadOnlySetup
    {
      get
      {
        return tpiModule.IsReadOnlySetup;
      }
    }

    /// <summary>
    /// Are there any data sets available?
    /// </summary>
    public bool IsDataAvailable
    {
      get
      {
        return tpiModule.IsDataAvailable;
      }
    }
    #endregion properties

    #region event handling
    public delegate void BlankEventHandler();

    #region events list
    /// <summary>
    /// Called when the module has loaded default configuration
    /// </summary>
    public event EventHandler Defaulted;

    /// <summary>
    /// Called when the run state has changed.
    /// </summary>
    public event EventHandler RunStateChanged;

    /// <summary>
    /// Called when the user name has changed
    /// </summary>
    public event EventHandler UserNameChanged;

    /// <summary>
    /// Called when the valid condition of the instrument
    /// has changed.
    /// </summary>
    public event EventHandler ValidityChanged;

    /// <summary>
    /// Called when the module has completed a sequence
    /// of group add, delete and name change operations.
    /// </summary>
    public event BlankEventHandler GroupsChanged;
    #endregion events list

    #region Remote event handlers
    private void tpiModule_Defaulted(object sender, EventArgs e)
    {
      if (Defaulted != null)
        Defaulted(sender, e);
    }

    private void tpiModule_RunStateChanged(object sender, RunStateEventArgs e)
    {
      if (RunStateChanged != null)
        RunStateChanged(sender, e);
    }

    private void tpiModule_UserNameChanged(object sender, EventArgs e)
    {
      if (UserNameChanged != null)
        UserNameChanged(sender, e);
    }

    private void tpiModule_ValidityChanged(object sender, EventArgs e)
    {
      if (ValidityChanged != null)
        ValidityChanged(sender, e);
    }

    /// <summary>
    /// Subscribers are raised on a new thread so the instrument call that reported the change can
    /// return first. No thread is started when there are no subscribers, and a failure to start one
    /// is swallowed, so that notification is lost.
    /// </summary>
    private void Module_GroupsChanged(object sender, ObjectEventArgs e)
    {
      // special case to start a thread so that the subscribers are
      // notified after the la operating system has returned.
      // we do not need a thread if there are no subscribers.
      if (GroupsChanged != null)
      {
        try
        {
          Thread thread = new Thread(new ThreadStart(SendGroupsChangedEventAfterPause));
          thread.Start();
        }
        catch
        {
        }
      }
    }

    private void SendGroupsChangedEventAfterPause()
    {
      // Read once: the last subscriber may have left since the thread was started.
      BlankEventHandler groupsChanged = GroupsChanged;
      if (groupsChanged != null)
      {
        groupsChanged();
      }
    }
    #endregion remote event handlers
    #endregion event handling

    /// <summary>
    /// Release the COM interface.
    /// </summary>
    public void Dispose()
    {
      // Mirrors the constructor's subscriptions one for one. Keep both lists in step when adding
      // events.
      tpiModule.Defaulted -= new EventHandler(erDefaulted.OnRemoteEvent);
      tpiModule.RunStateChanged -= new RunStateChangedHandler(erRunStateChanged.OnRemoteEvent);
      tpiModule.UserNameChanged -= new EventHandler(erUserNameChanged.OnRemoteEvent);
      tpiModule.ValidityChanged -= new EventHandler(erValidityChanged.OnRemoteEvent);
      tpiModule.GetChannelGroupingObject().GroupsChanged -= new ObjectEventHandler(erGroupsChanged.OnRemoteEvent);
    }

    /// <summary>
    /// This represents the acquisition state of the logic analyser.
    /// </summary>
    public enum RunStateValue
    {
      IDLE,
      READY,
      STARTED,
      ARMED,
      TRIGGERED,
      COMPLETE,
    }
  }
}
