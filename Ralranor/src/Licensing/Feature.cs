/*
 * Concrete feature type, adding nothing to FeatureBase, so feature entries can be instantiated.
 */
using Ralranor.Serialization.Attributes;

namespace Ralranor.Licensing
{
	[TxType("Feature", Namespace = "http://systemtechnik/license")]
	public class Feature : FeatureBase
	{
	}
}
