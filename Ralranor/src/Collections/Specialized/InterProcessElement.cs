/*
 * Pairs a type identifier with a byte payload and converts both to and from a nested
 * tag-length-value byte format. Each tag is a little-endian Int16 tag number, a little-endian
 * Int16 content length, then the content. ToRawData writes a Root tag whose content is a
 * TypeIdentifier tag followed by a Data tag. FromRawData reverses this: GetRootContent checks and
 * strips the outer Root tag, then GetTagContent scans its content for each inner tag by number, so
 * their order inside Root does not matter. The identifier is UTF-8 in both directions.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Ralranor.Infrastructure;
using CultureInfo = System.Globalization.CultureInfo;

namespace Ralranor.Collections.Specialized
{
	public class InterProcessElement
	{
		#region Constants

		private const Int16 TAG_Root = 10;
		private const Int16 TAG_TypeIdentifier = 11;
		private const Int16 TAG_Data = 12;
		private const BitConverterEndiness DefaultBitConverterEndiness = BitConverterEndiness.Little;

		#endregion
		#region Fields

		private readonly String m_TypeIdentifier;
		/// <summary>
		/// Stays null until Data is read or set; the getter turns null into an empty array, so
		/// assigning null encodes as an empty Data tag.
		/// </summary>
		private Byte[] m_Data;

		#endregion

		#region Konstruktor

		/// <summary>
		/// Initialisiert eine neue Instanz der <see cref="InterProcessElement"/> Klasse.
		/// </summary>
		/// <param name="typeIdentifier">Eindeutiger Identifizierungsname des Objekttyps bzw. der Struktur.</param>
		public InterProcessElement(String typeIdentifier)
		{
			Ensure.ArgumentNotNullOrEmptyString(typeIdentifier, "typeIdentifier");
			m_TypeIdentifier = typeIdentifier;
		}

		/// <summary>
		/// Erstellt eine neue Instanz der <see cref="InterProcessElement" /> Klasse.
		/// </summary>
		/// <param name="type">The type.</param>
		public InterProcessElement(Type type)
			: this(type == null ? null : type.FullName)
		{
		}

		#endregion
		#region Propertis

		/// <summary>
		/// Ruft den eindeutigen Identifizierungsname des Typs <see cref="m_TypeIdentifier"/> ab.
		/// </summary>
		/// <value>Der eindeutige Typbezeichner als <see cref="String"/>.</value>
		public String TypeIdentifier
		{
			get { return m_TypeIdentifier; }
		}

		/// <summary>
		/// Ruft die Daten ab oder legt sie fest.
		/// </summary>
		public Byte[] Data
		{
			get
			{
				if (m_Data == null)
				{
					m_Data = new Byte[0];
				}
				return m_Data;
			}
			set { m_Data = value; }
		}

		/// <summary>
		/// Holt die Größe der Roh-Daten
		/// </summary>
		public Int32 RawDataLength
		{
			// Builds the full encoding just to measure it, e.g. identifier "A" with 3 data bytes
			// gives 5 + 7 bytes of inner tags plus the 4-byte Root header, 16 in total.
			get { return ToRawData(this).Length; }
		}
		#endregion

		#region Instanzen-Member

		/// <summary>
		/// Erstellt ein <see cref="InterProcessElement"/> aus einem Rohbytearray.
		/// </summary>
		/// <param name="rawData">The raw data.</param>
		/// <returns></returns>
		public static InterProcessElement FromRawData(Byte[] rawData)
		{
			Ensure.ArgumentNotNull(rawData, "rawData");

			Byte[] rootContent = GetRootContent(rawData);
			Byte[] typeName = GetTagContent(TAG_TypeIdentifier, rootContent);
			// GetTagContent returns null only when no tag with that number exists; an empty tag
			// yields an empty array and is accepted.
			if (typeName == null)
			{
				throw new IOException("Es wurde kein gültiger <TypeIdentifier> Tag gefunden");
			}

			Byte[] domainData = GetTagContent(TAG_Data, rootContent);
			if(domainData == null)
			{
				throw new IOException("Es wurde kein gültiger <Data> Tag gefunden");
			}

			String typeIdentifier = Encoding.UTF8.GetString(typeName, 0, typeName.Length);
			return new InterProcessElement(typeIdentifier){Data = domainData};
		}

		/// <summary>
		/// Erstellt ein Rohbyte-Array aus einem <see cref="InterProcessElement"/>.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <returns></returns>
		public static Byte[] ToRawData(InterProcessElement element)
		{
			Ensure.ArgumentNotNull(element, "element");

			// BuildTag rejects content over Int16.MaxValue (32767) bytes, and Root holds both
			// inner tags with their 4-byte headers, so identifier and data together must stay
			// within 32759 bytes.
			Byte[] typeName = BuildTag(TAG_TypeIdentifier, Encoding.UTF8.GetBytes(element.TypeIdentifier));
			Byte[] domainData = BuildTag(TAG_Data, element.Data);

			// Baue <Root>
			return BuildTag(TAG_Root, ArrayEx.Concat(typeName, domainData));
		}

		#endregion
		#region Privates

		#region Tag-Handling

		private static Byte[] GetRootContent(Byte[] rawData)
		{
			Int32 i = 0;
			// At least 4 bytes are needed for the Root number and length, and the number must
			// equal TAG_Root.
			if ((rawData.Length < 2 * Marshal.SizeOf(typeof (Int16))) ||
				(BitConverterEx.ToInt16(rawData, i, BitConverterEndiness.Little) != TAG_Root))
			{
				throw new IOException("Es wurde kein gültiger <Root> Tag gefunden");
			}

			i += Marshal.SizeOf(typeof (Int16));
			Int32 rootLength = BitConverterEx.ToInt16(rawData, i, BitConverterEndiness.Little);

			i += Marshal.SizeOf(typeof (Int16));
			// Bytes beyond the declared Root length are ignored; only a shortfall is rejected.
			if (rawData.Length - i < rootLength)
			{
				throw new IOException("Die Daten des <Root> Tags sind unvollständig");
			}

			return ArrayEx.CopyRegion(rawData, i, rootLength);
		}

		private static Byte[] GetTagContent(Int32 tag, Byte[] rawData)
		{
			Int32 i = 0;
			// Scans while a full 4-byte header still fits; a trailing remainder shorter than a
			// header is ignored.
			while (rawData.Length >= i + 2 * Marshal.SizeOf(typeof (Int16)))
			{
				Int16 t = BitConverterEx.ToInt16(rawData, i, BitConverterEndiness.Little);
				i += Marshal.SizeOf(typeof (Int16));

				Int32 length = BitConverterEx.ToInt16(rawData, i, BitConverterEndiness.Little);
				i += Marshal.SizeOf(typeof (Int16));

				// Throws even for a tag other than the requested one, so any truncated tag reached
				// first aborts the search.
				if (rawData.Length - i < length)
				{
					throw new IOException(String.Format("Unerwartetes Ende im Tag <{0}>", t));
				}

				// First match wins, e.g. for content 11,1,'A',12,0 a search for 12 skips the 5
				// bytes of tag 11 and returns an empty array.
				if (tag == t)
				{
					return ArrayEx.CopyRegion(rawData, i, length);
				}

				i += length;
			}
			return null;
		}

		private static Byte[] BuildTag(Int32 tag, Byte[] rawdata)
		{
			if (rawdata.Length > Int16.MaxValue)
			{
				throw new IOException(String.Format("Die Daten des Tags <{0}> sind zu lang", tag));
			}
			// The length fits in Int16 after the check above.
			Byte[] tagByte = BitConverterEx.GetBytes((Int16) tag, BitConverterEndiness.Little);
			Byte[] length = BitConverterEx.GetBytes((Int16) rawdata.Length, BitConverterEndiness.Little);

			return ArrayEx.Concat(tagByte, length, rawdata);
		}
		#endregion
		#endregion
	}
}
