/*
 * Optional validity dates and machine id list, attached to a License or a FeatureBase; every
 * element here may be absent.
 */
using System;
using Ralranor.Serialization.Attributes;

namespace Ralranor.Licensing
{
	[TxType(Namespace = "http://systemtechnik/license")]
	public class Restrictions
	{
		/// <summary>
		/// Nullable so that an absent element can be represented as null.
		/// </summary>
		[TxElement(1, "ValidFrom", TxElementType.DateTime, Required = false)]
		public DateTime? ValidFrom { get; set; }

		[TxElement(2, "ValidTo", TxElementType.DateTime, Required = false)]
		public DateTime? ValidTo { get; set; }

		[TxElement(3, "MachineIds", TxElementType.List, ItemName = "MachineId", ItemType = TxElementType.String, Required = false)]
		public string[] MachineIds { get; set; }
	}
}
