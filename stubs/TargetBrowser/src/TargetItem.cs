// Stand-in for an outside EtherNet/IP target browser control (outside code), used so the DTMs
// build and run. TargetItem is one device that answered the browser.

using LORBETO.CIP;

namespace TargetBrowser
{
    /// <summary>
    /// One device that answered an identity request, as the browser lists it.
    /// </summary>
    public class TargetItem
    {
        private readonly string iPAddress;
        private readonly string path;
        private readonly IdentityObject identity;

        /// <summary>
        /// Creates an item for the device that answered at the given address.
        /// </summary>
        /// <param name="mapIPAddress">The address that was asked, as the user gave it.</param>
        /// <param name="mapIdentity">The identity the device returned.</param>
        public TargetItem(string mapIPAddress, IdentityObject mapIdentity)
        {
            iPAddress = mapIPAddress ?? "";
            path = "";
            identity = mapIdentity;
        }

        /// <summary>
        /// Gets the address that was asked. It is the whole CIP path the user gave (an IP address,
        /// possibly followed by port and link pairs), so that it is usable as it stands.
        /// </summary>
        public string IPAddress
        {
            get { return iPAddress; }
        }

        /// <summary>
        /// Gets the route below the address. Always empty: the browser never goes beyond the
        /// address it was given, and any route is already part of <see cref="IPAddress"/>.
        /// </summary>
        public string Path
        {
            get { return path; }
        }

        /// <summary>
        /// Gets the product name from the device's identity, or an empty string.
        /// </summary>
        public string ProductName
        {
            get { return identity == null || identity.ProductName == null ? "" : identity.ProductName; }
        }

        /// <summary>
        /// Gets whether the item stands for the node the browse started from rather than a device
        /// found below it. Always false here, since every item is a device that answered.
        /// </summary>
        public bool IsOwnParent
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the identity the device returned.
        /// </summary>
        public IdentityObject Identity
        {
            get { return identity; }
        }
    }
}
