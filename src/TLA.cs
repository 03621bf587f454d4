/*
 * Connects to a logic analyzer system, either remotely through a client config file or through
 * plug-in support, and keeps a list of LAModule wrappers for the system's data sources. Both init
 * paths end in Initialize, which creates the run control, relays the system's Defaulted and
 * DataSourcesChanged events through remoter objects and builds the module list. When either event
 * arrives, the list is rebuilt before this class raises its own event of the same name, so
 * subscribers that call GetLAModules see the new modules.
 */
using System;
using System.IO;
using System.Collections;
using Tektronix.LogicAnalyzer.TpiNet;
using Nexus.TPI.GUI;

namespace Nexus.TPI
{
	/// <summary>
	/// Summary description for TLA.
	/// </summary>
	[Serializable]
	public class TLA : IDisposable
	{
		
		private ITlaSystem system = null;
		private ITlaPlugInSupport plugInSupport = null;
		private string version = null;
		private ArrayList laModules = new ArrayList();
		
		private EventRemoter erSystemDefaulted;
		private CollectionChangedRemoter erCollectionChanged;

		public event EventHandler Defaulted;

		public event EventHandler DataSourcesChanged;
		
		private bool remoteConnection;
		private LARunControl runControl;
		
		/// <summary>
		/// Builds a new array of the 12 entries on each call, so a caller may change the array
		/// without affecting later calls.
		/// </summary>
		public static Probe[] GetKnownProbes(){
			Probe[] probes = new Probe[12];
			int i = 0;
			probes[i++] = new Probe("P6419", 17, Probe.Type.SINGLE_ENDED, 1, 2);
			probes[i++] = new Probe("P6418", 17, Probe.Type.SINGLE_ENDED, 1, 2);
			probes[i++] = new Probe("P6417", 17, Probe.Type.SINGLE_ENDED, 1, 2);
			probes[i++] = new Probe("P6434", 34, Probe.Type.SINGLE_ENDED, 1, 2);
			probes[i++] = new Probe("P6810", 34, Probe.Type.DIFFERENTIAL,  1, 4);
			probes[i++] = new Probe("P6860", 34, Probe.Type.SINGLE_ENDED,  1, 4);
			probes[i++] = new Probe("P6864", 17, Probe.Type.SINGLE_ENDED,  2, 4);
			probes[i++] = new Probe("P6880", 34, Probe.Type.DIFFERENTIAL,  1, 4);
			probes[i++] = new Probe("P6960", 34, Probe.Type.SINGLE_ENDED,  1, 4);
			probes[i++] = new Probe("P6964", 34, Probe.Type.SINGLE_ENDED,  4, 4);
			probes[i++] = new Probe("P6980", 34, Probe.Type.DIFFERENTIAL,  1, 4);
			probes[i++] = new Probe("P6982", 34, Probe.Type.DIFFERENTIAL,  2, 4);
			return probes;
		}

		/// <summary>
		/// Default constructor.  Will attempt to connect to the default system that is described in 
		/// TpiNetRemoteClient.config.  It will throw a TLAException if it cannot connect for any reason.
		/// </summary>
		public TLA(){
			StandAloneInit("TpiNetRemoteClient.config");
		}

		/// <summary>
		/// TLA Constructor
		/// </summary>
		public TLA(ITlaPlugInSupport support){
			PlugInInit(support);
		}

		/// <summary>
		/// Constructor that takes in the path and filename for the remote client config file.
		/// Will attempt to connect to said file.  It will throw a TLAException if it cannot 
		/// connect for any reason.
		/// </summary>
		/// <param name="remoteClientConfigFilename">The filename (and path, if it's not in the working directory) for the
		/// remote client config file.  The default value is the file described in 
		/// TpiNetRemoteClient.config.</param>
		public TLA(String remoteClientConfigFilename){
			StandAloneInit(remoteClientConfigFilename);		
		}
		
		public ITlaSystem ITlaSystem{ get{ return system; }}

		public ITlaPlugInSupport ITlaPlugInSupport{ get{ return plugInSupport; }}

		/// <summary>
		/// Makes two passes over DataSources. The first counts the ILAModule entries to size the
		/// array, and the second fills it in the same order, skipping any other kind of data
		/// source.
		/// </summary>
		public ILAModule[] ILAModules{ 
			get{
				ArrayList temp = system.DataSources;
				int length = 0;
				foreach(object o in temp){
					if(o is ILAModule){
						length++;
					}
				}
				ILAModule[] modulesRemoved = new ILAModule[length];
				int i = 0;
				foreach(object o in temp){
					if(o is ILAModule){
						modulesRemoved[i++] = o as ILAModule;
					}
				}
				return modulesRemoved;
			}
		}

