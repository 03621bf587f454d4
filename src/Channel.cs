using System;
using Tektronix.LogicAnalyzer.Common;

namespace Nexus.TPI
{
  /// <summary>
  /// This represents a probe bit.
  /// </summary>
  public class Channel
  {
    /// <summary>
    /// Forbidden to create directly.
    /// </summary>
    private Channel() // forbidden to create
    {
    }

    /// <summary>
    /// Use this method to create from the COM interface.
    /// </summary>
    /// <param name="tpiChannelBit">a COM interface to a 
    /// channel bit</param>
    internal Channel(IChannelBit tpiChannelBit)
    {
      this.tpiChannelBit = tpiChannelBit;
    }

    #region properties
    /// <summary>
    /// Positive logic or negative logic.
    /// 
    /// Positive = 1
    /// Negative = 0
    /// </summary>
    public PolarityValue Polarity
    {
      get
      {
        // Any value other than Negative is reported as Positive.
        Tektronix.LogicAnalyzer.Common.PolarityValue p = tpiChannelBit.Polarity;
        if (p == Tektronix.LogicAnalyzer.Common.PolarityValue.Negative)
          return PolarityValue.Negative;
        else
          return PolarityValue.Positive;
      }
      set
      {
        try
        {
          if (value == PolarityValue.Negative)
            tpiChannelBit.Polarity = Tektronix.LogicAnalyzer.Common.PolarityValue.Negative;
          else
            tpiChannelBit.Polarity = Tektronix.LogicAnalyzer.Common.PolarityValue.Positive;
        }
        catch
        {
          throw new TLAException(TLAException.Type.READ_ONLY, "Could not change channel polarity.");
        }
      }
    }

    /// <summary>
    /// Name of the channel supplied by the user.
    /// </summary>
    public string NameUser
    {
      get
      {
        return tpiChannelBit.Name;
      }
      set
      {
        try
        {
          // Trimmed like group names. Any failure, including a null value, becomes READ_ONLY.
          tpiChannelBit.Name = value.Trim();
        }
        catch
        {
          throw new TLAException(TLAException.Type.READ_ONLY, "Could not change channel user name.");
        }
      }
    }

    /// <summary>
    /// Name of the channel supplied by the factory.
    /// </summary>
    public string NameHardware
    {
      get
      {
        return tpiChannelBit.HardwareName;
      }
    }

    /// <summary>
    /// Some channels can not group because doing so would leave the
    /// hardware probe configuration in an irregular state.
    /// 
    /// This channel can be assigned to a group, so CanGroup
    /// is true..
    /// </summary>
    public bool CanGroup
    {
      get
      {
        return tpiChannelBit.CanGroup;
      }
    }

    /// <summary>
    /// Some channels can not be grouped because they are wired
    /// to a special purpose connector.
    /// 
    /// The channel is wired to a probe and FromProbe is true.
    /// </summary>
    public bool FromProbe
    {
      get
      {
        return tpiChannelBit.FromProbe;
      }
    }
    #endregion properties

    public IChannelBit IChannelBit { get { return tpiChannelBit; } }

    public override string ToString()
    {
      // Falls back to the factory name when no user name is set. ChannelGroup.AssignChannels
      // builds its channel list from this text.
      if (NameUser.Equals(""))
        return NameHardware;
      else
        return NameUser;
    }

    #region private
    private IChannelBit tpiChannelBit;
    #endregion private

    /// <summary>
    /// Polarity is positive logic or negative logic.
    /// </summary>
    public enum PolarityValue
    {
      /// <summary>
      /// The numeric values matter: Positive is 1 and Negative is 0, so the enum's default value is
      /// Negative.
      /// </summary>
      Positive = 1,
      Negative = 0
    }
  }
}
