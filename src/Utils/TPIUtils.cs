namespace Nexus.TPI.Utils
{
	/// <summary>
	/// Static class that allows for TPI-specific objects to be converted into either
	/// specific TPI or IVIEW.NET objects.
	/// </summary>
	public class TPIUtils
	{
		//This class only has static methods as to prevent its construction
		private TPIUtils()
		{}

		/// <summary>
		/// Converts a Nexus Module's run state value into a Tek Module's run state value.
		/// </summary>
		/// <param name="v">
		/// The original RunState value that needs to be converted
		/// </param>
		/// <returns>
		/// The converted run state value
		/// </returns>
		public static Tektronix.LogicAnalyzer.Common.RunStateValue ToTekRunState(Module.RunStateValue v){
			// Each value maps to the state of the same name in the Tek model.
			switch(v){
				case Module.RunStateValue.ARMED:
					return Tektronix.LogicAnalyzer.Common.RunStateValue.ARMED;
				case Module.RunStateValue.COMPLETE:
					return Tektronix.LogicAnalyzer.Common.RunStateValue.COMPLETE;
				case Module.RunStateValue.IDLE:
					return Tektronix.LogicAnalyzer.Common.RunStateValue.IDLE;
				case Module.RunStateValue.READY:
					return Tektronix.LogicAnalyzer.Common.RunStateValue.READY;
				case Module.RunStateValue.STARTED:
					return Tektronix.LogicAnalyzer.Common.RunStateValue.STARTED;
				case Module.RunStateValue.TRIGGERED:
					return Tektronix.LogicAnalyzer.Common.RunStateValue.TRIGGERED;
			}

			// Any value not listed above falls back to IDLE, so an unknown state reads as idle
			// instead of throwing.
			return Tektronix.LogicAnalyzer.Common.RunStateValue.IDLE;
		}
		/// <summary>
		/// Converts a Tek Module's run state value into a Nexus Module's run state value.
		/// </summary>
		/// <param name="v">
		/// The original RunState value that needs to be converted
		/// </param>
		/// <returns>
		/// The converted run state value
		/// </returns>
		public static Module.RunStateValue ToNexusRunState(Tektronix.LogicAnalyzer.Common.RunStateValue v){
			switch(v){
				case Tektronix.LogicAnalyzer.Common.RunStateValue.ARMED:
					return Module.RunStateValue.ARMED;
				case Tektronix.LogicAnalyzer.Common.RunStateValue.COMPLETE:
					return Module.RunStateValue.COMPLETE;
				case Tektronix.LogicAnalyzer.Common.RunStateValue.IDLE:
					return Module.RunStateValue.IDLE;
				case Tektronix.LogicAnalyzer.Common.RunStateValue.READY:
					return Module.RunStateValue.READY;
				case Tektronix.LogicAnalyzer.Common.RunStateValue.STARTED:
					return Module.RunStateValue.STARTED;
				case Tektronix.LogicAnalyzer.Common.RunStateValue.TRIGGERED:
					return Module.RunStateValue.TRIGGERED;
			}

			// Any Tek state not listed above is reported as IDLE.
			return Module.RunStateValue.IDLE;
		}

		/// <summary>
		/// Converts a Nexus Module's Acquisition Mode value into a Tek Modules Acquisition Mode value.
		/// </summary>
		/// <param name="v">
		/// The original Acquisition Mode value that needs to be converted
		/// </param>
		/// <returns>
		/// The converted Acquisition Mode value value
		/// </returns>
		public static Tektronix.LogicAnalyzer.Common.DataSetValue ToTekDataset(DataSetValue v){
			// The Nexus data set is mapped to the Tek value of the same name.
			switch(v){
				case DataSetValue.Compare:
					return Tektronix.LogicAnalyzer.Common.DataSetValue.Compare;
				case DataSetValue.Invalid:
					return Tektronix.LogicAnalyzer.Common.DataSetValue.Invalid;
				case DataSetValue.MagniVu:
					return Tektronix.LogicAnalyzer.Common.DataSetValue.MagniVu;
				case DataSetValue.Main:
					return Tektronix.LogicAnalyzer.Common.DataSetValue.Main;
				case DataSetValue.Violation:
					return Tektronix.LogicAnalyzer.Common.DataSetValue.Violation;
			}
			// Any value not listed above falls back to Main, the set acquired by default.
			return Tektronix.LogicAnalyzer.Common.DataSetValue.Main;
		}

		/// <summary>
		/// Converts a Tek Module's Acquisition Mode value into a Nexus Module's Acquisition Mode value.
		/// </summary>
		/// <param name="v">
		/// The original Acquisition Mode value that needs to be converted
		/// </param>
		/// <returns>
		/// The converted Acquisition Mode value value
		/// </returns>
		public static DataSetValue ToNexusDataset(Tektronix.LogicAnalyzer.Common.DataSetValue v){
			switch(v){
				case Tektronix.LogicAnalyzer.Common.DataSetValue.Compare:
					return DataSetValue.Compare;
				case Tektronix.LogicAnalyzer.Common.DataSetValue.Invalid:
					return DataSetValue.Invalid;
				case Tektronix.LogicAnalyzer.Common.DataSetValue.MagniVu:
					return DataSetValue.MagniVu;
				case Tektronix.LogicAnalyzer.Common.DataSetValue.Main:
					return DataSetValue.Main;
				case Tektronix.LogicAnalyzer.Common.DataSetValue.Violation:
					return DataSetValue.Violation;
			}
			// Any Tek value not listed above maps to Main, matching ToTekDataset.
			return DataSetValue.Main;
		}

	
	}
}
