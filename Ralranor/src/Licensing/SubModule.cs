/*
 * Named submodule of a Module. Its optional feature list is typed as FeatureBase, so any subclass
 * can appear in it.
 */
using Ralranor.Serialization.Attributes;

namespace Ralranor.Licensing
{
	[TxType("SubModule", Namespace = "http://systemtechnik/license")]
	public class SubModule
	{
		[TxElement(1, "Name", TxElementType.String, Storage = TxElementStorage.NodeAttribute)]
		public string Name { get; set; }

		[TxElement(2, "Description", TxElementType.String)]
		public string Description { get; set; }

		/// <summary>
		/// Each item is written as a Feature element, and the list may be empty.
		/// </summary>
		[TxElement(3, "Features", TxElementType.List, ItemType = TxElementType.Complex, ItemName = "Feature", MinCount = 0, Required = false)]
		public FeatureBase[] Features { get; set; }
	}
}
