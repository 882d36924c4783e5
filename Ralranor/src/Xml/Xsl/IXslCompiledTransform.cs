/*
 * Loads an XSL stylesheet from a stream, transforms input streams into strings, and is disposable.
 */
using System;
using System.IO;
using System.Text;


namespace Ralranor.Xml.Xsl {
	internal interface IXslCompiledTransform : IDisposable {
		void Load(Stream stylesheet, Encoding encoding);
		string Transform(Stream input, Encoding encoding);
	}
}
