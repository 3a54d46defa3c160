/*
 * Builds and parses the payload of a SendUnitData encapsulation command. Encode serializes the
 * common packet format, puts six bytes of interface handle and timeout in front of it, and wraps
 * the result in a new, encoded ENIPEncap that it stores in Encap. Decode starts from an Encap that
 * is already assigned, checks its command and length, and passes the bytes after the six-byte
 * prefix to a new common packet format.
 */
using System;
using Utilities;

namespace LORBETO.EtherNetIP
{
    /// <summary>
    /// 实现Ethernet/IP协议的传送统一数据命令的发送单元数据的数据封装
    /// </summary>
    public class ENIPSendUnitData
    {
        /// <summary>
        /// This is null until Encode runs or Encap is assigned, because the constructor creates
        /// only the common packet format, so Decode needs one of those first.
        /// </summary>
        private ENIPEncap encap;

        /// <summary>
        /// 获得和设置ENIP封装
        /// </summary>
        public ENIPEncap Encap
        {
            get { return encap; }
            set { encap = value; }
        }
        private ENIPCommonPacketFormat commonPacketFormat;

        /// <summary>
        /// 获得和设置CPF（公共包格式）
        /// </summary>
        public ENIPCommonPacketFormat CommonPacketFormat
        {
            get { return commonPacketFormat; }
            set { commonPacketFormat = value; }
        }

        /// <summary>
        /// 初始化ENIPSendUnitData类的新实例
        /// </summary>
        public ENIPSendUnitData()
        {
            commonPacketFormat = new ENIPCommonPacketFormat();
        }

        /// <summary>
        /// 函数对ENIP传送统一数据命令的发送单元数据进行打包
        /// </summary>
        public void Encode()
        {
            int offset = 0;
            commonPacketFormat.Encode();
            // The buffer is six prefix bytes plus the CPF bytes, so a 20-byte CPF gives a 26-byte
            // payload. CommonPacketFormat.Encode must run first so that RawData holds the current
            // bytes.
            byte[] rawData = new byte[6 + commonPacketFormat.RawData.Length];
            UInt32 InterfaceHandle = 0; //标准CIP或其它协议ID（标准CIP此处填0）
            UInt16 Timeout = 0;   //标准CIP协议没有超时（标准CIP此处填0）
            Buffer.BlockCopy(BitConverter.GetBytes(InterfaceHandle), 0, rawData, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(Timeout), 0, rawData, offset, 2);
            offset += 2;
            Buffer.BlockCopy(commonPacketFormat.RawData, 0, rawData, offset, commonPacketFormat.RawData.Length);
            // Each call builds a new ENIPEncap with status, sender context and session handle set
            // to 0, so fields of an Encap assigned earlier are not carried over.
            ENIPEncap encapTemp = new ENIPEncap();
            encapTemp.Data = rawData;
            encapTemp.Command = ENIPEncap.ENIPCommand.SendUnitData;
            encapTemp.Status = ENIPEncap.ENIPStatus.Success;
            encapTemp.SenderContext = 0;
            encapTemp.SessionHandle = 0;
            encapTemp.Encode();
            encap = encapTemp;
        }

        /// <summary>
        /// 函数对ENIP传送统一数据命令的发送单元数据进行解包
        /// </summary>
        /// <returns>如果解包成功，则返回true，否则返回false</returns>
        public bool Decode()
        {
            if (encap.Command != ENIPEncap.ENIPCommand.SendUnitData)
            {
                return false;
            }
            byte[] data = encap.Data;
            if (data.Length < 6)
            {
                return false;
            }
            // The interface handle and timeout are skipped, not checked. A payload of exactly six
            // bytes gives the CPF an empty array, and the result then depends on its Decode.
            byte[] cpfData = new byte[data.Length - 6];
            Buffer.BlockCopy(data, 6, cpfData, 0, data.Length - 6);
            commonPacketFormat = new ENIPCommonPacketFormat();
            commonPacketFormat.RawData = cpfData;
            return commonPacketFormat.Decode();
        }
    }
}
