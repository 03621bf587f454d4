using System;
using System.Windows.Forms;

namespace Nexus.TPI.GUI
{
	/// <summary>
	/// Summary description for DataWindowControl.
	/// </summary>
	public class DataWindowControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Allows parent GUI elements to be aware of if the GUI element's name has been
		/// changed. This minic's the behavior of the Module Settings Dialog
		/// </summary>
		public event EventHandler UserNameChanged;
		
		/// <summary>
		/// Raised through IssueWindowFocusRequest to ask a parent to bring this control into view.
		/// </summary>
		public event EventHandler WindowFocusRequested;
		 
		private string userName = "";
		/// <summary>
		/// Allows the name of the GUI element to be set and gotten.
		/// </summary>
		public string UserName{
			get{ return userName; } 
			// The event fires only when the name really changes; a null value throws here because
			// Equals is called on the stored name.
			set{ if(!userName.Equals(value)){ userName = value; if(UserNameChanged != null){ UserNameChanged(this, EventArgs.Empty); }}}
		}
		/// <summary>
		/// Constructor that sets the username of the GUI element to a default name.
		/// </summary>
		public DataWindowControl()
		{
			userName = "Nexus Data Window";
		}
		/// <summary>
		/// Constructor that sets the username of the Data Window object. Allowing the user the ability
		/// to name the Data Window
		/// </summary>
		/// <param name="username">The name that the User wants the Data Window to have</param>
		public DataWindowControl(string username)
		{
			// Unlike UserName, this sets the field directly, so no UserNameChanged event is
			// raised.
			userName = username;
		}

		/// <summary>
		/// A standard Dispose function object, currently it doesn't unwire any events.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			
			base.Dispose( disposing );
		}
		
		
		/// <summary>
		/// Function that allows the GUI element request to be shown to the user.
		/// </summary>
		/// <param name="sender">The object that raised the event</param>
		/// <param name="e">Event arguments</param>
		protected void IssueWindowFocusRequest(object sender, EventArgs e){
			if(WindowFocusRequested != null){
				WindowFocusRequested(sender, e);
			}
		}
	}
}
