using System;
using System.Windows.Forms;

namespace Nexus.TPI.GUI
{
	/// <summary>
	/// The class sets the uses its own user names from the LA Module object to update 
	/// itself in the GUI. It will also re-initialize its items when notified of any Defaults
	/// </summary>
	public class ModuleComboBox : ComboBox
	{
		/// <summary>
		/// OnLAModuleChangeHandler notifies subscribers if the user selects a
		/// particular module in the ComboBox
		/// </summary>
		public delegate void OnLAModuleChangeHandler(object sender, LAModuleEventArgs args);
		/// <summary>
		/// Recieves notification when the Module selected in the ComboBox has changed.
		/// </summary>
		public event OnLAModuleChangeHandler OnLAModuleChange;

		private TLA tla;
		private LAModule[] mods;

		/// <summary>
		/// The Constructor. Initializes the state of the class
		/// </summary>
		public ModuleComboBox()
		{
			tla = null;
		}

		//wire various events.
		private void Initialize(){
			// Subscribes to the TLA's own events, which fire after the TLA rebuilds its module
			// list, so a later ReInitialize picks up the new modules.
			tla.Defaulted += new EventHandler(tla_Defaulted);
			tla.DataSourcesChanged += new EventHandler(tla_DataSourcesChanged);
			mods = tla.GetLAModules();
			foreach(LAModule mod in mods){
				mod.UserNameChanged += new EventHandler(m_UserNameChanged);
				mod.ValidityChanged += new EventHandler(m_ValidityChanged);
			}
			// Wired only here; the TLA setter unwires it first, so each selection is reported once.
			SelectedIndexChanged += new EventHandler(ModuleComboBox_SelectedIndexChanged);
			UserNameUpdate();
		}

		/// <summary>
		/// Unhooks the old module objects before taking fresh ones, so a module dropped from the
		/// TLA no longer calls back into this box.
		/// </summary>
		private void ReInitialize(){
			foreach(LAModule mod in mods){
				// Removing a new delegate instance works because delegates of the same target and
				// method compare equal.
				mod.UserNameChanged -= new EventHandler(m_UserNameChanged);
				mod.ValidityChanged -= new EventHandler(m_ValidityChanged);
			}
			mods = tla.GetLAModules();
			foreach(LAModule mod in mods){
				mod.UserNameChanged += new EventHandler(m_UserNameChanged);
				mod.ValidityChanged += new EventHandler(m_ValidityChanged);
			}
			UserNameUpdate();
		}

		//Checks the LAModules to see if their username has been updated and updates
		//the combo box if necessary.
		private void UserNameUpdate(){
			// The index is saved before the list is rebuilt, because Items.Clear resets the
			// selection to -1.
			int tmpSelect = SelectedIndex;
			LAModule[] mods = tla.GetLAModules();
			BeginUpdate();
			Items.Clear();
			string modName = "";
			PhysicalModule[] pmods;
			foreach(LAModule module in mods){
				pmods = module.PhysicalModules;
				// Builds an entry such as "Logic(1, 2)" from the user name and the mainframe
				// number of each physical module.
				modName = module.UserName+"(";
				for(int i = 0; i < pmods.Length; i++){
					modName += pmods[i].MainFrameNumber;
					if(i != pmods.Length - 1){
						modName = modName + ", ";
					}
				}
				modName += ")";
				Items.Add(modName);
				modName = "";
			}
			EndUpdate();
			// Keeps the old selection only if it still falls inside the rebuilt list, otherwise
			// clears it.
			SelectedIndex = tmpSelect < Items.Count ? tmpSelect : -1;
		}

		/// <summary>
		/// Set the TLA connection the class will encompass. If the TLA doesn't allow 
		/// any connections to exist then a runtime error will occur
		/// </summary>
		public TLA TLA{
			get
			{
				return tla;
			}
			set
			{
				// A null value is ignored, so the box keeps any earlier connection and its
				// subscriptions. Otherwise the earlier connection and its modules are unwired first.
				if(value != null){
					if(tla != null){
						foreach(LAModule mod in mods){
							mod.UserNameChanged -= new EventHandler(m_UserNameChanged);
							mod.ValidityChanged -= new EventHandler(m_ValidityChanged);
						}
						tla.Defaulted -= new EventHandler(tla_Defaulted);
						tla.DataSourcesChanged -= new EventHandler(tla_DataSourcesChanged);
						SelectedIndexChanged -= new EventHandler(ModuleComboBox_SelectedIndexChanged);
					}
					tla = value;
					Initialize();
				}
			}
		}

		//Event handler when a TLA Defaults
		private void tla_Defaulted(object sender, EventArgs e){
			ReInitialize();
		}

		//Event handler when the the TLA's collection changes.
		private void tla_DataSourcesChanged(object sender, EventArgs e){
			ReInitialize();
		}

		//Event handler when the TLA posts a LAModule's name change.
		private void m_UserNameChanged(object sender, EventArgs e){
			UserNameUpdate();
		}

		//Event handler when the TLA posts a LAModule's validity changed.
		private void m_ValidityChanged(object sender, EventArgs e){
			// A validity change may alter the module set, so the full rebuild runs rather than a
			// name refresh.
			ReInitialize();
		}

		//unwire event handlers.
		/// <summary>
		/// A standard Dispose function for unwiring the class object's event handlers
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(mods != null){
				foreach(LAModule mod in mods){
					mod.UserNameChanged -= new EventHandler(m_UserNameChanged);
					mod.ValidityChanged -= new EventHandler(m_ValidityChanged);
				}
			}
			if(tla != null){
				tla.Defaulted -= new EventHandler(tla_Defaulted);
				tla.DataSourcesChanged -= new EventHandler(tla_DataSourcesChanged);
			}
			SelectedIndexChanged -= new EventHandler(ModuleComboBox_SelectedIndexChanged);
			base.Dispose (disposing);
		}

		/// <summary>
		/// Args sent to OnLAModuleChangeHandler class objects
		/// </summary>
		public class LAModuleEventArgs:EventArgs{
			/// <summary>
			/// The LAModule selected in the ComboBox
			/// </summary>
			public readonly LAModule laModule;
			/// <summary>
			/// The consturctor
			/// </summary>
			/// <param name="module">The LAModule that should be the value of laModule</param>
			public LAModuleEventArgs(LAModule module){
				laModule = module;
			}
		}

		//If the Selected Item changes, then notify subscribers.
		private void ModuleComboBox_SelectedIndexChanged(object sender, EventArgs e){
			// The index maps straight into GetLAModules because the items were added in that same
			// order.
			if(SelectedIndex >= 0 && OnLAModuleChange != null){
				OnLAModuleChange(sender, new LAModuleEventArgs(tla.GetLAModules()[SelectedIndex]));
			}
		}
	}
}
