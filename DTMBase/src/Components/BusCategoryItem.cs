/*
 * Holds a bus name, a category and a communication type, which XML serialization writes and reads
 * as attributes.
 */
using System.Xml.Serialization;

namespace DTMBase.Components
{
	public class BusCategoryItem
	{
		private string busName;
		private string category;
		private string communicationType;

		[XmlAttribute("BusName")]
		public string BusName { get { return busName; } set { busName = value; } }

		[XmlAttribute("Category")]
		public string Category { get { return category; } set { category = value; } }

		[XmlAttribute("CommunicationType")]
		public string CommunicationType { get { return communicationType; } set { communicationType = value; } }

		/// <summary>
		/// XmlSerializer needs a public parameterless constructor. A new item starts with an empty
		/// name and category and the type "Unknown".
		/// </summary>
		public BusCategoryItem()
		{
			busName = "";
			category = "";
			communicationType = "Unknown";
		}
	}
}
