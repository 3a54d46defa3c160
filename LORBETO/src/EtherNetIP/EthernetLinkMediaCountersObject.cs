/*
 * Holds twelve 32-bit Ethernet media counters and converts them to and from a 48-byte block, four
 * bytes per counter in a fixed order. Encode builds a new array from the fields and replaces
 * RawData. Decode reads the fields back from RawData, which must be assigned first, in the same
 * order. The two methods must list the counters identically, because each field is found only by
 * its position in the block.
 */
using System;
using Utilities;

namespace LORBETO.EtherNetIP
{
    /// <summary>
    /// 以太网链路介质计数器对象
    /// </summary>
    public class EthernetLinkMediaCountersObject
    {
        /// <summary>
        /// This is the serialized form. It is null on a new instance and changes only through
        /// Encode or assignment, never through the setters of the counter properties.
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
        private UInt32 alignmentErrors;

        /// <summary>
        /// 获得和设置帧过大或过小的帧数量
        /// </summary>
        public UInt32 AlignmentErrors
        {
            get { return alignmentErrors; }
            set { alignmentErrors = value; }
        }
        private UInt32 fCSErrors;

        /// <summary>
        /// 获得和设置通过帧检查FCS）的帧数量；然而，因为数据包有错误这些帧未被传输
        /// </summary>
        public UInt32 FCSErrors
        {
            get { return fCSErrors; }
            set { fCSErrors = value; }
        }
        /// <summary>
        /// Single and multiple collisions sit next to each other in the block, at offsets 8 and 12.
        /// </summary>
        private UInt32 singleCollisions;

        /// <summary>
        /// 获得和设置单一碰撞帧的数量，该计数器值在使用巩固的词典（用在InterfaceCounters）的OutUCastPackets，
        /// OutNUCastPackets或OutMulticastPackets性质时服务存取。
        /// </summary>
        public UInt32 SingleCollisions
        {
            get { return singleCollisions; }
            set { singleCollisions = value; }
        }
        private UInt32 multipleCollisions;

        /// <summary>
        /// 获得和设置多重碰撞帧的数量，该计数器值在使用巩固的词典（用在InterfaceCounters）的OutUCastPackets，
        /// OutNUCastPackets或OutMulticastPacketsR属性时服务存取
        /// </summary>
        public UInt32 MultipleCollisions
        {
            get { return multipleCollisions; }
            set { multipleCollisions = value; }
        }
        /// <summary>
        /// This counter takes offset 16, between the collision counters and deferred transmissions.
        /// </summary>
        private UInt32 sQETestErrors;

        /// <summary>
        /// 获得和设置单一冲突检测测试错误数量。这个计数器为非0值，需要在没有冲突参考的情况下检查
        /// </summary>
        public UInt32 SQETestErrors
        {
            get { return sQETestErrors; }
            set { sQETestErrors = value; }
        }
        private UInt32 deferredTransmissions;

        /// <summary>
        /// 获得和设置在第一个传输尝试中由于介质占用而未被传输的帧数量，（并且没有任何由于延迟造成的冲突）。
        /// </summary>
        public UInt32 DeferredTransmissions
        {
            get { return deferredTransmissions; }
            set { deferredTransmissions = value; }
        }
        private UInt32 lateCollisions;

        /// <summary>
        /// 获得和设置延迟冲突的数量（执行发送512位之后检测到冲突）。在冲突窗口之后发生的碰撞被认定为延迟碰撞
        /// </summary>
        public UInt32 LateCollisions
        {
            get { return lateCollisions; }
            set { lateCollisions = value; }
        }
        private UInt32 excessiveCollisions;

        /// <summary>
        /// 获得和设置未在16次连续的尝试中传输的帧的数量
        /// </summary>
        public UInt32 ExcessiveCollisions
        {
            get { return excessiveCollisions; }
            set { excessiveCollisions = value; }
        }
        private UInt32 mACTransmitErrors;

        /// <summary>
        /// 获得和设置因为硬件问题未被传输的帧的数量
        /// </summary>
        public UInt32 MACTransmitErrors
        {
            get { return mACTransmitErrors; }
            set { mACTransmitErrors = value; }
        }
        private UInt32  carrierSenseErrors;

