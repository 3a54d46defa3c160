/*
 * Builds user information from an XML string. The constructor takes the first User element in its
 * fixed namespace and reads the element's Name, Level and Administrator attributes. Empty input,
 * or a document with no such element, gives an empty name, no administrator rights and the
 * Observer level. OemService is never read from the XML, so it stays false until it is set. Clear
 * resets all four values to those same defaults.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace DTMBase.Components
{
	public class FDTUserInformationClass
	{
		private string userName;

		private DTMUserLevel userLevel;

		private bool oemService;

		private bool administrator;

		public string UserName
		{
			get
			{
				return this.userName;
			}
			set
			{
				this.userName = value;
			}
		}

		public DTMUserLevel UserLevel
		{
			get
			{
				return this.userLevel;
			}
			set
			{
				this.userLevel = value;
			}
		}

		public bool OemService
		{
			get
			{
				return this.oemService;
			}
			set
			{
				this.oemService = value;
			}
		}

		public bool Administrator
		{
			get
			{
				return this.administrator;
			}
			set
			{
				this.administrator = value;
			}
		}

		public FDTUserInformationClass(string stringXml)
		{
			if (!string.IsNullOrEmpty(stringXml))
			{
				// Malformed XML makes Parse throw, and the constructor does not catch it.
				XDocument xDocument = XDocument.Parse(stringXml);
				XNamespace @namespace = "http://tempuri.org/User.xsd";
				XElement xElement = (from elD in xDocument.Descendants(@namespace + "User")
					select elD).FirstOrDefault<XElement>();
				if (xElement != null)
				{
					if (xElement.Attribute("Name") != null)
					{
						this.UserName = (string)xElement.Attribute("Name");
					}
					else
					{
						this.UserName = "";
					}
					string levelText;
					if (xElement.Attribute("Level") != null)
					{
						levelText = (string)xElement.Attribute("Level");
					}
					else
					{
						levelText = "";
					}
					if (xElement.Attribute("Administrator") != null)
					{
						// The explicit bool conversion accepts "true", "false", "1" or "0". Any
						// other text throws FormatException.
						this.Administrator = (bool)xElement.Attribute("Administrator");
					}
					else
					{
						this.Administrator = false;
					}
					// Lowercasing makes the match case-insensitive, so "Engineer" becomes
					// "engineer" and maps to PlanningEngineer.
					string level = levelText.ToLower();
					if (level != null)
					{
						if (level == "operator")
						{
							this.UserLevel = DTMUserLevel.Operator;
							return;
						}
						if (level == "maintenance")
						{
							this.UserLevel = DTMUserLevel.Maintenance;
							return;
						}
						if (level == "engineer")
						{
							this.UserLevel = DTMUserLevel.PlanningEngineer;
							return;
						}
					}
					// Any other level text, or a missing Level attribute (read as ""), falls
					// through to Observer.
					this.UserLevel = DTMUserLevel.Observer;
					return;
				}
				else
				{
					this.UserName = "";
					this.Administrator = false;
					this.UserLevel = DTMUserLevel.Observer;
					return;
				}
			}
			// This line is reached only when the input string is null or empty.
			this.UserName = "";
			this.Administrator = false;
			this.UserLevel = DTMUserLevel.Observer;
		}

		public void Clear()
		{
			this.UserLevel = DTMUserLevel.Observer;
			this.UserName = "";
			this.Administrator = false;
			this.OemService = false;
		}
	}
}
