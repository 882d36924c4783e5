/*
 * One licensed module, named by a node attribute, with a description and an optional, possibly
 * empty list of SubModule elements.
 */
using Ralranor.Serialization.Attributes;

namespace Ralranor.Licensing
{
	[TxType("Module", Namespace = "http://systemtechnik/license")]
	public class Module
	{
		/// <summary>
		/// Written as an attribute of the module node.
		/// </summary>
		[TxElement(1, "Name", TxElementType.String, Storage = TxElementStorage.NodeAttribute)]
		public string Name { get; set; }

		[TxElement(2, "Description", TxElementType.String)]
		public string Description { get; set; }

		[TxElement(3, "SubModules", TxElementType.List, ItemType = TxElementType.Complex, ItemName = "SubModule", MinCount = 0, Required = false)]
		public SubModule[] SubModules { get; set; }
	}
}
