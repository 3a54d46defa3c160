using System;
using System.Linq;
using System.Text;

namespace LORBETO.CIP
{
    /// <summary>
    /// Closes a connection, typically from 
    /// Originator to target device, as an example.
    /// 
    /// Message should be preceded with unconnected send
    /// </summary>
    public class ForwardCloseRequest
    {
        #region Private Member Functions

        /// <summary>
        /// Byte array of requied data
        /// </summary>
        private byte[] rawData;

        /// <summary>
        /// Priority and Time_tick for Forward_Close
        /// request shall be the same as was used on 
        /// the corresponding ForwardOpen service.
        /// </summary>
        private byte priority;

        /// <summary>
        /// Time outt
        /// </summary>
        private byte timeOut;

        /// <summary>
        /// Connection serial number
        /// </summary>
        private UInt16 connectionSerialNumber;

        /// <summary>
        /// Originator Vendor ID
        /// </summary>
        private UInt16 originatorVendorID;

        /// <summary>
        /// Originator Serial Number
        /// </summary>
        private UInt32 originatorSerialNumber;

        /// <summary>
        /// Connection path size
        /// </summary>
        private byte connectionPathSize;        

        /// <summary>
        /// CIP path to close
        /// </summary>
        private EPath connectionPath;

        #endregion Private Member Functions

        #region Public Member Functions

        /// <summary>
        /// Raw data byte array <value>Byte[]</value>
        /// </summary>
        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        /// <summary>
        /// Priority and Time_tick
        /// </summary>
        public byte Priority
        {
            get { return priority; }
            set { priority = value; }
        }

        /// <summary>
        /// TimeOut <value>Byte</value>
        /// </summary>
        public byte TimeOut
        {
            get { return timeOut; }
            set { timeOut = value; }
        }

        /// <summary>
        /// ConnectionSerialNumber <value>UInt16</value>
        /// </summary>
        public UInt16 ConnectionSerialNumber
        {
            get { return connectionSerialNumber; }
            set { connectionSerialNumber = value; }
        }

        /// <summary>
        /// OriginatorVendorID <value>UInt16</value>
        /// </summary>
        public UInt16 OriginatorVendorID
        {
            get { return originatorVendorID; }
            set { originatorVendorID = value; }
        }

        /// <summary>
        /// OriginatorSerialNumber <value>UInt32</value>
        /// </summary>
        public UInt32 OriginatorSerialNumber
        {
            get { return originatorSerialNumber; }
            set { originatorSerialNumber = value; }
        }

        /// <summary>
        /// ConnectionPathSize <value>Byte</value>
        /// </summary>
        public byte ConnectionPathSize
        {
            get { return connectionPathSize; }
            set { connectionPathSize = value; }
        }

        /// <summary>
        /// ConnectionPath <value>EPath</value>
        /// </summary>
        public EPath ConnectionPath
        {
            get { return connectionPath; }
            set { connectionPath = value; }
        }

        #endregion Public Member Functions

        /// <summary>
        /// Constructor nada
        /// </summary>
        public ForwardCloseRequest()
        {
            // All fields default to zero, and the connection path starts empty. Encode can run
            // without any setup, but it then sends zero IDs.
            priority = 0;

            timeOut = 0;

            connectionSerialNumber = 0;

            originatorVendorID = 0;

            originatorSerialNumber = 0;

            connectionPathSize = 0;

            // This is the path whose connection will be closed. It is appended after the fixed
            // fields, and its size is computed from it in Encode.
            this.connectionPath = new EPath();
        }

