/*
 * Describes one function entry for XML serialization. Each property maps to an XML attribute of
 * the same name, so XmlSerializer writes and reads the properties as attributes rather than child
 * elements. An entry carries a name, a 16-bit id, an application id, an ActiveX GUID and ProgID,
 * and the Online and Hidden flags.
 */
using System;
using System.Xml.Serialization;

namespace DTMBase.Components
{
	public class FunctionItem
	{
		private string functionName;

		/// <summary>
		/// ushort limits the id to 0 through 65535.
		/// </summary>
		private ushort functionId;

		private string applicationId;

		private string activeXGUID;

		private string activeXProgID;

		private bool online;

		private bool hidden;

		[XmlAttribute("FunctionName")]
		public string FunctionName
		{
			get
			{
				return this.functionName;
			}
			set
			{
				this.functionName = value;
			}
		}

		[XmlAttribute("FunctionId")]
		public ushort FunctionId
		{
			get
			{
				return this.functionId;
			}
			set
			{
				this.functionId = value;
			}
		}

		[XmlAttribute("ApplicationId")]
		public string ApplicationId
		{
			get
			{
				return this.applicationId;
			}
			set
			{
				this.applicationId = value;
			}
		}

		[XmlAttribute("ActiveXGUID")]
		public string ActiveXGUID
		{
			get
			{
				return this.activeXGUID;
			}
			set
			{
				this.activeXGUID = value;
			}
		}

		[XmlAttribute("ActiveXProgID")]
		public string ActiveXProgID
		{
			get
			{
				return this.activeXProgID;
			}
			set
			{
				this.activeXProgID = value;
			}
		}

		[XmlAttribute("Online")]
		public bool Online
		{
			get
			{
				return this.online;
			}
			set
			{
				this.online = value;
			}
		}

		[XmlAttribute("Hidden")]
		public bool Hidden
		{
			get
			{
				return this.hidden;
			}
			set
			{
				this.hidden = value;
			}
		}

		/// <summary>
		/// XmlSerializer needs this public parameterless constructor. The empty-string defaults
		/// keep the string attributes present when a fresh item is written, because XmlSerializer
		/// leaves out attributes whose value is null.
		/// </summary>
		public FunctionItem()
		{
			this.functionName = "";
			this.functionId = 0;
			this.applicationId = "";
			this.activeXGUID = "";
			this.activeXProgID = "";
			this.online = false;
			this.hidden = false;
		}
	}
}
