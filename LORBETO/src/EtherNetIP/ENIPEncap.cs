using System;

namespace LORBETO.EtherNetIP
{
	/// <summary>
	/// Represents the ENIP encapsulation instance
	/// </summary>
	public class ENIPEncap
	{
		/// <summary>
		/// Enumeration containing the ENIP command declarations
		/// </summary>
		public enum ENIPCommand : ushort
		{
			/// <summary>
			/// Request ENIP to locate and return information on devices providing CIP encapsulated within ENIP
			/// </summary>
			ListServices		= 0x0004,
			/// <summary>
			/// Request ENIP to locate and return information on every existing device connected to the network
			/// </summary>
			ListIdentity		= 0x0063,
			/// <summary>
			/// Request ENIP to locate and return information on CIP encapsulated within ENIP that is not directly Ethernet/IP (optional)
			/// </summary>
			ListInterfaces		= 0x0064,
			/// <summary>
			/// Registration request for a ENIP connection session. Initially done as unconnected message but generates a connection session handle
			/// </summary>
			RegisterSession		= 0x0065,
			/// <summary>
			/// UnRegister a pervious ENIP connection session. Free resources on target device for new connection session.
			/// </summary>
			UnRegisterSession	= 0x0066,
			/// <summary>
			/// Command contains data that should be passed to CIP object.
			/// </summary>
			SendRRData			= 0x006F,
			/// <summary>
			/// Command contains data that should be passed to CIP object.
			/// </summary>
			SendUnitData		= 0x0070
		};

		/// <summary>
		/// Enumeration containing the ENIP status declarations
		/// </summary>
		public enum ENIPStatus : uint
		{
			Success = 0x00000000,
			InvalidCommand = 0x00000001,
			InsufficientMemory = 0x00000002,
			InvalidData = 0x00000003,
			InvalidSessionHandle = 0x00000064,
			InvalidMessagelength = 0x00000065,
			UnsupportedProtocolVersion = 0x00000069
		};

		//Variables
		private byte[] rawData;	//raw ENIP message encapsulation binary
		private ENIPCommand command;	//2byte ENIP command
		/// <summary>
		/// Counts only the bytes after the 24-byte header, not the header itself.
		/// </summary>
		private ushort length;	//2byte binary value for length of the total ENIP encapsulation - 24
		private uint sessionHandle;	// 4byte session id
		private ENIPStatus status;	//4byte status for error and status reporting
		private ulong senderContext;	//8byte Sender context - used to verify reply to request
		private uint options;	//4byte Problem/issue specific options data
		private byte[] data;

		/// <summary>
		/// Gets and sets the raw binary ENIP encapsulation
		/// </summary>
		public byte[] RawData
		{ get { return rawData; } set { rawData = value; } }

		/// <summary>
		/// Gets and sets the ENIP encapsulation instance command
		/// </summary>
		public ENIPCommand Command
		{ get { return command; } set { command = value; } }

		/// <summary>
		/// Gets and sets the byte length of this message instance
		/// </summary>
		public ushort Length
		{ get { return length; } set { length = value; } }

		/// <summary>
		/// Gets and sets the numeric value used for a handle to a target connection
		/// </summary>
		public uint SessionHandle
		{ get { return sessionHandle; } set { sessionHandle = value; } }

		/// <summary>
		/// Gets and sets the ENIP reply message status
		/// </summary>
		public ENIPStatus Status
		{ get { return status; } set { status = value; } }

		/// <summary>
		/// Gets and sets the sender's 64-bit context value
		/// </summary>
		public ulong SenderContext
		{ get { return senderContext; } set { senderContext = value; } }

		/// <summary>
		/// Gets and sets the associated options flags (bitwise)
		/// </summary>
		public uint Options
		{ get { return options; } set { options = value; } }

		/// <summary>
		/// Gets and sets the information binary contained within the ENIP encapsulation, including the CPF items
		/// </summary>
		public byte[] Data
		{ get { return data; } set { data = value; } }

		/// <summary>
		/// Object representation of ENIP encapsulation. Allows building and parcing messages
		/// </summary>
		public ENIPEncap()
		{
			// Command 0 matches no ENIPCommand member until a command is set.
			this.command = 0;
			this.length = 0;
			this.sessionHandle = 0;
			this.status = ENIPStatus.Success;
			this.senderContext = 0;
			this.options = 0;
		}

		/// <summary>
		/// Encodes the all the elements in this ENIP encapsulation so the message is in binary format compatible with sections 1.4.3.19 and 4.30
		/// </summary>
		public void Encode()
		{
			// Header layout in bytes: command 2, length 2, session 4, status 4, context 8, options
			// 4, for 24 in all.
			int index = 0;

			//Encap Header
			//Build buffer
			int messageLength = 24 + this.data.Length;
			this.length = (ushort)this.data.Length;
			byte[] encap = new byte[messageLength];

			//command
			Buffer.BlockCopy(BitConverter.GetBytes((ushort)this.command), 0, encap, index, 2);
			index += 2;

			//length
			this.length = (ushort)this.data.Length;
			Buffer.BlockCopy(BitConverter.GetBytes(this.length), 0, encap, index, 2);
			index += 2;

			//sessionHandle
			Buffer.BlockCopy(BitConverter.GetBytes(this.sessionHandle), 0, encap, index, 4);
			index += 4;

			//status
			Buffer.BlockCopy(BitConverter.GetBytes((uint)this.status), 0, encap, index, 4);
			index += 4;

			//senderContext
			Buffer.BlockCopy(BitConverter.GetBytes(this.senderContext), 0, encap, index, 8);
			index += 8;

			//options flag field
			Buffer.BlockCopy(BitConverter.GetBytes(this.options), 0, encap, index, 4);
			index += 4;

			//Encap data
			if(data != null)
			{
				Buffer.BlockCopy(data, 0, encap, index, data.Length);
				index += this.data.Length;
			}

			rawData = encap;
		}

		/// <summary>
		/// Decodes the binary representation of an ENIP encapsulation storing contents in instance
		/// </summary>
		/// <returns>True when successful</returns>
		public bool Decode()
		{
			// A full 24-byte header is needed before any field is read.
			if(rawData.Length < 24) return false;

			int index = 0;

			//command
			command = (ENIPCommand)BitConverter.ToUInt16(rawData, index);
			index += 2;
			//length
			length = BitConverter.ToUInt16(rawData, index);
			index += 2;
			//session handle
			sessionHandle = BitConverter.ToUInt32(rawData, index);
			index += 4;
			//status
			status = (ENIPStatus)BitConverter.ToUInt32(rawData, index);
			index += 4;
			//sender context
			senderContext = BitConverter.ToUInt64(rawData, index);
			index += 8;
			//options flags
			options = BitConverter.ToUInt32(rawData, index);
			index += 4;
			//ENIP Data using length 
			if(rawData.Length - index < this.length) return false;
			data = new byte[this.length];
			Buffer.BlockCopy(rawData, index, data, 0, (int)this.length);
			return true;
		}
	}
}