        /// <summary>
        /// 获得和设置在尝试传送的时候介质中未检测的遗失或无效的载波信号的次数
        /// </summary>
        public UInt32 CarrierSenseErrors
        {
            get { return carrierSenseErrors; }
            set { carrierSenseErrors = value; }
        }
        /// <summary>
        /// This counter takes offset 40, just before the receive-side hardware error counter at 44.
        /// </summary>
        private UInt32 frameTooLong;

        /// <summary>
        /// 获得和设置传送的帧数量的大小超过了介质允许的最大值，（超过1518位的文件大小一般情况下不被允许）
        /// </summary>
        public UInt32 FrameTooLong
        {
            get { return frameTooLong; }
            set { frameTooLong = value; }
        }
        private UInt32 mACReceiveErrors;

        /// <summary>
        /// 获得和设置因为硬件问题未被接收的帧数量。（注意：它并不用于计算缓冲不足时被丢弃的帧，这个问题由接收失败的NetCtl计数器来计数。它被用来计数介质，比如CRC错误或损坏）
        /// </summary>
        public UInt32 MACReceiveErrors
        {
            get { return mACReceiveErrors; }
            set { mACReceiveErrors = value; }
        }

        /// <summary>
        /// 初始化EthernetLinkMediaCountersObject类的新实例
        /// </summary>
        public EthernetLinkMediaCountersObject()
        {
            // Every counter starts at zero, so Encode on a new instance gives 48 zero bytes.
            // RawData itself is not created here.
            alignmentErrors = 0;
            fCSErrors = 0;
            singleCollisions = 0;
            multipleCollisions = 0;
            sQETestErrors = 0;
            deferredTransmissions = 0;
            lateCollisions = 0;
            excessiveCollisions = 0;
            mACTransmitErrors = 0;
            carrierSenseErrors = 0;
            frameTooLong = 0;
            mACReceiveErrors = 0;
        }

        /// <summary>
        /// 函数对以太网链路介质计数器对象进行编码。
        /// </summary>
        public void Encode()
        {
            int offset = 0;
            // 48 = 12 counters × 4 bytes. The offsets are alignmentErrors 0, fCSErrors 4,
            // singleCollisions 8, multipleCollisions 12, sQETestErrors 16, deferredTransmissions
            // 20, lateCollisions 24, excessiveCollisions 28, mACTransmitErrors 32,
            // carrierSenseErrors 36, frameTooLong 40 and mACReceiveErrors 44.
            byte[] data = new byte[48];
            // BitConverter writes each value in the host's byte order. On a little-endian machine,
            // alignmentErrors = 258 becomes 02 01 00 00.
            Buffer.BlockCopy(BitConverter.GetBytes(alignmentErrors), 0, data, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(fCSErrors), 0, data, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(singleCollisions), 0, data, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(multipleCollisions), 0, data, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(sQETestErrors), 0, data, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(deferredTransmissions), 0, data, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(lateCollisions), 0, data, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(excessiveCollisions), 0, data, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(mACTransmitErrors), 0, data, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(carrierSenseErrors), 0, data, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(frameTooLong), 0, data, offset, 4);
            offset += 4;
            // The last counter fills bytes 44–47, the exact end of the 48-byte buffer. Adding a
            // counter means enlarging this array and raising the length check in Decode.
            Buffer.BlockCopy(BitConverter.GetBytes(mACReceiveErrors), 0, data, offset, 4);
            offset += 4;  
            rawData = data;
        }

        /// <summary>
        /// 函数对以太网链路介质计数器对象进行解码。
        /// </summary>
        /// <returns>如果解码成功则返回true，否则返回false</returns>
        public bool Decode()
        {
            // RawData must not be null here. A block shorter than 48 bytes returns false before
            // any property is written, so no counters are left half-updated. Longer blocks are
            // accepted, and their extra bytes are ignored.
            if (rawData.Length < 48)
            {
                return false;
            }
            int offset = 0;
            // Each read uses the same offset as the matching write in Encode, so the decoded
            // values equal the encoded ones on a host with the same byte order.
            alignmentErrors = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            fCSErrors = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            singleCollisions = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            multipleCollisions = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            sQETestErrors = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            deferredTransmissions = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            // Reading reaches offset 24 for lateCollisions, after the six counters before it.
            lateCollisions = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            excessiveCollisions = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            mACTransmitErrors = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            carrierSenseErrors = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            frameTooLong = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            mACReceiveErrors = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            // The method returns true whenever the length check passes. The counter values
            // themselves are not checked.
            return true;
        }
    }
}
