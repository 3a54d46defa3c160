/*
 * Wraps a list of FDT channels and serves them through the IFdtChannelCollection indexer and
 * through enumeration. Callers fill the collection through FdtChannels, which returns the live
 * list rather than a copy. A string index reads a zero-based position from its characters at
 * offset 2. A numeric index is one-based.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DTMBase.Interfaces;
using Jigfdt.Fdt100;

namespace DTMBase.Components
{
	public class FDTChannelCollection : IFdtChannelCollection, IEnumerable
	{
		private List<IFdtChannel> fdtChannels;

		public List<IFdtChannel> FdtChannels
		{
			get
			{
				return this.fdtChannels;
			}
		}

		public int Count
		{
			get
			{
				return this.fdtChannels.Count;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return this.fdtChannels.GetEnumerator();
		}

		public FDTChannelCollection()
		{
			this.fdtChannels = new List<IFdtChannel>();
		}

		public IFdtChannel get_Item(ref object pvarIndex)
		{
			if (pvarIndex is string)
			{
				// For example, "xx03" gives "03", which becomes 3 and selects element 3. A string
				// shorter than four characters makes Substring throw, and non-digit text makes
				// Convert.ToInt16 throw.
				string s = pvarIndex.ToString().Substring(2, 2);
				int num = Convert.ToInt16(s);
				if (num >= 0)
				{
					// An index at or past Count throws ArgumentOutOfRangeException rather than
					// returning null.
					IFdtChannel channel = this.fdtChannels[num];
					// The cast throws when a channel lacks IAPLocalChan, so every stored channel
					// must implement it.
					IAPLocalChan apChannel = (IAPLocalChan)channel;
					return channel;
				}
				return null;
			}
			else
			{
				// A numeric 1 maps to list element 0. Zero or a negative number returns null.
				int num = Convert.ToInt16(pvarIndex);
				if (num > 0)
				{
					IFdtChannel channel = this.fdtChannels[num - 1];
					IAPLocalChan apChannel = (IAPLocalChan)channel;
					return channel;
				}
				return null;
			}
		}
	}
}
