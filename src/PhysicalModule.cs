/*
 * Read-only wrapper over a TpiNet IPhysicalModule that passes through its model name and firmware
 * version and exposes its slot and mainframe number.
 */
using Tektronix.LogicAnalyzer.TpiNet;

namespace Nexus.TPI
{
	/// <summary>
	/// Summary description for PhysicalModule.
	/// </summary>
	public class PhysicalModule
	{
		private PhysicalModule(){}
		internal PhysicalModule(IPhysicalModule mod){
			this.mod = mod;
		}

		private IPhysicalModule mod;

		public string Name{
			get{
				return mod.ModelName;
			}
		}

		public string FirmwareVersion{
			get{
				return this.mod.FirmwareVersion;
			}
		}

		/// <summary>
		/// Only an IPhysicalInternalModule has a slot; any other module returns -1 here, and
		/// MainFrameNumber does the same.
		/// </summary>
		public int Slot{
			get{
				if(mod is IPhysicalInternalModule){
					return (mod as IPhysicalInternalModule).Slot;
				}
				return -1;
			}
		}

		public int MainFrameNumber{
			get{
				if(mod is IPhysicalInternalModule){
					return (mod as IPhysicalInternalModule).MainframeNumber;
				}
				return -1;
			}
		}
	}
}