        /// <summary>
        /// Encodes forward close request.
        /// Requires public property data to be 
        /// preset prior to call to encode.
        /// </summary>
        public void Encode()
        {
            // Encode path
            EPath path = new EPath();
            // The request path is fixed: class 6, instance 1. Padded 8-bit segments give 0x20 0x06
            // 0x24 0x01, which is 4 bytes or 2 words.
            path.PackingType = EPath.EPathPackingType.Padded;
            path.AppendLogicalSegment(EPath.EPathLogicalType.ClassID, 0x06);
            path.AppendLogicalSegment(EPath.EPathLogicalType.InstanceID, 1);

            // Fill working buffer
            int dataOffset = 0;
            // The 14 bytes are the service code and path size (2), plus 12 fixed fields: priority
            // (1), timeout (1), serial (2), vendor (2), originator serial (4), path size (1) and
            // reserved (1).
            byte[] buffer = new byte[14 + path.RawData.Length + connectionPath.RawData.Length];
            // 0x4E is the service code this request always sends.
            buffer[0] = 0x4E;
            dataOffset++;

            // Assign the path size
            buffer[1] = (byte)(path.RawData.Length / 2);
            dataOffset++;

            // Assign the path
            Buffer.BlockCopy(path.RawData, 0, buffer, dataOffset, path.RawData.Length);
            dataOffset += path.RawData.Length;

            // Assign the Priority and TimeTick, TimeOut
            Buffer.BlockCopy(BitConverter.GetBytes((Int16)this.priority), 0, buffer, dataOffset, 1);
            dataOffset++;

            // Assign the TimeOutTicks, TimeOut
            Buffer.BlockCopy(BitConverter.GetBytes((Int16)this.timeOut), 0, buffer, dataOffset, 1);
            dataOffset++;

            // Assign the ConnectionSerialNumber
            Buffer.BlockCopy(BitConverter.GetBytes(this.connectionSerialNumber), 0, buffer, dataOffset, 2);
            dataOffset = dataOffset + 2;

            // Assign the OriginatorVendorID
            Buffer.BlockCopy(BitConverter.GetBytes(this.originatorVendorID), 0, buffer, dataOffset, 2);
            dataOffset = dataOffset + 2;

            // Assign the OriginatorSerialNumber
            Buffer.BlockCopy(BitConverter.GetBytes(this.originatorSerialNumber), 0, buffer, dataOffset, 4);
            dataOffset = dataOffset + 4;

            // Assign the ConnectionPathSize
            this.connectionPathSize = (byte)(connectionPath.RawData.Length / 2);
            Buffer.BlockCopy(BitConverter.GetBytes((Int16)this.connectionPathSize), 0, buffer, dataOffset, 1);
            dataOffset++;

            // Reserved
            buffer[dataOffset] = 0;
            dataOffset++;

            // Assign the ConnectionPath
            Buffer.BlockCopy(connectionPath.RawData, 0, buffer, dataOffset, connectionPath.RawData.Length);

            // Assugn raw data
            this.rawData = buffer;

            return;


        }

        /// <summary>
        /// Decodes initial ForwardClose request.
        /// Populates public propeties.
        /// </summary>
        /// <returns>
        /// <see langword="true"/> on a successful decoding,
        /// <see langword="false"/> otherwise
        /// </returns>
        public Boolean Decode()
        {
            // Check for a valid byte length
            if (this.rawData.Length < 12)
            {
                // 12 bytes is the fixed part from priority through reserved. Decode expects
                // rawData to start at the priority byte, without the service code or request path
                // that Encode writes.
                return false;
            }
            

            // Decode reads only the fixed fields; connectionPath is left as it was.
            int offset = 0;
                        
            // Assign priority
            this.priority = this.rawData[offset];
            offset++;

            // Assign time out
            this.timeOut =  this.rawData[offset];
            offset++;

            // Assign ConnectionSerialNumber (UInt 16)
            this.connectionSerialNumber = BitConverter.ToUInt16(this.rawData, offset);
            offset = offset + 2;

            // Assign OriginatoryVendodorID (UInt 16)
            this.originatorVendorID = BitConverter.ToUInt16(this.rawData, offset);
            offset = offset + 2;

            // Assign OriginatorSerialNumber (UInt32)
            this.originatorSerialNumber = BitConverter.ToUInt32(this.rawData, offset);
            offset = offset + 4;

            // Assign ConnectionPathSize
            this.connectionPathSize = this.rawData[offset];
            offset++;


            // Reserved should be 0x00
            offset++;

            return true;

        }
    }
}
