/*
 * Converts clock mode values between the Nexus.TPI enum and the TpiNet enum of the same member
 * names, in both directions.
 */
using Tektronix.LogicAnalyzer.TpiNet;

namespace Nexus.TPI
{
	/// <summary>
	/// Summary description for Utility.
	/// </summary>
	internal class Utility
	{
		/// <summary>
		/// Private so the class, which holds only static methods, cannot be instantiated.
		/// </summary>
		private Utility()
		{
		}
		
		/// <summary>
		/// Each member maps to the TpiNet member of the same name; for example, Nexus EXTERNAL_2X
		/// gives TpiNet EXTERNAL_2X. The tests run in order, and the first match returns.
		/// </summary>
		internal static Tektronix.LogicAnalyzer.TpiNet.ClockModeValue NexusClockModeToTek(ClockModeValue c){
			if(c == ClockModeValue.CUSTOM){	return Tektronix.LogicAnalyzer.TpiNet.ClockModeValue.CUSTOM;	}
			if(c == ClockModeValue.EXTERNAL){	return Tektronix.LogicAnalyzer.TpiNet.ClockModeValue.EXTERNAL;		}
			if(c == ClockModeValue.EXTERNAL450){ return Tektronix.LogicAnalyzer.TpiNet.ClockModeValue.EXTERNAL450;	}
			if(c == ClockModeValue.EXTERNAL_2X){ return Tektronix.LogicAnalyzer.TpiNet.ClockModeValue.EXTERNAL_2X;	}
			if(c == ClockModeValue.EXTERNAL_4X){ return Tektronix.LogicAnalyzer.TpiNet.ClockModeValue.EXTERNAL_4X; }
			if(c == ClockModeValue.INTERNAL){ return Tektronix.LogicAnalyzer.TpiNet.ClockModeValue.INTERNAL; }
			if(c == ClockModeValue.INTERNAL_2X){ return Tektronix.LogicAnalyzer.TpiNet.ClockModeValue.INTERNAL_2X; }
			if(c == ClockModeValue.INTERNAL_4X){ return Tektronix.LogicAnalyzer.TpiNet.ClockModeValue.INTERNAL_4X; }
			if(c == ClockModeValue.SOURCE_SYNC){ return Tektronix.LogicAnalyzer.TpiNet.ClockModeValue.SOURCE_SYNC; }
			
			// A value that matches none of the nine tested members, such as an out-of-range cast,
			// falls back to SOURCE_SYNC.
			return Tektronix.LogicAnalyzer.TpiNet.ClockModeValue.SOURCE_SYNC;		
		}
		
		/// <summary>
		/// Reverse mapping by the same rule, so any of the nine named members converted one way and
		/// back comes out unchanged.
		/// </summary>
		internal static ClockModeValue TekClockModeToNexus(Tektronix.LogicAnalyzer.TpiNet.ClockModeValue c){
			if(c == Tektronix.LogicAnalyzer.TpiNet.ClockModeValue.CUSTOM){	return Nexus.TPI.ClockModeValue.CUSTOM;	}
			if(c == Tektronix.LogicAnalyzer.TpiNet.ClockModeValue.EXTERNAL){	return Nexus.TPI.ClockModeValue.EXTERNAL;		}
			if(c == Tektronix.LogicAnalyzer.TpiNet.ClockModeValue.EXTERNAL_2X){ return Nexus.TPI.ClockModeValue.EXTERNAL_2X;	}
			if(c == Tektronix.LogicAnalyzer.TpiNet.ClockModeValue.EXTERNAL450){ return Nexus.TPI.ClockModeValue.EXTERNAL450;	}
			if(c == Tektronix.LogicAnalyzer.TpiNet.ClockModeValue.EXTERNAL_4X){ return Nexus.TPI.ClockModeValue.EXTERNAL_4X; }
			if(c == Tektronix.LogicAnalyzer.TpiNet.ClockModeValue.INTERNAL){ return Nexus.TPI.ClockModeValue.INTERNAL; }
			if(c == Tektronix.LogicAnalyzer.TpiNet.ClockModeValue.INTERNAL_2X){ return Nexus.TPI.ClockModeValue.INTERNAL_2X; }
			if(c == Tektronix.LogicAnalyzer.TpiNet.ClockModeValue.INTERNAL_4X){ return Nexus.TPI.ClockModeValue.INTERNAL_4X; }
			if(c == Tektronix.LogicAnalyzer.TpiNet.ClockModeValue.SOURCE_SYNC){ return Nexus.TPI.ClockModeValue.SOURCE_SYNC; }
			
			// An unmatched TpiNet value, including any member this method does not test, also
			// becomes SOURCE_SYNC.
			return Nexus.TPI.ClockModeValue.SOURCE_SYNC;			
		}
	}
}
