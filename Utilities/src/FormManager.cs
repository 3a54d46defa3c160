using System;

namespace Utilities
{
	/// <summary>
	/// Description of FormManager.
	/// We cannot declare this object generic above because we need loose coupling between two event handlers that cannot know about each other
	/// these messages cannot be localized to where the data resided because the process-ing is not started locally or touches different threads and modules
	/// </summary>
	public class FormManager
	{
		public delegate void CloseEventHandler( FormManager manager );
		/// <summary>
		/// Initiated when Parent Window Wants to Close the Child
		/// </summary>
		[System.ComponentModel.Category("Action"),System.ComponentModel.Description("Used for Parent to Close Window")]
		public event CloseEventHandler ParentClose;
		// Pass the actual object
		object referenceObject;
		/// <summary>
		/// Holds any object the parent and the child both need, with no type coupling between them.
		/// </summary>
		public object ReferenceObject { get { return referenceObject; } set { referenceObject = value; } }
		// Actual Code
		public void RequestClose() { ParentClose(this); }
	}
}
