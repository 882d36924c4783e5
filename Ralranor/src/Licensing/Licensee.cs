/*
 * Name, address and optional logos of the license holder, nested as a required element of License.
 */
using System;
using Ralranor.Serialization.Attributes;

namespace Ralranor.Licensing
{
	[TxType(Namespace = "http://systemtechnik/license")]
	public class Licensee
	{
		/// <summary>
		/// The only required element here, and it must hold at least one character; the address
		/// fields and logos are optional.
		/// </summary>
		[TxElement(1, "Name", TxElementType.String, MinLength = 1)]
		public string Name { get; set; }

		[TxElement(2, "Street", TxElementType.String, Required = false)]
		public string Street { get; set; }

		[TxElement(3, "PostCode", TxElementType.String, Required = false)]
		public string PostCode { get; set; }

		[TxElement(4, "City", TxElementType.String, Required = false)]
		public string City { get; set; }

		[TxElement(5, "Country", TxElementType.String, Required = false)]
		public string Country { get; set; }

		[TxElement(6, "Logos", TxElementType.Complex, Required = false)]
		public Logos Logos { get; set; }
	}
}
