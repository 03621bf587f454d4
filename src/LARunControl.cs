using System;
using Tektronix.LogicAnalyzer.TpiNet;

namespace Nexus.TPI
{
  /// <summary>
  /// Useful for controlling the acquisition of data (ie: start and stop runs.)
  /// </summary>
  [Serializable]
  public class LARunControl : IDisposable
  {
    /// <summary>
    /// Default constructor, forbidden to create, but the
    /// serialization process uses it.
    /// </summary>
    private LARunControl() // forbidden to create
    {
    }

    /// <summary>
    /// Wires each instrument event to a remoter, then each remoter to a private handler that raises
    /// this object's public event. Dispose removes only the first of these two links.
    /// </summary>
    internal LARunControl(ITlaRunControl rc)
    {
      this.rc = rc;
      erRunStarted = new EventRemoter();
      erRunCompleted = new EventRemoter();
      erRepetitiveIterationStopped = new EventRemoter();
      erRepetitiveRunStopped = new RepetitiveStopRemoter();
      // Subscriptions use new delegate instances; Dispose can still remove them because delegates
      // with the same target and method compare equal.
      rc.RunStarted += new EventHandler(erRunStarted.OnRemoteEvent);
      rc.RunCompleted += new EventHandler(erRunCompleted.OnRemoteEvent);
      rc.RepetitiveIterationStopped += new EventHandler(erRepetitiveIterationStopped.OnRemoteEvent);
      rc.RepetitiveRunStopped += new RepetitiveStopHandler(erRepetitiveRunStopped.OnRemoteEvent);

      erRunStarted.RemoteEventOccurred += new EventHandler(rc_RunStarted);
      erRunCompleted.RemoteEventOccurred += new EventHandler(rc_RunCompleted);
      erRepetitiveIterationStopped.RemoteEventOccurred += new EventHandler(rc_RepetitiveIterationStopped);
      erRepetitiveRunStopped.RemoteEventOccurred += new RepetitiveStopHandler(rc_RepetitiveRunStopped);
    }

    /// <summary>
    /// Turn on or off repetive trigger mode.
    /// </summary>
    public bool IsRepetitive
    {
      get
      {
        return rc.IsRepetitive;
      }
      set
      {
        rc.IsRepetitive = value;
      }
    }

    /// <summary>
    /// True if the logic analyser is acquiring data, false is not.
    /// </summary>
    public bool IsRunning
    {
      get
      {
        return rc.IsRunning;
      }
    }

    /// <summary>
    /// Get the number of times that the acquisition has run since
    /// the setup was last loaded.
    /// </summary>
    public int RunCount
    {
      get
      {
        return rc.RunCount;
      }
    }

    /// <summary>
    /// Get the tpi interface that has been wrapped by this object.
    /// </summary>
    public ITlaRunControl ITlaRunControl
    {
      get
      {
        return rc;
      }
    }

    /// <summary>
    /// Request more data from the logic analyser.
    /// 
    /// </summary>
    public void RequestRun()
    {
      // Only ApplicationException is translated. Any other exception type from Run passes through
      // unchanged.
      try
      {
        rc.Run();
      }
      catch (ApplicationException ex)
      {
        // The message is lower-cased so the keyword tests ignore case. The tests run in order and
        // the first match wins, so a message naming both "data sources" and "diagnostic" is
        // reported as NO_ENABLED_DATASOURCE.
        string msg = ex.Message.ToLower();
        if (msg.IndexOf("data sources") >= 0)
        {
          throw new LARunControlException(LARunControlException.Reason.NO_ENABLED_DATASOURCE, ex.Message);
        }
        else if (msg.IndexOf("diagnostic") >= 0)
        {
          throw new LARunControlException(LARunControlException.Reason.DIAGNOSTIC_FAILURE, ex.Message);

        }
        else if (msg.IndexOf("iview") >= 0)
        {
          throw new LARunControlException(LARunControlException.Reason.IVIEW_FAILURE, ex.Message);
        }
        else
        {
          // Every ApplicationException leaves as an LARunControlException. The original text is
          // kept as its message.
          throw new LARunControlException(LARunControlException.Reason.UNKNOWN, ex.Message);
        }
      }
    }

    /// <summary>
    /// Request that the logic analyser stop acquiring.
    /// </summary>
    public void RequestStop()
    {
      rc.Stop();
    }

    /// <summary>
    /// Release the COM interface.
    /// </summary>
    public void Dispose()
    {
      // Each handler removed here must match the one added in the constructor, remoter for
      // remoter. An event added there without a matching line here stays subscribed after Dispose.
      rc.RunStarted -= new EventHandler(erRunStarted.OnRemoteEvent);
      rc.RunCompleted -= new EventHandler(erRunCompleted.OnRemoteEvent);
      rc.RepetitiveIterationStopped -= new EventHandler(erRepetitiveIterationStopped.OnRemoteEvent);
      rc.RepetitiveRunStopped -= new RepetitiveStopHandler(erRepetitiveRunStopped.OnRemoteEvent);
    }

    /// <summary>
    /// Called when the logic analyser has started acquisition.
    /// </summary>
    public event EventHandler OnRunStart;

    /// <summary>
    /// Called when the logic analyser has completed an acquisition.
    /// </summary>
    public event EventHandler OnRunCompleted;

    /// <summary>
    /// Called when the logic analyser has completed one iteration
    /// of a repetitive acquisition.
    /// </summary>
    public event EventHandler OnRepetitiveInterationStopped;

    /// <summary>
    /// Called when the logic analyser has completed all iterations
    /// of a repetitive acquisition.
    /// </summary>
    public event EventHandler OnRepetitiveRunStopped;

    #region private
    /// <summary>
    /// logic analyser run control interface
    /// </summary>
    private ITlaRunControl rc;
    // event remoters for the interface
    private EventRemoter erRunStarted;
    private EventRemoter erRunCompleted;
    private EventRemoter erRepetitiveIterationStopped;
    private RepetitiveStopRemoter erRepetitiveRunStopped;
    #endregion

    #region events
    /// <summary>
    /// Nobody may be subscribed, so the event is checked for null before it is raised. The sender
    /// is passed on as received from the remoter, not replaced with this object.
    /// </summary>
    private void rc_RunStarted(object sender, EventArgs e)
    {
      if (OnRunStart != null)
        OnRunStart(sender, e);
    }

    private void rc_RunCompleted(object sender, EventArgs e)
    {
      if (OnRunCompleted != null)
        OnRunCompleted(sender, e);
    }

    private void rc_RepetitiveIterationStopped(object sender, EventArgs e)
    {
      if (OnRepetitiveInterationStopped != null)
        OnRepetitiveInterationStopped(sender, e);
    }

    /// <summary>
    /// RepetitiveStopArgs is raised through a plain EventHandler. Subscribers must cast e to read
    /// its stop details.
    /// </summary>
    private void rc_RepetitiveRunStopped(object sender, RepetitiveStopArgs e)
    {
      if (OnRepetitiveRunStopped != null)
        OnRepetitiveRunStopped(sender, e);
    }
    #endregion events
  }
}
