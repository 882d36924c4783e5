/*
 * Root of a license document, serialized in element order Timestamp, Title, Licensee,
 * Restrictions, Modules. Modules nest submodules, which in turn nest features.
 */
using System;

using Ralranor.Serialization.Attributes;

namespace Ralranor.Licensing
{
	[TxType("License", Namespace = "http://systemtechnik/license")]
	public class License
	{
		/// <summary>
		/// Stored as an attribute on the root node rather than as a child element.
		/// </summary>
		[TxElement(1, "Timestamp", TxElementType.DateTime, Storage = TxElementStorage.NodeAttribute)]
		public DateTime Timestamp { get; set; }

		[TxElement(2, "Title", TxElementType.String, Required = false)]
		public string Title { get; set; }

		[TxElement(3, "Licensee", TxElementType.Complex)]
		public Licensee Licensee { get; set; }

		[TxElement(4, "Restrictions", TxElementType.Complex, Required = false)]
		public Restrictions Restrictions { get; set; }

		/// <summary>
		/// MinCount 0 and Required false let the module list be empty or absent; each item is
		/// written as a Module element.
		/// </summary>
		[TxElement(5, "Modules", TxElementType.List, ItemType = TxElementType.Complex, ItemName = "Module", MinCount = 0, Required = false)]
		public Module[] Modules { get; set; }
	}
}
