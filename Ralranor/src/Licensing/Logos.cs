/*
 * Holds a full-size and a small logo bitmap. The Bitmap properties carry no serialization
 * attributes, so both are serialized through private byte-array properties as Base64-encoded PNG
 * data.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using JetBrains.Annotations;
using Ralranor.Serialization.Attributes;

namespace Ralranor.Licensing
{
	[TxType(Namespace = "http://systemtechnik/license")]
	public class Logos
	{
		public Bitmap Logo { get; set; }
		public Bitmap SmallLogo { get; set; }

		#region serialization

		/// <summary>
		/// For serializing/deserializing
		/// </summary>
		[UsedImplicitly, TxElement(1, "Logo", TxElementType.Base64String, Required = false)]
		private byte[] BitmapData
		{
			get
			{
				// A missing logo yields null, so the optional element can be left out.
				if (Logo == null) return null;
				using (var stream = new MemoryStream())
				{
					// Re-encoded as PNG on every read, whatever format the bitmap was loaded from.
					Logo.Save(stream, ImageFormat.Png);
					return stream.ToArray();
				}
			}
			// The stream is left undisposed because a Bitmap needs its source stream for as long
			// as it lives; null clears the logo.
			set { Logo = value == null ? null : new Bitmap(new MemoryStream(value)); }
		}

		/// <summary>
		/// For serializing/deserializing
		/// </summary>
		[UsedImplicitly, TxElement(2, "SmallLogo", TxElementType.Base64String, Required = false)]
		private byte[] SmallBitmapData
		{
			get
			{
				if (SmallLogo == null) return null;
				using (var stream = new MemoryStream())
				{
					SmallLogo.Save(stream, ImageFormat.Png);
					return stream.ToArray();
				}
			}
			set { SmallLogo = value == null ? null : new Bitmap(new MemoryStream(value)); }
		}

		#endregion
	}
}
