/*
 * Holds eleven 32-bit Ethernet interface counters and converts them to and from a 44-byte block,
 * four bytes per counter, with the inbound counters first and then the outbound ones. Encode
 * builds a new array from the fields and replaces RawData. Decode reads the fields back from
 * RawData in the same order, so the two methods must keep the same sequence. RawData stays null
 * until Encode runs or a caller assigns it.
 */
using System;
using Utilities;

namespace LORBETO.EtherNetIP
{
    /// <summary>
    /// 以太网链路接口计数器对象
    /// </summary>
    public class EthernetLinkInterfaceCountersObject
    {
        /// <summary>
        /// This is the serialized form of the counters. It does not follow the property setters and
        /// changes only through Encode or assignment.
        /// </summary>
        private byte[] rawData;

        /// <summary>
        /// 获得和设置原始值
        /// </summary>
        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }
        private UInt32 inOctets;

        /// <summary>
        /// 获得和设置接收数据包的八位字节数（字节）
        /// </summary>
        public UInt32 InOctets
        {
            get { return inOctets; }
            set { inOctets = value; }
        }
        private UInt32 inUCastPackets;

        /// <summary>
        /// 获得和设置接收的单播数据包的数量
        /// </summary>
        public UInt32 InUCastPackets
        {
            get { return inUCastPackets; }
            set { inUCastPackets = value; }
        }
        private UInt32 inNUCastPackets;

        /// <summary>
        /// 获得和设置接收的非单播数据包的数量
        /// </summary>
        public UInt32 InNUCastPackets
        {
            get { return inNUCastPackets; }
            set { inNUCastPackets = value; }
        }
        private UInt32 inDiscards;

        /// <summary>
        /// 获得和设置在没有错误的情况下被丢弃的收到的包的数量， 比如缓冲器中没有足够的空间。
        /// </summary>
        public UInt32 InDiscards
        {
            get { return inDiscards; }
            set { inDiscards = value; }
        }
        private UInt32 inErrors;

        /// <summary>
        /// 获得和设置因为数据包含有错误而未被传输的数据包数量。
        /// </summary>
        public UInt32 InErrors
        {
            get { return inErrors; }
            set { inErrors = value; }
        }
        /// <summary>
        /// It sits at offset 20 and has no outbound counterpart. The inbound group is therefore six
        /// counters (bytes 0–23) and the outbound group five (bytes 24–43).
        /// </summary>
        private UInt32 inUnknownProtocols;

        /// <summary>
        /// 获得和设置因为未知协议而未被传输的数据包数量
        /// </summary>
        public UInt32 InUnknownProtocols
        {
            get { return inUnknownProtocols; }
            set { inUnknownProtocols = value; }
        }
        private UInt32 outOctets;

        /// <summary>
        /// 获得和设置传输的八位字节数（字节）
        /// </summary>
        public UInt32 OutOctets
        {
            get { return outOctets; }
            set { outOctets = value; }
        }
        private UInt32 outUCastPackets;

        /// <summary>
        /// 获得和设置传输到某个单播地址的数据包的数量
        /// </summary>
        public UInt32 OutUCastPackets
        {
            get { return outUCastPackets; }
            set { outUCastPackets = value; }
        }
        private UInt32 outNUCastPackets;

        /// <summary>
        /// 获得和设置传输到某个非单播地址的数据包的数量
        /// </summary>
        public UInt32 OutNUCastPackets
        {
            get { return outNUCastPackets; }
            set { outNUCastPackets = value; }
        }
        private UInt32 outDiscards;

        /// <summary>
        /// 获得和设置（不考虑是否存在错误）未传输的数据包数量，比如因为缓冲器中没有足够的空间。
        /// </summary>
        public UInt32 OutDiscards
        {
            get { return outDiscards; }
            set { outDiscards = value; }
        }
        private UInt32 outErrors;

        /// <summary>
        /// 获得和设置因为数据包含有错误未被传输的数据包数量，比如超出了最大的碰撞数量限制
        /// </summary>
        public UInt32 OutErrors
        {
            get { return outErrors; }
            set { outErrors = value; }
        }

        /// <summary>
        /// 初始化EthernetLinkInterfaceCountersObject类的新实例
        /// </summary>
        public EthernetLinkInterfaceCountersObject()
        {
            // All counters start at zero, so Encode on a new instance produces 44 zero bytes.
            inOctets =0;
            inUCastPackets = 0;
            inNUCastPackets = 0;
            inDiscards = 0;
            inErrors = 0;
            inUnknownProtocols = 0;
            outOctets = 0;
            outUCastPackets = 0;
            outNUCastPackets = 0;
            outDiscards = 0;
            outErrors = 0;
        }

        /// <summary>
        /// 函数对以太网链路接口计数器对象进行编码。
        /// </summary>
        public void Encode()
        {
            int offset = 0;
            // 44 = 11 counters × 4 bytes. The offsets are inOctets 0, inUCastPackets 4,
            // inNUCastPackets 8, inDiscards 12, inErrors 16, inUnknownProtocols 20, outOctets 24,
            // outUCastPackets 28, outNUCastPackets 32, outDiscards 36 and outErrors 40.
            byte[] data = new byte[44];
            // BitConverter writes in the machine's byte order, so inOctets = 1000 becomes E8 03 00
            // 00 on a little-endian host. Decode also uses BitConverter and reads it back the same
            // way on the same kind of host.
            Buffer.BlockCopy(BitConverter.GetBytes(inOctets), 0, data, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(inUCastPackets), 0, data, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(inNUCastPackets), 0, data, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(inDiscards), 0, data, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(inErrors), 0, data, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(inUnknownProtocols), 0, data, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(outOctets), 0, data, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(outUCastPackets), 0, data, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(outNUCastPackets), 0, data, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(outDiscards), 0, data, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(outErrors), 0, data, offset, 4);
            offset += 4;
            rawData = data;
        }

        /// <summary>
        /// 函数对以太网链路接口计数器对象进行解码。
        /// </summary>
        /// <returns>如果解码成功则返回true，否则返回false</returns>
        public bool Decode()
        {
            // RawData must be assigned first. An array shorter than 44 bytes returns false with
            // every property unchanged. A longer one is accepted, and its bytes past offset 43 are
            // ignored.
            if (rawData.Length < 44)
            {
                return false;
            }
            int offset = 0;
            // Reads follow the offsets that Encode uses. Changing the order in one method without
            // the other shifts every later counter by four bytes.
            inOctets = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            inUCastPackets = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            inNUCastPackets = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            inDiscards = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            inErrors = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            inUnknownProtocols = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            // Outbound counters start at offset 24, right after the six inbound ones.
            outOctets = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            outUCastPackets = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            outNUCastPackets = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            outDiscards = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            outErrors = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            return true;
        }
    }
}
