namespace LORBETO.CIP
{
    using System;

    /// <summary>
    /// Network Connection Paramaters. See Volume 1, Chapter 3-5.5.1 Network Connection Parameters.
    /// </summary>
    public class NetworkConnectionParamaters
    {
        /// <summary>
        /// Initializes a new instance of the NetworkConnectionParamaters class.
        /// </summary>
        public NetworkConnectionParamaters()
        {
            // Initialize All parameters
            networkConnectionParameters = 0;
            connectionSize = 0;
            variableSize = false;
            priorty = NetworkConnectionPriority.Low;
            type = NetworkConnectionType.PointToPoint;
            redundantOwner = false;
        }

        /// <summary>
        /// Gets or sets the network connection parameters.
        /// </summary>
        /// <value>The network connection parameters.</value>
        public ushort NetworkConnectionParameters
        {
            get { return this.networkConnectionParameters; }
            set { this.networkConnectionParameters = value; }
        }

        /// <summary>
        /// Gets or sets the connection size.
        /// </summary>
        /// <value>The connection size.</value>
        public ushort ConnectionSize
        {
            get { return this.connectionSize; }
            set { this.connectionSize = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [size is variable].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [size is variable]; otherwise, <c>false</c>.
        /// </value>
        public bool VariableSize
        {
            get { return this.variableSize; }
            set { this.variableSize = value; }
        }

        /// <summary>
        /// Gets or sets the priorty.
        /// </summary>
        /// <value>The priorty.</value>
        public NetworkConnectionPriority Priorty
        {
            get { return this.priorty; }
            set { this.priorty = value; }
        }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        public NetworkConnectionType Type
        {
            get { return this.type; }
            set { this.type = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [redundant owner].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [redundant owner]; otherwise, <c>false</c>.
        /// </value>
        public bool RedundantOwner
        {
            get { return this.redundantOwner; }
            set { this.redundantOwner = value; }
        }

        /// <summary>
        /// Encodes this instance.
        /// </summary>
        public void Encode()
        {
            // The connection size sits in the low bits; it is not masked, so a size above 511 runs
            // into the variable-size and priority bits.
            int tempNetP = this.connectionSize;
            if (this.variableSize)
            {
                tempNetP |= (1 << 9);
            }

            // Priority is placed at bits 10 and up and type at bits 13 and up; neither is masked,
            // so a value wider than its field overlaps the next one.
            tempNetP |= (int)this.priorty << 10;
            tempNetP |= (int)this.type << 13;
            if (this.redundantOwner)
            {
                tempNetP |= (1 << 15);
            }

            // The cast keeps only the low 16 bits. Example: size 500, variable, priority 0, type 0
            // gives 0x01F4 | 0x0200 = 0x03F4.
            this.networkConnectionParameters = (ushort)tempNetP;
        }

        /// <summary>
        /// Network Connection Paramaters member.
        /// </summary>
        private ushort networkConnectionParameters;

        /// <summary>
        /// Connection size member.
        /// </summary>
        private ushort connectionSize;

        /// <summary>
        /// Size is variable member.
        /// </summary>
        private bool variableSize;

        /// <summary>
        /// Connection priorty member.
        /// </summary>
        private NetworkConnectionPriority priorty;

        /// <summary>
        /// Network Connection Type member.
        /// </summary>
        private NetworkConnectionType type;

        /// <summary>
        /// Connection Redundant Owner member.
        /// </summary>
        private bool redundantOwner;
    }
}
