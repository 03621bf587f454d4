/*
 * Pairs an exception message with a Reason value, read back through ErrorReason, so callers can
 * branch on the cause.
 */
using System;

namespace Nexus.TPI
{
	/// <summary>
	/// Summary description for LARunControlException.
	/// </summary>
	public class LARunControlException:Exception
	{
		public enum Reason{
			NO_ENABLED_DATASOURCE,
			DIAGNOSTIC_FAILURE,
			IVIEW_FAILURE,
			UNKNOWN
		};
		private Reason reason;

		/// <summary>
		/// Private, so every instance must be given a reason.
		/// </summary>
		private LARunControlException(){}

		public LARunControlException(Reason reason, string message):base(message){
			this.reason = reason;
		}

		public Reason ErrorReason{
			get{ return reason; }
		}
	}
}
