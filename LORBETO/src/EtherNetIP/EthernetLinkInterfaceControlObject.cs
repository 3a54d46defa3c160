/*
 * Converts the Ethernet link interface control settings to and from a four-byte block: a 16-bit
 * control-bits word followed by a 16-bit forced interface speed. Encode overwrites RawData from
 * the three properties. Decode fills the properties from RawData, which must be assigned first.
 */
using System;
using Utilities;

namespace LORBETO.EtherNetIP
{
    /// <summary>
    /// 以太网链路接口控制对象
    /// </summary>
    public class EthernetLinkInterfaceControlObject
    {
        private byte[] rawData;

        /// <summary>
        /// 获得和设置原始值
        /// </summary>
        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }
        private bool autoNegotiateEnable;

        /// <summary>
        /// 获得和设置自动协商使能
        /// </summary>
        public bool AutoNegotiateEnable
        {
            get { return autoNegotiateEnable; }
            set { autoNegotiateEnable = value; }
        }
        private bool forcedFullDuplexMode;

        /// <summary>
        /// 获得和设置强制采用全双工模式
        /// </summary>
        public bool ForcedFullDuplexMode
        {
            get { return forcedFullDuplexMode; }
            set { forcedFullDuplexMode = value; }
        }
        private UInt16 forcedInterfaceSpeed;

        /// <summary>
        /// 获得和设置强制采用的接口速度
        /// </summary>
        public UInt16 ForcedInterfaceSpeed
        {
            get { return forcedInterfaceSpeed; }
            set { forcedInterfaceSpeed = value; }
        }

        /// <summary>
        /// 初始化EthernetLinkInterfaceControlObject类的新实例
        /// </summary>
        public EthernetLinkInterfaceControlObject()
        {
            autoNegotiateEnable = false;
            forcedFullDuplexMode = false;
            forcedInterfaceSpeed = 0;
        }

        /// <summary>
        /// 函数对以太网链路接口控制对象进行编码
        /// </summary>
        public void Encode()
        {
            // In the layout, bytes 0–1 hold bit 0 for auto-negotiate and bit 1 for forced full
            // duplex, and bytes 2–3 hold the speed, both in BitConverter's host byte order. For
            // example, auto-negotiate on, full duplex off and speed 100 give 01 00 64 00 on a
            // little-endian machine.
            int offset = 0;
            byte[] data = new byte[4];
            UInt16 temp = 0;
            NumberHelper.SetBitValue(ref temp, 0, autoNegotiateEnable);
            NumberHelper.SetBitValue(ref temp, 1, forcedFullDuplexMode);
            Buffer.BlockCopy(BitConverter.GetBytes(temp), 0, data, offset, 2);
            offset += 2;
            Buffer.BlockCopy(BitConverter.GetBytes(forcedInterfaceSpeed), 0, data, offset, 2);
            offset += 2;
            rawData = data;
        }

        /// <summary>
        /// 函数对以太网链路接口控制对象进行解码
        /// </summary>
        /// <returns>如果解码成功，则返回true，否则返回false</returns>
        public bool Decode()
        {
            // Arrays shorter than four bytes are rejected before any property changes. Bytes past
            // the fourth are ignored, and control bits other than 0 and 1 are dropped.
            if (rawData.Length < 4)
            {
                return false;
            }
            int offset = 0;
            UInt16 temp = BitConverter.ToUInt16(rawData, offset);
            offset += 2;
            autoNegotiateEnable = NumberHelper.CheckBitValue(temp, 0);
            forcedFullDuplexMode = NumberHelper.CheckBitValue(temp, 1);
            forcedInterfaceSpeed = BitConverter.ToUInt16(rawData, offset);
            offset += 2;
            return true;
        }
    }
}
