/*
 * Packs the Ethernet link interface flags into one 32-bit value and unpacks them again. Bit 0 is
 * link active, bit 1 full duplex, bits 2–4 negotiation status, bit 5 manual settings require
 * reset, and bit 6 local hardware fault. Unlike the other link objects, RawData here is a UInt32
 * and not a byte array, so Decode has no length to check.
 */
using System;
using Utilities;

namespace LORBETO.EtherNetIP
{
    /// <summary>
    /// 以太网链路接口标志对象
    /// </summary>
    public class EthernetLinkInterfaceFlagObject
    {
        private UInt32 rawData;

        /// <summary>
        /// 获得和设置原始值
        /// </summary>
        public UInt32 RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }
        private bool linkStatusActive;

        /// <summary>
        /// 获得和设置链路状态,（如果设置为true,则链路处于激活状态）
        /// </summary>
        public bool LinkStatusActive
        {
            get { return linkStatusActive; }
            set { linkStatusActive = value; }
        }
        private bool fullDuplex;

        /// <summary>
        /// 获得和设置双工状态,（如果设置为true,则为全双工否则为半双工）
        /// </summary>
        public bool FullDuplex
        {
            get { return fullDuplex; }
            set { fullDuplex = value; }
        }
        private EthernetLinkInterfaceFlag  negotiationStatus;

        /// <summary>
        /// 获得和设置自动协商状态字段
        /// </summary>
        public EthernetLinkInterfaceFlag NegotiationStatus
        {
            get { return negotiationStatus; }
            set { negotiationStatus = value; }
        }
        private bool manualSettingsRequireReset;

        /// <summary>
        /// 获得和设置手动配置要求重新设置（如果设置为true);否则为false)
        /// </summary>
        public bool ManualSettingsRequireReset
        {
            get { return manualSettingsRequireReset; }
            set { manualSettingsRequireReset = value; }
        }
        private bool localHardwareFault;

        /// <summary>
        ///  获得和设置本地硬件错误（如果检测到本地硬件故障，则设置true)
        /// </summary>
        public bool LocalHardwareFault
        {
            get { return localHardwareFault; }
            set { localHardwareFault = value; }
        }

        /// <summary>
        /// 初始化EthernetLinkInterfaceFlagObject类的新实例
        /// </summary>
        public EthernetLinkInterfaceFlagObject()
        {
            linkStatusActive = false;
            fullDuplex = false;
            negotiationStatus = EthernetLinkInterfaceFlag.ForcedNotAuto;
            manualSettingsRequireReset = false;
            localHardwareFault = false;
        }

        /// <summary>
        /// 函数对以太网链路接口标志对象进行编码。
        /// </summary>
        public void Encode()
        {
            // It starts from zero, so nothing from an earlier RawData survives into the new value.
            UInt32 data = 0;
            NumberHelper.SetBitValue(ref data, 0, linkStatusActive);
            NumberHelper.SetBitValue(ref data, 1, fullDuplex);
            // The status enum is cast to a byte and shifted into bits 2–4, so its value is
            // expected within 0–7, the range Decode reads back. For example, a status of 3 with
            // link active and full duplex gives 1 + 2 + (3 << 2) = 15.
            UInt32 temp = (UInt32)((byte)(negotiationStatus) << 2);
            data |= temp;
            NumberHelper.SetBitValue(ref data, 5, manualSettingsRequireReset);
            NumberHelper.SetBitValue(ref data, 6, localHardwareFault);
            rawData = data;
        }

        /// <summary>
        ///  函数对以太网链路接口标志对象进行解码。
        /// </summary>
        /// <returns>如果解码成功则返回true，否则返回false</returns>
        public bool Decode()
        {
            // Every bit is taken directly from RawData. Bits 7 to 31 are ignored, and the method
            // returns true in every case.
            linkStatusActive = NumberHelper.CheckBitValue(rawData, 0);
            fullDuplex = NumberHelper.CheckBitValue(rawData, 1);
            // Shifting by two and masking with 7 takes the three status bits: a raw value of 15
            // gives (15 >> 2) & 7 = 3.
            UInt32 temp = (rawData>>2)&7u;
            negotiationStatus =( EthernetLinkInterfaceFlag)(byte)temp;
            manualSettingsRequireReset = NumberHelper.CheckBitValue(rawData, 5);
            localHardwareFault = NumberHelper.CheckBitValue(rawData, 6);
            return true;
        }
    }
}
