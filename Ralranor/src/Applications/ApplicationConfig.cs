/*
 * Keeps application settings as an in-memory INI document with one section per module, read from
 * and written back to the single file named at construction. Section and key names are lower-cased
 * with the invariant culture on both store and lookup, so case never distinguishes entries. Every
 * public member goes through the same lock, either directly or via the string StoreValue overload.
 * Values come from disk only after Load, and changes reach the file only when Save is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Nini.Ini;
using Ralranor.Infrastructure;
using Ralranor.Io;
using CultureInfo=System.Globalization.CultureInfo;
using IniSection=Nini.Ini.IniSection;

namespace Ralranor.Applications
{
	/// <summary>
	/// Repräsentiert die Konfiguration einer Anwendung.
	/// </summary>
	public class ApplicationConfig : IApplicationConfig
	{
		#region Felder und Konstruktor

		private readonly String m_Filename;
		private readonly IniDocument m_Document;
		/// <summary>
		/// Guards both m_Document and the file operations in Load and Save.
		/// </summary>
		private readonly Object m_Lock = new Object();

		/// <summary>
		/// Erstellt eine neue Instanz der <see cref="ApplicationConfig"/> Klasse.
		/// </summary>
		public ApplicationConfig(String filename)
		{
			Ensure.ArgumentNotNull(filename, "filename");

			m_Filename = filename;
			m_Document = new IniDocument();
		}

		#endregion

		#region IApplicationConfig Member

		/// <see cref="IApplicationConfig.StoreValue(String, String, String)"/>
		public void StoreValue(String module, String name, String value)
		{
			Ensure.ArgumentNotNullOrEmptyString(module, "module");
			Ensure.ArgumentNotNullOrEmptyString(name, "name");

			lock (m_Lock)
			{
				// Because GetValue lower-cases the same way, StoreValue("Main", "Size", …) and
				// GetValue("main", "SIZE") address the same entry.
				module = module.ToLower(CultureInfo.InvariantCulture);
				name = name.ToLower(CultureInfo.InvariantCulture);

				// A missing module gets a new empty section, even when value is null and only a
				// removal follows.
				IniSection section = m_Document.Sections[module];
				if (section == null)
				{
					section = new IniSection(module);
					m_Document.Sections.Add(section);
				}

				// A null value deletes the key instead of storing an empty entry.
				if (value != null)
				{
					section.Set(name, value);
				}
				else
				{
					section.Remove(name);
				}
			}
		}

		/// <see cref="IApplicationConfig.StoreValue(String, String, UInt32)"/>
		public void StoreValue(String module, String name, UInt32 value)
		{
			// Stored as invariant-culture text, e.g. 42 becomes "42", which GetValue with T =
			// UInt32 parses back.
			this.StoreValue(module, name, value.ToString(CultureInfo.InvariantCulture));
		}

		/// <see cref="IApplicationConfig.StoreValue(String, String, Int32)"/>
		public void StoreValue(String module, String name, Int32 value)
		{
			this.StoreValue(module, name, value.ToString(CultureInfo.InvariantCulture));
		}

		/// <see cref="IApplicationConfig.GetValue{T}(String, String)"/>
		public T GetValue<T>(String module, String name)
		{
			// default(T) is the fallback when the key is absent or unparsable, e.g. 0 for Int32
			// and null for String.
			return GetValue(module, name, default(T));
		}

		/// <see cref="IApplicationConfig.GetValue{T}(String, String, T)"/>
		public T GetValue<T>(String module, String name, T defaultValue)
		{
			lock (m_Lock)
			{
				module = module.ToLower(CultureInfo.InvariantCulture);
				name = name.ToLower(CultureInfo.InvariantCulture);

				IniSection section = m_Document.Sections[module];
				if ((section != null) && section.Contains(name))
				{
					String value = section.GetValue(name);
					// String is checked first, so T = Object returns the raw string. A value that
					// cannot be parsed returns the default.
					if (typeof(T).IsAssignableFrom(typeof(String)))
						return (T)(Object)value;
					UInt32 unsignedValue;
					if (typeof(T).IsAssignableFrom(typeof(UInt32)))
						return UInt32.TryParse(value, out unsignedValue) ? (T)(Object)unsignedValue : defaultValue;
					Int32 signedValue;
					if (typeof(T).IsAssignableFrom(typeof(Int32)))
						return Int32.TryParse(value, out signedValue) ? (T)(Object)signedValue : defaultValue;
					// Reached only when the key exists, so an unsupported T such as Int64 returns
					// defaultValue for a missing key and throws only for a present one.
					throw new NotSupportedException("Parameter-Typ wird nicht unterstützt");
				}
				else
				{
					return defaultValue;
				}
			}
		}

		/// <see cref="IApplicationConfig.Load"/>
		public void Load()
		{
			lock (m_Lock)
			{
				// A missing file is not an error and leaves the document as it is.
				if (!FileEx.Exists(m_Filename))
					return;

				using (FileStreamEx stream = FileEx.OpenRead(m_Filename))
				{
					m_Document.Load(stream);
				}
			}
		}

		/// <see cref="IApplicationConfig.Save"/>
		public void Save()
		{
			// The document is fully written to this sibling file before the old file is touched,
			// so a failing write leaves the existing config file in place.
			String tempFilename = m_Filename + "-temp";

			lock (m_Lock)
			{
				// Schreibe die Datei in die temp-Datei
				using (FileStreamEx stream = FileEx.Create(tempFilename))
				{
					m_Document.Save(stream);
				}

				// Lösche die alte config-Datei
				if (FileEx.Exists(m_Filename))
					FileEx.Delete(m_Filename);

				// Benenne die temp-Datei um
				FileEx.Move(tempFilename, m_Filename);
			}
		}

		#endregion
	}
}
