/*
 * Holds one parameter's name together with its online and offline values as strings. XmlSerializer
 * writes them as attributes of the same names.
 */
using System.Xml.Serialization;

namespace DTMBase.Components
{
	public class ParameterItem
	{
		private string parameterName;

		private string onlineValue;

		private string offlineValue;

		[XmlAttribute("ParameterName")]
		public string ParameterName
		{
			get
			{
				return this.parameterName;
			}
			set
			{
				this.parameterName = value;
			}
		}

		[XmlAttribute("OnlineValue")]
		public string OnlineValue
		{
			get
			{
				return this.onlineValue;
			}
			set
			{
				this.onlineValue = value;
			}
		}

		[XmlAttribute("OfflineValue")]
		public string OfflineValue
		{
			get
			{
				return this.offlineValue;
			}
			set
			{
				this.offlineValue = value;
			}
		}

		/// <summary>
		/// The empty-string defaults keep all three attributes in the output when a new item is
		/// serialized, since null attribute values are left out.
		/// </summary>
		public ParameterItem()
		{
			this.parameterName = "";
			this.onlineValue = "";
			this.offlineValue = "";
		}
	}
}
