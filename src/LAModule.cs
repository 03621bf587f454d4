using System;
using System.Collections;
using Tektronix.LogicAnalyzer.Common;
using Tektronix.LogicAnalyzer.TpiNet;

namespace Nexus.TPI
{
  /// <summary>
  /// Respresents an LA Module.
  /// </summary>
  public class LAModule : Module
  {
    /// <summary>
    /// Default constructor
    /// </summary>
    private LAModule() // forbidden to create, but serialization uses it
      : base(null)
    {
    }

    /// <summary>
    /// Create a respresentation OBJECT from the COM interface
    /// </summary>
    /// <param name="tpiModule"></param>
    internal LAModule(ILAModule tpiModule) : base((IModule)tpiModule)
    {
      // Kept as the LA-specific interface; the base class holds the same object typed as IModule.
      module = tpiModule;
    }

    /// <summary>
    /// Get the name of the module support package (as entered into the
    /// installation CD.)
    /// </summary>
    /// <returns>support package name, or Generic</returns>
    public string GetSupportPackageName()
    {
      return module.GetSupportPackageName();
    }

    /// <summary>
    /// Get the path of the module support package.
    /// </summary>
    /// <returns>support package path</returns>
    public string GetSupportPackagePath()
    {
      return module.GetSupportPackagePath();
    }

    /// <summary>
    /// Useful for listing modules.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      return UserName;
    }

