/*
 * Abstract base for a feature's name, description and optional restrictions. SubModule lists its
 * features through this type, and Feature is the concrete class shown.
 */
using System;
using Ralranor.Serialization.Attributes;

namespace Ralranor.Licensing
{
	[TxType("FeatureBase", Namespace = "http://systemtechnik/license")]
	public abstract class FeatureBase
	{
		/// <summary>
		/// Written as an attribute of the feature's node, not as a child element.
		/// </summary>
		[TxElement(1, "Name", TxElementType.String, Storage = TxElementStorage.NodeAttribute)]
		public string Name { get; set; }

		[TxElement(2, "Description", TxElementType.String)]
		public string Description { get; set; }

		[TxElement(3, "Restrictions", TxElementType.Complex, Required = false)]
		public Restrictions Restrictions { get; set; }
	}
}
