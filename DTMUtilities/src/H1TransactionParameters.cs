/*
 * Holds the inputs for one H1 transaction as a plain mutable holder: callers set the properties,
 * and ToString renders them as a labelled multi-line dump for logging. The constructor gives every
 * field except rawData a neutral value, so a new instance can be printed at once. ToString depends
 * on this, because it calls ToString on each string field and hex-converts requestData.
 */
using System;

namespace DTMUtilities
{
    public class H1TransactionParameters
    {
        /// <summary>
        /// Stays null until a caller assigns RawData, because the constructor does not touch it;
        /// ToString does not print it.
        /// </summary>
        private byte[] rawData;
        private H1TransactionType transactionType;
        private byte linkId;
        private byte nodeId;
        /// <summary>
        /// Selector and index are 16-bit (0–65535), while subIndex is a single byte (0–255).
        /// </summary>
        private UInt16 selector;
        private UInt16 index;
        private byte subIndex;
        private byte[] requestData;
        private string commRef;
        private string connectOption;
        private string vFDTag;
        private string tag;
        private Boolean allAtributes;
        private Boolean startFlag;

        public byte[] RawData { get => rawData; set => rawData = value; }
        public H1TransactionType TransactionType { get => transactionType; set => transactionType = value; }
        public Byte LinkId { get => linkId; set => linkId = value; }
        public byte NodeId { get => nodeId; set => nodeId = value; }
        public ushort Selector { get => selector; set => selector = value; }
        public ushort Index { get => index; set => index = value; }
        public byte SubIndex { get => subIndex; set => subIndex = value; }
        public byte[] RequestData { get => requestData; set => requestData = value; }
        public String CommRef { get => commRef; set => commRef = value; }
        public String ConnectOption { get => connectOption; set => connectOption = value; }
        public string VFDTag { get => vFDTag; set => vFDTag = value; }
        public string Tag { get => tag; set => tag = value; }
        public bool AllAtributes { get => allAtributes; set => allAtributes = value; }
        public bool StartFlag { get => startFlag; set => startFlag = value; }

        /// <summary>
        /// Defaults: transaction type Unknown, numeric fields 0, flags false, and strings empty
        /// rather than null.
        /// </summary>
        public H1TransactionParameters()
        {
            this.transactionType = H1TransactionType.Unknown;
            this.linkId = 0;
            this.nodeId = 0;
            this.selector = 0;
            this.index = 0;
            this.subIndex = 0;
            // An empty array rather than null, so ToString passes a real array to the hex
            // conversion even when no request data was set.
            this.requestData = new byte[0];
            this.commRef = "";
            this.connectOption = "";
            this.vFDTag = "";
            this.tag = "";
            this.allAtributes = false;
            this.startFlag = false;
        }

        /// <summary>
        /// Each value follows a dotted label on its own CRLF-separated line, and the first line has
        /// no dots. Every string property must be non-null when this runs, since each one is
        /// dereferenced with .ToString().
        /// </summary>
        public override string ToString()
        {
            return "" +
                "TransactionType: " + this.transactionType.ToString() +
                "\r\nLinkId..............: " + this.linkId.ToString() +
                "\r\nNodeId..............: " + this.nodeId.ToString() +
                "\r\nSelector............: " + this.selector.ToString() +
                "\r\nIndex...............: " + this.index.ToString() +
                "\r\nSubIndex............: " + this.subIndex.ToString() +
                "\r\nVFD Tag.............: " + this.vFDTag.ToString() +
                "\r\nTag.................: " + this.tag.ToString() +
                "\r\nConnectOption.......: " + this.connectOption.ToString() +
                "\r\nAllAtributes........: " + this.allAtributes.ToString() +
                "\r\nStartFlag...........: " + this.startFlag.ToString() +
                "\r\nCommRef.............: " + this.commRef.ToString() +
                "\r\nRequestData.........: " + Utilities.ArrayHelper.ConvertArrayToHexString(this.requestData);
        }
    }
}