		/// <summary>
		/// Replaces every wrapper with a new LAModule, so objects taken from an earlier
		/// GetLAModules call are not in the new list.
		/// </summary>
		public void ReInitialize(){
			ILAModule[] mods = this.ILAModules;
			laModules.Clear();
			foreach(ILAModule il in mods){
				laModules.Add(new LAModule(il));
			}
		}

		/// <summary>
		/// Copies the list into a fresh array, so callers get a snapshot that later rebuilds do not
		/// change.
		/// </summary>
		public LAModule[] GetLAModules(){
			LAModule[] mods = new LAModule[laModules.Count];
			for(int i = 0; i < laModules.Count; i++){
				mods[i] = laModules[i] as LAModule;
			}
			return mods;
		}
		
		/// <summary>
		/// Queried from the system on each read, whereas Version is read once at connect time.
		/// </summary>
		public  decimal SystemTriggerTime{ get{	return system.GetSystemTriggerTime(); }}

		public  string  Version{   get{ return version; }}

		public LARunControl LARunControl{
			get{
				return runControl;
			}
		}
		private void Initialize(){
			runControl = new LARunControl(system.RunControl);

			erSystemDefaulted = new EventRemoter();
			erCollectionChanged = new CollectionChangedRemoter();
			
			system.Defaulted        += new EventHandler(erSystemDefaulted.OnRemoteEvent);
			system.DataSourcesChanged += new CollectionChangedHandler(erCollectionChanged.OnRemoteEvent);
			erSystemDefaulted.RemoteEventOccurred += new EventHandler(this.system_Defaulted);
			erCollectionChanged.RemoteEventOccurred += new CollectionChangedHandler(this.system_DataSourcesChanged);
			ILAModule[] mods = this.ILAModules;
			laModules.Clear();
			foreach(ILAModule il in mods){
				laModules.Add(new LAModule(il));
			}
		}

		/// <summary>
		/// Any failure while checking the file, including the missing-file throw inside this try,
		/// is caught and rethrown as the missing-or-otherwise-inaccessible exception.
		/// </summary>
		private void  StandAloneInit(string remoteClientConfigFilename){
			remoteConnection = true;
			
			try{
				FileInfo f = new FileInfo(remoteClientConfigFilename);
				if (!f.Exists) {throw new TLAException(TLAException.Type.CONNECTION_PROBLEM, "Remote Client Config File " + remoteClientConfigFilename + " missing.");}
			}catch{
				throw new TLAException(TLAException.Type.CONNECTION_PROBLEM, "Remote Client Config File " + remoteClientConfigFilename + " missing or otherwise inaccessable.");
			}
			try{
				// Remote mode has no plug-in support, so ITlaPlugInSupport stays null.
				plugInSupport = null;
				// Any error from connecting or from reading the version becomes a
				// CONNECTION_PROBLEM exception, and Initialize is not reached.
				system = RemoteTlaSystem.Connect(remoteClientConfigFilename);
				version = system.SWVersion;
			}catch{
				throw new TLAException(TLAException.Type.CONNECTION_PROBLEM, "Could not connect to TLA.");
			}

			Initialize();
		}

		private void PlugInInit(ITlaPlugInSupport support){
			remoteConnection = false;
			try{
				this.plugInSupport = support;
				// Reading the system or its version from the support object is wrapped the same
				// way as the remote connect.
				this.system = support.System;
				version = system.SWVersion;
			}catch{
				throw new TLAException(TLAException.Type.CONNECTION_PROBLEM, "Could not connect to TLA.");
			}
			Initialize();
		}

		private void system_Defaulted(object sender, EventArgs e){
			ReInitialize();
			if(Defaulted != null) Defaulted(sender, e);
		}

		private void system_DataSourcesChanged(object sender, Tektronix.LogicAnalyzer.TpiNet.SystemCollectionEventArgs e){
			ReInitialize();
			if(DataSourcesChanged != null) DataSourcesChanged(sender, e);
		}

		/// <summary>
		/// Removes the two subscriptions on the system that Initialize made.
		/// </summary>
		public void Dispose(){
			this.ITlaSystem.Defaulted -= new EventHandler(erSystemDefaulted.OnRemoteEvent);
		    this.ITlaSystem.DataSourcesChanged -= new CollectionChangedHandler(erCollectionChanged.OnRemoteEvent);
		}

	}
}