    /// <summary>
    /// Delete a group.
    /// </summary>
    /// <param name="group">group to be removed</param>
    /// <returns>returns false if the group could not be deleted</returns>
    public bool RemoveGroup(ChannelGroup group)
    {
      // Removal is by the group's current name, and any failure is reported as false rather than
      // thrown.
      try
      {
        module.GetChannelGroupingObject().RemoveGroup(group.Name);
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// Get the clock modes that the hardware in this module supports.
    /// </summary>
    /// <returns>Clock Modes</returns>
    public ClockModeValue[] GetSupportedClockModes()
    {
      ClockModeValue[] clockModes;
      // Each instrument value is converted one for one, so the result has the same length and
      // order as the hardware's list.
      Tektronix.LogicAnalyzer.TpiNet.ClockModeValue[] tekClockModes = module.GetClockModeObject().SupportedClockModes;
      clockModes = new ClockModeValue[tekClockModes.Length];
      for (int i = 0; i < clockModes.Length; i++)
      {
        clockModes[i] = Utility.TekClockModeToNexus(tekClockModes[i]);
      }
      return clockModes;
    }

    /// <summary>
    /// Test if a clock mode is supported (based on the probe
    /// configuration, etc.)
    /// </summary>
    /// <param name="clockMode"> clock mode</param>
    /// <returns>result</returns>
    public bool IsClockModeSupported(ClockModeValue clockMode)
    {
      Tektronix.LogicAnalyzer.TpiNet.ClockModeValue[] tekClockModes = module.GetClockModeObject().SupportedClockModes;
      // The requested mode is converted to the instrument's type before the comparison. An empty
      // supported list always gives false.
      Tektronix.LogicAnalyzer.TpiNet.ClockModeValue clockModeTek = Utility.NexusClockModeToTek(clockMode);
      for (int i = 0; i < tekClockModes.Length; i++)
      {
        if (tekClockModes[i] == clockModeTek)
          return true;
      }
      return false;
    }

    public Channel[] GetAllChannels()
    {
      // Builds fresh wrappers from the module's full bit list on every call.
      ArrayList tpiChannels = module.GetChannelGroupingObject().Bits;
      Channel[] channels = new Channel[tpiChannels.Count];
      for (int i = 0; i < tpiChannels.Count; i++)
      {
        channels[i] = new Channel(tpiChannels[i] as IChannelBit);
      }
      return channels;
    }

    public Channel GetChannelByUserName(string channelNameUser)
    {
      Channel[] channels = GetAllChannels();
      for (int i = 0; i < channels.Length; i++)
      {
        // The lookup is exact and case-sensitive, and the first match is returned or null if none.
        // A channel with no user name only matches an empty string.
        if (channels[i].NameUser.Equals(channelNameUser))
          return channels[i];
      }
      return null;
    }

    public Channel GetChannelByHardwareName(string channelNameHardware)
    {
      Channel[] channels = GetAllChannels();
      for (int i = 0; i < channels.Length; i++)
      {
        if (channels[i].NameHardware.Equals(channelNameHardware))
          return channels[i];
      }
      return null;
    }

    public string[] GetThresholdSettingsGroups()
    {
      IThresholds thresholds = module.GetThresholdsObject();
      // The position in this array is the threshold index. SetThreshold and GetThreshold rely on
      // the names and indices lining up.
      string[] names = new string[thresholds.Length];
      for (int i = 0; i < thresholds.Length; i++)
      {
        names[i] = thresholds.GetName(i);
      }
      return names;
    }

    public bool SetThreshold(string groupName, double volts)
    {
      string[] groupNames = GetThresholdSettingsGroups();
      // The first group whose name matches exactly is changed. Returns false and changes nothing
      // when no name matches.
      for (int i = 0; i < groupNames.Length; i++)
      {
        if (groupNames[i].Equals(groupName))
        {
          module.GetThresholdsObject().SetVolts(i, volts);
          return true;
        }
      }
      return false;
    }

    public bool GetThreshold(string groupName, ref double volts)
    {
      string[] groupNames = GetThresholdSettingsGroups();
      for (int i = 0; i < groupNames.Length; i++)
      {
        if (groupNames[i].Equals(groupName))
        {
          // volts is written only on a match. On false the caller's value is left as it was.
          volts = module.GetThresholdsObject().GetVolts(i);
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Get the logic analyser specific form of data from the module.
    /// </summary>
    /// <returns></returns>
    public LAAcquisitionData GetLAAcquisitionData()
    {
      // Unlike GetAcquisitionData, this always builds the LA wrapper without checking the data
      // object's type.
      return new LAAcquisitionData(module.GetAcquisitionDataObject());
    }
    #region properties

    /// <summary>
    /// Memory depth is the number of samples that will be captured
    /// for each acquisition of data.
    /// </summary>
    public long MemoryDepth
    {
      get
      {
        return module.GetMemoryDepthObject().MemoryDepth;
      }
      set
      {
        module.GetMemoryDepthObject().MemoryDepth = value;
      }
    }

    /// <summary>
    /// Returns the maximum memory depth supported by the logic analyser
    /// and hardware configuration.
    /// </summary>
    public long MemoryDepthMaximum
    {
      get
      {
        return module.GetMemoryDepthObject().MaximumMemoryDepth;
      }
    }

    /// <summary>
    /// Returns the minimum memory depth supported by the logic analyser
    /// and hardware configuration.
    /// </summary>
    public long MemoryDepthMinimum
    {
      get
      {
        return module.GetMemoryDepthObject().MinimumMemoryDepth;
      }
    }

    /// <summary>
    /// Normal data capture is controlled by running clock or 
    /// a time-based capture. Either strobing or an external
    /// digitizing clock technique is used.
    /// 
    /// Strobed timing is supported on TLA 700 series LAs with
    /// a P6810 module installed.
    /// </summary>
    public ClockModeValue ClockMode
    {
      get
      {
        return Utility.TekClockModeToNexus(module.GetClockModeObject().ClockMode);
      }
      set
      {
        module.GetClockModeObject().ClockMode = Utility.NexusClockModeToTek(value);
      }
    }

    public AcquireModeValue AcquireMode
    {
      get
      {
        return TekAcquireModeToNexus(module.GetAcquireModeObject().AcquireMode);
      }
      set
      {
        module.GetAcquireModeObject().AcquireMode = NexusAcquireModeToTek(value);
      }
    }

    /// <summary>
    /// Get the logic analyzer module's physical probe or probes.
    /// </summary>
    public PhysicalModule[] PhysicalModules
    {
      get
      {
        IPhysicalModule[] tpiModules = module.PhysicalModuleArray;
        PhysicalModule[] modules;
        modules = new PhysicalModule[tpiModules.Length];
        for (int i = 0; i < tpiModules.Length; i++)
        {
          modules[i] = new PhysicalModule(tpiModules[i]);
        }
        return modules;
      }
    }
    #endregion

    public ILAModule ILAModule { get { return module; } }

    #region private
    private ILAModule module;

    /// <summary>
    /// Any instrument value other than Block, Glitches or Normal maps to SETUP_AND_HOLD.
    /// </summary>
    private AcquireModeValue TekAcquireModeToNexus(Tektronix.LogicAnalyzer.TpiNet.AcquireModeValue am)
    {
      if (am == Tektronix.LogicAnalyzer.TpiNet.AcquireModeValue.Block)
        return AcquireModeValue.BLOCKS;
      else if (am == Tektronix.LogicAnalyzer.TpiNet.AcquireModeValue.Glitches)
        return AcquireModeValue.GLITCHES;
      else if (am == Tektronix.LogicAnalyzer.TpiNet.AcquireModeValue.Normal)
        return AcquireModeValue.NORMAL;
      else
        return AcquireModeValue.SETUP_AND_HOLD;
    }

    private Tektronix.LogicAnalyzer.TpiNet.AcquireModeValue NexusAcquireModeToTek(AcquireModeValue am)
    {
      // Any value other than BLOCKS, GLITCHES or NORMAL is sent as SetupHold.
      if (am == AcquireModeValue.BLOCKS)
        return Tektronix.LogicAnalyzer.TpiNet.AcquireModeValue.Block;
      else if (am == AcquireModeValue.GLITCHES)
        return Tektronix.LogicAnalyzer.TpiNet.AcquireModeValue.Glitches;
      else if (am == AcquireModeValue.NORMAL)
        return Tektronix.LogicAnalyzer.TpiNet.AcquireModeValue.Normal;
      else
        return Tektronix.LogicAnalyzer.TpiNet.AcquireModeValue.SetupHold;
    }
    #endregion private
    /// <summary>
    /// AcquireMode takes one of the following values:
    /// 
    /// BLOCKS - Actually not meant to be supported, but might work.
    /// GLITCHES - Not meant to be supported, but might work.
    /// NORMAL - Single block mode
    /// SETUP_AND_HOLD - Not supported.
    /// </summary>
    public enum AcquireModeValue
    {
      BLOCKS,
      GLITCHES,
      NORMAL,
      SETUP_AND_HOLD
    }
  }
}
