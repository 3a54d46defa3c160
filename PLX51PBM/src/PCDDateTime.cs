/*
 * Unpacks a seven-byte date and time block into separate year, month, day, hour, minute and second
 * fields. A caller sets RawData and then calls Decode. PCDObjectGeneralStatus does this with the
 * seven bytes that follow its four-byte uptime.
 */
using System;












namespace PLX51PBM.CIPObjects
{
	public class PCDDateTime
	{
		private byte[] rawData;
		private ushort dateYear;
		private byte dateMonth;
		private byte dateDay;
		private byte timeHour;
		private byte timeMinute;
		private byte timeSecond;
		private DateTime dT;

		/// <summary>
		/// Raw data read from the device
		/// </summary>
		public byte[] RawData
		{
			get { return rawData; }
			set { rawData = value; }
		}
		/// <summary>
		/// Current year
		/// </summary>
		public ushort DateYear
		{
			get { return dateYear; }
			set { dateYear = value; }
		}
		/// <summary>
		/// Current month
		/// </summary>
		public byte DateMonth
		{
			get { return dateMonth; }
			set { dateMonth = value; }
		}
		/// <summary>
		/// Current day
		/// </summary>
		public byte DateDay
		{
			get { return dateDay; }
			set { dateDay = value; }
		}
		/// <summary>
		/// Current hour [24 hour format]
		/// </summary>
		public byte TimeHour
		{
			get { return timeHour; }
			set { timeHour = value; }
		}
		/// <summary>
		/// Current minute
		/// </summary>
		public byte TimeMinute
		{
			get { return timeMinute; }
			set { timeMinute = value; }
		}
		/// <summary>
		/// Current second
		/// </summary>
		public byte TimeSecond
		{
			get { return timeSecond; }
			set { timeSecond = value; }
		}
		/// <summary>
		/// Holds the construction time until a caller sets it, because Decode leaves it alone.
		/// </summary>
		public DateTime DT
		{
			get { return dT; }
			set { dT = value; }
		}
		public PCDDateTime()
		{
			dateYear = 0;
			dateMonth = 0;
			dateDay = 0;
			timeHour = 0;
			timeMinute = 0;
			timeSecond = 0;
			dT = DateTime.Now;
		}
		/// <summary>
		/// RawData must be set first, or reading its length throws. With fewer than seven bytes it
		/// returns false and keeps the earlier field values. Bytes past the seventh are ignored.
		/// </summary>
		public bool Decode()
		{
			if (rawData.Length < 7)
			{
				return false;
			}
			int idx = 0;
			// The year is two bytes in the machine's byte order. On a little-endian host, bytes
			// 0x10 0x00 give 16.
			dateYear = BitConverter.ToUInt16(rawData, idx); idx += 2;
			dateMonth = rawData[idx]; idx += 1;
			dateDay = rawData[idx]; idx += 1;
			timeHour = rawData[idx]; idx += 1;
			timeMinute = rawData[idx]; idx += 1;
			timeSecond = rawData[idx]; idx += 1;
			return true;
		}
	}
}
