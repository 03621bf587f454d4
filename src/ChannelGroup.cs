using System;
using Tektronix.LogicAnalyzer.Common;

namespace Nexus.TPI
{
  /// <summary>
  /// This class represents a group of probe bits.
  /// </summary>
  public class ChannelGroup
  {
    /// <summary>
    /// Create a group object in the LAModule given.
    /// </summary>
    /// <param name="module">module to create on</param>
    /// <param name="name">group name</param>
    public ChannelGroup(LAModule module, string name)
    {
      // The group is created and then added to the module. Only after AddGroup is it part of the
      // module's grouping.
      tpiChannelGroup = module.ILAModule.GetChannelGroupingObject().CreateGroup(name);
      module.ILAModule.GetChannelGroupingObject().AddGroup(tpiChannelGroup);
    }

    /// <summary>
    /// used internally to wrap TPI object
    /// </summary>
    /// <param name="tpiChannelGroup"></param>
    internal ChannelGroup(IChannelGroup tpiChannelGroup)
    {
      this.tpiChannelGroup = tpiChannelGroup;
    }

    /// <summary>
    /// Useful for displaying this object (ie, listboxes, etc)
    /// </summary>
    /// <returns>group name</returns>
    public override string ToString()
    {
      return Name;
    }

    /// <summary>
    /// Re-assign the channels to this group.
    /// 
    /// Channels are specified in a comma separated list,
    /// with a comma separating each channel name.
    /// 
    /// Example:
    /// 
    /// "D0,D1,CLK1,CLK0"
    /// </summary>
    /// <param name="commaSeparatedChannelList">channels</param>
    /// <returns>change succeeded</returns>
    public bool AssignChannels(string commaSeparatedChannelList)
    {
      try
      {
        // Any error from the instrument, such as an unknown channel name, is turned into false.
        tpiChannelGroup.BitsAssigned = commaSeparatedChannelList;
        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// Re-assign the channels to this group.
    /// 
    /// The order of the channels is the order in the channel array.
    /// </summary>
    /// <param name="channels">assign this channel array to the group</param>
    public bool AssignChannels(Channel[] channels)
    {
      string chanNames = "";
      for (int i = 0; i < channels.Length; i++)
      {
        // Each channel contributes its user name, or its hardware name when the user name is
        // empty. For example, three channels give "D0,D1,CLK0", and an empty array sends "".
        chanNames += channels[i].ToString();
        if (i != channels.Length - 1)
          chanNames += ",";
      }
      return AssignChannels(chanNames);
    }

    /// <summary>
    /// Get a list of the channels associated with this group.
    /// </summary>
    /// <returns></returns>
    public Channel[] GetChannels()
    {
      int numChans = NumberOfChannels;
      Channel[] channels = new Channel[numChans];
      // Positions go from 0 to NumberOfChannels - 1, in the group's own bit order.
      for (short i = 0; i < numChans; i++)
      {
        channels[i] = new Channel(tpiChannelGroup.BitOfGroup(i));
      }
      return channels;
    }
    #region properties

    /// <summary>
    /// Name of the group.
    /// </summary>
    public string Name
    {
      get
      {
        return tpiChannelGroup.Name;
      }
      set
      {
        try
        {
          // The name is trimmed before it is stored, so " A " is saved as "A". A null value throws
          // inside the try and is reported as READ_ONLY.
          tpiChannelGroup.Name = value.Trim();
        }
        catch
        {
          // Every failure, whatever its cause, is reported as READ_ONLY.
          throw new TLAException(TLAException.Type.READ_ONLY, "Could not change group name.");
        }
      }
    }

    /// <summary>
    /// Number of channels assigned to this group.
    /// </summary>
    public short NumberOfChannels
    {
      get
      {
        return tpiChannelGroup.NumberOfBits;
      }
    }

    /// <summary>
    /// Received trigger to acquisition time offset.
    /// </summary>
    public Decimal TimeOffset
    {
      get
      {
        return tpiChannelGroup.TimeOffset;
      }
    }
    #endregion properties

    public IChannelGroup IChannelGroup { get { return tpiChannelGroup; } }

    #region private
    private IChannelGroup tpiChannelGroup;
    #endregion private
  }
}
