/*
 * Holds four strings that describe a device type: device type info, manufacturer id, device type
 * id and sub device type. They are plain get/set properties with no checks.
 */
namespace DTMBase.Components
{
	public class DTMInfoClass
	{
		/// <summary>
		/// No constructor is shown, so all four fields start as null until they are set.
		/// </summary>
		private string deviceTypeInfo;
		private string manufacturerId;
		private string deviceTypeId;
		private string subDeviceType;

		public string DeviceTypeInfo
		{
			get
			{
				return this.deviceTypeInfo;
			}
			set
			{
				this.deviceTypeInfo = value;
			}
		}

		public string ManufacturerId
		{
			get
			{
				return this.manufacturerId;
			}
			set
			{
				this.manufacturerId = value;
			}
		}

		public string DeviceTypeId
		{
			get
			{
				return this.deviceTypeId;
			}
			set
			{
				this.deviceTypeId = value;
			}
		}

		public string SubDeviceType
		{
			get
			{
				return this.subDeviceType;
			}
			set
			{
				this.subDeviceType = value;
			}
		}
	}
}
