/*
 * Keeps an INI file in memory as a list of IniSection objects, each holding IniKey entries. Load
 * reads the file through FileStreamEx and LoadInternal parses it. GetKey and GetKeyNames look
 * entries up by case-insensitive name, and SetKey adds or updates an entry. Unless buffered mode
 * is on, SetKey then rewrites the whole file through SaveInternal. The encoding given on load is
 * reused by the Save overloads that take none, and defaults to code page 1252.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;

namespace Ralranor.Io
{
	public class IniReader
	{
		private ArrayList m_Sections;
		private string m_Filename;
		private Encoding m_Encoding;
		private bool m_BufferedMode;

		#region Constructors
		/// <summary>
		/// Starts empty with buffered mode on, so SetKey only changes memory until Save is called;
		/// Filename stays null here, so saving needs an explicit filename or stream.
		/// </summary>
		public IniReader()
		{
			m_BufferedMode = true;
			m_Encoding = System.Text.Encoding.GetEncoding(1252);
		}

		/// <summary>
		/// Loads with buffered mode off, so each successful SetKey saves the file immediately.
		/// </summary>
		public IniReader(string filename)
		{
			Load(filename, System.Text.Encoding.GetEncoding(1252), false);
		}

		public IniReader(string filename, bool bufferedMode)
		{
			Load(filename, System.Text.Encoding.GetEncoding(1252), bufferedMode);
		}

		public IniReader(string filename, Encoding encoding)
		{
			Load(filename, encoding, false);
		}

		public IniReader(string filename, Encoding encoding, bool bufferedMode)
		{
			Load(filename, encoding, bufferedMode);
		}

		#endregion

		#region Properties

		#region Sections
		public ArrayList Sections
		{
			get
			{
				if (m_Sections == null)
				{
					m_Sections = new ArrayList();
				}
				return m_Sections;
			}
		}
		#endregion

		#region Filename
		public string Filename
		{
			get 
			{
				return m_Filename;
			}
		}
		#endregion

		#endregion

		#region Save
		public void Save()
		{
			Save(Filename);
		}

		public void Save(Encoding encoding)
		{
			Save(Filename, encoding);
		}

		public void Save(string filename)
		{
			Save(filename, m_Encoding);
		}

		public void Save(string filename, Encoding encoding)
		{
			// FileMode.Create truncates an existing file, so the output replaces the whole file.
			using (FileStreamEx fileStream = new FileStreamEx(filename, FileMode.Create, FileAccess.Write))
			{
				SaveInternal(fileStream, encoding);
			}
		}

		public void Save(Stream stream)
		{
			SaveInternal(stream, m_Encoding);
		}

		public void Save(Stream stream, Encoding encoding)
		{
			SaveInternal(stream, encoding);
		}

		#region GetKey
		public string GetKey(string section, string key, string defaultValue)
		{
			IniSection s = new IniSection();
			IniKey k = new IniKey();
			int iSec,iKey;

			section = section.Trim();
			key = key.Trim();
            // Names that are blank after trimming never match, so they yield defaultValue.
            if (section.Length == 0 || key.Length == 0)
            {
                return defaultValue;
            }

			for (iSec=0 ; iSec<Sections.Count ; iSec++)
			{
				s = (IniSection)Sections[iSec];
				if (s.Name.ToUpper() == section.ToUpper())
				{
					break;
				}
			}
			// iSec equals Sections.Count only when no section matched; s then still holds the last
			// section tried, so the index, not s, decides the outcome.
			if (iSec < Sections.Count)
			{
				for (iKey = 0 ; iKey<s.Keys.Count ; iKey++)
				{
					k = (IniKey)s.Keys[iKey];
					if (k.Name.ToUpper() == key.ToUpper())
					{
						break;
					}
				}
				if (iKey < s.Keys.Count)
				{
					return k.Value;
				}
			}
			return defaultValue;
		}


		public ArrayList GetKeyNames(string sectionName)
		{
			// Null or blank names give null, an unknown section gives an empty list, and a found
			// section gives its live Keys list of IniKey objects, so changes to it alter the
			// reader's data.
			if ((sectionName == null) || ((sectionName = sectionName.Trim()).Length == 0))
			{
				return null;
			}
			foreach (IniSection section in Sections)
			{
				if (section.Name.ToUpper() == sectionName.ToUpper())
				{
					return section.Keys;
				}
			}
			return new ArrayList();
		}

		#endregion

		#endregion

		#region SetKey
		public bool SetKey(string section, string key, string value)
		{
			IniSection s = new IniSection();
			IniKey k = new IniKey();
			int iSec,iKey;

			if (section == null || key == null)
			{
				return false;
			}
			section = section.Trim();
			key = key.Trim();
			if (section.Length == 0 || key.Length == 0)
			{
				return false;
			}

			for (iSec=0 ; iSec<Sections.Count ; iSec++)
			{
				s = (IniSection)Sections[iSec];
				if (s.Name.ToUpper() == section.ToUpper())
				{
					break;
				}
			}
			// No section matched, so a new one is appended under the trimmed name, and later calls
			// with that name find it.
			if (iSec == Sections.Count)
			{
				s = new IniSection();
				s.Name = section;
				Sections.Add(s);
			}

			for (iKey=0 ; iKey<s.Keys.Count ; iKey++)
			{
				k = (IniKey)s.Keys[iKey];
				if (k.Name.ToUpper()== key.ToUpper())
				{
					break;
				}
			}

			// Matching is case-insensitive, so SetKey("A", "x", v) after loading a key "X"
			// overwrites the value of X and keeps the name X.
			if (iKey==s.Keys.Count)
			{
				k = new IniKey();
				k.Name = key;
				s.Keys.Add(k);
			}
			k.Value = value;

			// In unbuffered mode every change rewrites the whole file through Save(), using the
			// Filename and encoding from loading.
			if (!m_BufferedMode)
			{
				Save();
			}

			return true;
		}

		#endregion

		#region LoadInternal
		protected virtual void LoadInternal(Stream stream, Encoding encoding, bool bufferedMode)
		{
			string lineTmp;

			int iSec;

			Sections.Clear();
			m_Encoding = encoding;

			m_BufferedMode = bufferedMode;

			using (StreamReader reader = new StreamReader(stream, encoding))
			{
			IniSection s = null;
			// Lines before the first header, lines without '=' and lines starting with '=' are
			// skipped; a repeated header adds a second section, which lookups never reach because
			// they stop at the first match.
			while ((lineTmp = reader.ReadLine()) != null)
				{
					lineTmp = lineTmp.Trim();
					// A header needs more than two characters, so "[a]" starts a section and
					// "[]" does not.
					if (lineTmp.Length > 2 && lineTmp[0] == '[' && lineTmp[lineTmp.Length-1] == ']')
					{
						s = new IniSection();
						s.Name = lineTmp.Substring(1,lineTmp.Length-2);
						Sections.Add(s);
					}
					else
					{
						// Splits at the first '=': for "key = a=b" the index is 4, giving name
						// "key" and value "a=b" after trimming.
						iSec = lineTmp.IndexOf('=',0, lineTmp.Length);
						if (iSec > 0 && s != null)
						{
							IniKey k = new IniKey();
							k.Name = lineTmp.Substring(0,iSec).Trim();
							k.Value = lineTmp.Substring(iSec+1,lineTmp.Length-iSec-1).Trim();
							s.Keys.Add(k);
						}
					}
				}
			}
		}

		#endregion

		#region SaveInternal
		/// <summary>
		/// Writes sections in list order with a blank line between them, and each key as name=value
		/// with no spaces; disposing the writer also closes the stream passed in.
		/// </summary>
		protected virtual void SaveInternal(Stream stream, Encoding encoding)
		{
			using (StreamWriter streamWriter = new StreamWriter(stream, encoding))
			{
				for (int iSec = 0 ; iSec < Sections.Count ; iSec++)
				{
					IniSection section = (IniSection)Sections[iSec];
					if (iSec > 0)
					{
						streamWriter.WriteLine();
					}
					streamWriter.WriteLine('[' + section.Name + ']');

					for (int iKey=0 ; iKey<section.Keys.Count ; iKey++)
					{
						IniKey key = (IniKey)section.Keys[iKey];
						streamWriter.WriteLine(key.Name + '=' + key.Value);
					}
				}
				streamWriter.Flush();
			}
		}

		#endregion

		#region Internal Private Routines
		private void Load(string filename, Encoding encoding, bool bufferedMode)
		{
			m_Filename = filename;
			// OpenOrCreate passes FileStreamEx's existence check for read access, so a missing
			// file does not raise FileNotFoundException there.
			using (FileStreamEx fileStream = new FileStreamEx(filename, FileMode.OpenOrCreate, FileAccess.Read))
			{
				LoadInternal(fileStream, encoding, bufferedMode);
			}
		}
		#endregion
	}
}
