using Tektronix.LogicAnalyzer.TpiNet;

namespace Nexus.TPI.GUI
{
	/// <summary>
	/// This a Necessary Form System for a Plug-In User Interface to be added
	/// to the TLA.
	/// </summary>
	/// <remarks>
	/// Another way to describe this window is that it is a head object that encloses
	/// the system in the plug-in realm.  It is the "Plug-In Framework" 
	/// </remarks>
	public class PlugInForm:Tektronix.LogicAnalyzer.TpiNet.TlaForm
	{
		/// <summary>
		/// A reference to the TLA class object
		/// </summary>
		protected TLA tla;

		/// <summary>
		/// An empty default constructor
		/// </summary>
		public PlugInForm()
		{

		}
		/// <summary>
		/// A constructor that initializes PlugInForm by setting its
		/// reference to the TLA class object
		/// </summary>
		/// <param name="tla">
		/// A reference object to the TLA class object
		/// </param>
		public PlugInForm(TLA tla)
		{	
			// The reference may be null; nothing here checks it.
			this.tla = tla;
		}
	}
}
