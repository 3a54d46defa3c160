using System;

namespace LORBETO.EtherNetIP
{
	/// <summary>
	/// Provides an object that contains a IP address
	/// </summary>
	public class EIPAddress
	{
		/// <summary>
		/// Always exactly four bytes, in dotted order: data[0] is the first octet of the text form.
		/// </summary>
		private byte[] data;	//4bytes data

		/// <summary>
		/// Gets or sets the IP address data as a byte array
		/// </summary>
		public byte[] Data
		{ get { return data; } set { data = value; } }

		/// <summary>
		/// Provides an object that contains a IP address
		/// </summary>
		public EIPAddress()
		{
			data = new byte[4];
		}

		/// <summary>
		/// Provides an object that contains a IP address
		/// </summary>
		/// <param name="rawData">The data containing the IP address</param>
		/// <param name="offset">The offset within the containing data that the IP address starts</param>
		/// <returns>
		/// True if completes successfully
		/// </returns>
		public bool SetIPAddress(byte[] rawData, int offset)
		{
			if(rawData == null) return false;
			// Needs four bytes from offset onward; with a 6-byte buffer, offset 2 passes and
			// offset 3 fails.
			if(rawData.Length < (offset + 4)) return false;

			Buffer.BlockCopy(rawData, offset, data, 0, 4);

			return true;
		}

		public bool SetIPAddress(byte[] rawData)
		{
			return this.SetIPAddress(rawData, 0);
		}

		/// <summary>
		/// Reads the four bytes in reverse order, e.g. bytes {10,1,168,192} at the offset become
		/// 192.168.1.10.
		/// </summary>
		public bool SetIPAddressReverse(byte[] rawData, int offset)
		{
			if(rawData == null) return false;
			if(rawData.Length < (offset + 4)) return false;

			data[0] = rawData[3 + offset];
			data[1] = rawData[2 + offset];
			data[2] = rawData[1 + offset];
			data[3] = rawData[0 + offset];

			return true;
		}

		/// <summary>
		/// Sets the IP address from its dotted text representation
		/// </summary>
		/// <param name="iPString">Text string that is ###.###.###.###</param>
		/// <returns>True if all four octets were found</returns>
		public bool SetIPAddress(string iPString)
		{
			// Reset first, so any octet not found below stays 0 and no earlier address remains.
			data = new byte[4];

			if(iPString == null) return false;
			if(iPString.Length < 1) return false;

			iPString = iPString.Trim();
			// Split always returns at least one element, so octets[0] exists even without dots.
			string[] octets = iPString.Split('.');

			int upperBound = octets.GetUpperBound(0);

			data[0] = OctetToByte(octets[0]);
			if(upperBound >= 1) data[1] = OctetToByte(octets[1]);
			if(upperBound >= 2) data[2] = OctetToByte(octets[2]);
			if(upperBound >= 3)
			{
				data[3] = OctetToByte(octets[3]);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Only the last two octets change: x.y.z.255 becomes x.y.(z+1).1, and x.y.255.255 becomes
		/// x.y.1.1.
		/// </summary>
		public void IncrementAddress()
		{
			if(data[3] < 255)
			{
				data[3]++;
				return;
			}

			data[3] = 1;

			if(data[2] < 255)
			{
				data[2]++;
			}
			else
			{
				data[2] = 1;
			}
		}

		public void IncrementAddress(byte incrementValue)
		{
			// Worked in int so a sum over 255 can be detected, e.g. 250 + 10 = 260, stored as 4
			// with a carry.
			int iTemp = data[3] + incrementValue;

			if(iTemp <= 255)
			{
				data[3] = (byte)iTemp;
				return;
			}

			iTemp = iTemp - 256;

			data[3] = (byte)iTemp;

			// The carry from the last octet moves into the third, and from there into the second
			// when the third is 255.
			if(data[2] < 255)
			{
				data[2]++;
			}
			else
			{
				data[2] = 0;
				data[1]++;
			}
		}

		/// <summary>
		/// Converts the 4byte data into an uint
		/// </summary>
		/// <returns>The uint representing the IP address</returns>
		public uint ToWord()
		{
			if(data.Length != 4) return 0;

			return BitConverter.ToUInt32(data, 0);
		}

		/// <summary>
		/// Converts the 4byte data into an uint with byte order reversed
		/// </summary>
		/// <returns>The uint representing the IP address</returns>
		public uint ToReverseWord()
		{
			if(data.Length != 4) return 0;

			// Same address as 0xC0A8010A on a little-endian host, with the first octet in the high
			// byte.
			byte[] array = { data[3], data[2], data[1], data[0] };
			return BitConverter.ToUInt32(array, 0);
		}

		/// <summary>
		/// Returns a string the contains this IP address in human readable format for use with text displays or loggers
		/// </summary>
		/// <returns>String represntation of this IP address</returns>
		public override string ToString()
		{
			return this.CompileIPString();
		}

		/// <summary>
		/// Compiles the string that represents this IP address text string
		/// </summary>
		/// <returns>Text string that is ###.###.###.###</returns>
		private string CompileIPString()
		{
			if(data.Length < 4) return "<EIPAddress:NotSetCorrectly>";
			return data[0].ToString() + "." + data[1].ToString() + "." + data[2].ToString() + "." + data[3].ToString();
		}

		/// <summary>
		/// Converts a string representation of a single IP octet to a byte
		/// </summary>
		/// <param name="octetString">Textual representation of octet</param>
		/// <returns>Octet byte value</returns>
		private byte OctetToByte(string octetString)
		{
			return Convert.ToByte(this.CleanOctetString(octetString));
		}

		/// <summary>
		/// Removes unwanted text from a octet string
		/// </summary>
		/// <param name="raw">Unformatted octet string</param>
		/// <returns>Octet string clean and reduce to single byte value</returns>
		private string CleanOctetString(string raw)
		{
			// Tabs, dots and asterisks are stripped; any other non-digit text makes Convert throw
			// FormatException.
			string temp = raw.Trim().Replace("\t", "").Replace(".", "").Replace("*", "");
			if(temp == "" || temp == null)temp = "0";
			// Long text keeps its first three digits ("1234" becomes "123"), and values over 255
			// become "255".
			if(temp.Length > 3) temp = temp.Substring(0, 3);
			if(Convert.ToInt32(temp) > 255) temp = "255";
			return temp;
		}
	}
}
