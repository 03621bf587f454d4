/*
 * An exception carrying a Type that classifies the error, read back through ErrorType.
 */
using System;

namespace Nexus.TPI
{
	/// <summary>
	/// Summary description for TLAException.
	/// </summary>
	public class TLAException:Exception
	{
		private Type type;
		public enum Type{
			UNKNOWN,
			CONNECTION_PROBLEM,
			READ_ONLY
		}

		/// <summary>
		/// A message alone gives the type UNKNOWN.
		/// </summary>
		public TLAException(string message):base(message){
			type = Type.UNKNOWN;
		}

		public TLAException(Type type, string message):base(message){
			this.type = type;
		}

		public Type ErrorType{
			get{ return type; }
		}
	}
}
