using System;
using System.IO;
using System.Collections;
using System.Text;

namespace ECoSCom
{
	/// <summary>
	/// Wrapper class for INI files.
	/// </summary>
	public class INIFile
	{
		private ArrayList m_Sections;
		private string m_Filename;
		private Encoding m_Encoding;
		private bool m_BufferedMode;

		/// <summary>
		/// Default constructor which creates a new instance of this class.
		/// </summary>
		public INIFile()
		{
			m_BufferedMode = true;
			// Code page 1252 is the default for reading and writing whenever no encoding is
			// passed; the other constructors load with it too.
			m_Encoding = Encoding.GetEncoding(1252);
		}

		/// <summary>
		/// Constructor which creates a new instance of this class by loading the specified file.
		/// </summary>
		/// <param name="filename">The INI file to open.</param>
		public INIFile(string filename)
		{
			// Without the bufferedMode argument, every successful SetKey rewrites the whole file
			// at once.
			Load(filename, Encoding.GetEncoding(1252), false);
		}

		/// <summary>
		/// Constructor which creates a new instance of this class by loading the specified file and
		/// enables or disables saving the file on changes.
		/// </summary>
		/// <param name="filename">The INI file to open.</param>
		/// <param name="bufferedMode">Whether to keep changes in memory instead of writing them into the opened file on every change.</param>
		public INIFile(string filename, bool bufferedMode)
		{
			Load(filename, Encoding.GetEncoding(1252), bufferedMode);
		}

		/// <summary>
		/// Constructor which creates a new instance of this class by loading the specified file and read it with the given encoding.
		/// </summary>
		/// <param name="filename">The INI file to open.</param>
		/// <param name="encoding">The encoding to use.</param>
		public INIFile(string filename, Encoding encoding)
		{
			Load(filename, encoding, false);
		}

		/// <summary>
		/// Constructor which creates a new instance of this class by loading the specified file and read it with the given encoding.
		/// </summary>
		/// <param name="filename">The INI file to open.</param>
		/// <param name="encoding">The encoding to use.</param>
		/// <param name="bufferedMode">Whether to keep changes in memory instead of writing them into the opened file on every change.</param>
		public INIFile(string filename, Encoding encoding, bool bufferedMode)
		{
			Load(filename, encoding, bufferedMode);
		}

		/// <summary>
		/// Gets the name of the opened file.
		/// </summary>
		public string Filename
		{
			get { return m_Filename; }
		}

		/// <summary>
		/// Gets an ArrayList which holds all sections.
		/// </summary>
		public ArrayList Sections
		{
			// Created lazily, so a section list can be filled even when no file was ever loaded.
			get
			{
				if (m_Sections == null)
				{
					m_Sections = new ArrayList();
				}

				return m_Sections;
			}
		}

		/// <summary>
		/// Saves the sections and it's entries into the opened file using the encoding used for loading the file.
		/// </summary>
		public void Save()
		{
			// Writes back to the file name given at load time; after the default constructor that
			// name is null, so a filename or stream has to be passed instead.
			Save(Filename);
		}

		/// <summary>
		/// Saves the sections and it's entries into the opened file using the specified encoding.
		/// </summary>
		/// <param name="encoding">The encoding to use.</param>
		public void Save(Encoding encoding)
		{
			Save(Filename, encoding);
		}

		/// <summary>
		/// Saves the sections and it's entries into the specified file using the encoding used for loading the file.
		/// </summary>
		/// <param name="filename">The name of the file must not be <CODE>null</CODE>.</param>
		public void Save(String filename)
		{
			Save(filename, m_Encoding);
		}

		/// <summary>
		/// Saves the sections and it's entries into the specified file using the specified encoding.
		/// </summary>
		/// <param name="filename">The name of the file must not be <CODE>null</CODE>.</param>
		/// <param name="encoding">The encoding to use.</param>
		public void Save(String filename, Encoding encoding)
		{
			// FileMode.Create truncates an existing file, so the whole content is rewritten from
			// memory and nothing already on disk is merged in.
			using (FileStream fileStream = new FileStream(filename, FileMode.Create, FileAccess.Write))
			{
				SaveInternal(fileStream, encoding);
			}
		}

		/// <summary>
		/// Saves the sections and it's entries into the specified stream using the encoding used for loading the file.
		/// </summary>
		/// <param name="stream">The stream to save the file, must not be <CODE>null</CODE>.</param>
		public void Save(Stream stream)
		{
			SaveInternal(stream, m_Encoding);
		}

		/// <summary>
		/// Saves the sections and it's entries into the specified stream using the specified encoding.
		/// </summary>
		/// <param name="stream">The stream to save the file, must not be <CODE>null</CODE>.</param>
		/// <param name="encoding">The encoding to use.</param>
		public void Save(Stream stream, Encoding encoding)
		{
			SaveInternal(stream, encoding);
		}

		/// <summary>
		/// Gets a key from the specified section.
		/// The return value is always passed in <CODE>defaultValue</CODE> if one of the following conditions are true:
		/// <BR><BR>
		/// - The specified value for <CODE>section</CODE> does not exist<BR>
		/// - The specified value for <CODE>key</CODE> does not exist<BR>
		/// - The values in <CODE>section</CODE> or <CODE>key</CODE> are empty<BR>
		/// </summary>
		/// <param name="section">The name of the section, must not be null or empty.</param>
		/// <param name="key">The name of the key, must not be null or empty.</param>
		/// <param name="defaultValue">The value to return if the key is not set.</param>
		/// <returns>The value of the key or <CODE>defaultValue</CODE>.</returns>
		public string GetKey(string section, string key, string defaultValue)
		{
			INISection iniSection = new INISection();
			INIKey iniKey = new INIKey();

			// String.Trim returns a new string and the result is dropped here, so surrounding
			// blanks stay part of the name and " " counts as non-empty.
			section.Trim();
			key.Trim();

			// A null section or key reaches this check and throws, because GetKey, unlike SetKey,
			// has no null test.
			if (section.Length == 0 || key.Length == 0)
			{
				return defaultValue;
			}

			// Names are compared in upper case, so a section added by SetKey in any case is found
			// as well as one read from a file.
			section = section.ToUpper();

			int i;
			for (i = 0; i < Sections.ToArray().Length; i++)
			{
				if ((iniSection = (INISection)Sections.ToArray()[i]).Name.ToUpper() == section)
				{
					break;
				}
			}

			key = key.ToUpper();

			// i equals Sections.Count when the loop found no match, so this test is what separates
			// "found" from "not found", since iniSection then holds the last section looked at.
			if (i < Sections.Count)
			{
				int y;
				for (y = 0; y < iniSection.Keys.ToArray().Length; y++)
				{
					if ((iniKey = (INIKey)iniSection.Keys.ToArray()[y]).Name.ToUpper() == key.ToUpper())
					{
						break;
					}
				}

				// The same rule as for sections: an index below the count means the key was found,
				// and otherwise the default is returned.
				if (y < iniSection.Keys.ToArray().Length)
				{
					return iniKey.Value;
				}
			}

			return defaultValue;
		}
		
		/// <summary>
		/// Gets all keys from the given section.
		/// </summary>
		/// <param name="sectionName">Section name</param>
		/// <returns>ArrayList with all keys in the section, an empty ArrayList if the section does not exist or null</returns>
		public ArrayList GetKeyNames(string sectionName)
		{
			if (sectionName == null)
				return null;
			
			// Names are compared case-insensitively here, as in GetKey.
			sectionName = sectionName.Trim();
			
			if(sectionName.Length == 0)
				return null;
			
			foreach(INISection section in Sections)
			{
				if(section.Name.ToUpper() == sectionName.ToUpper())
					return section.Keys;
			}

			return new ArrayList();
		}

		/// <summary>
		/// Sets the given value for the key in the given section.
		/// Return value is true if the setting could be stored.
		/// It's false if the section or the key is <CODE>null</CODE> or empty.
		/// </summary>
		/// <param name="section">The name of the section where to save the value, must not be <CODE>null</CODE> or empty.</param>
		/// <param name="key">The name of the value, must not be <CODE>null</CODE> or empty.</param>
		/// <param name="value">The value to store.</param>
		/// <returns>Whether the operation succeeded.</returns>
		public bool SetKey(string section, string key, string value)
		{
			INISection iniSection = new INISection();
			INIKey iniKey = new INIKey();

			if (section == null || key == null)
			{
				return false;
			}

			// The results of Trim are dropped here as in GetKey, so names are stored with any
			// blanks they came with.
			section.Trim();
			key.Trim();
			
			if (section.Length == 0 || key.Length == 0)
			{
				return false;
			}

			int i = 0;
			for(; i < Sections.Count; i++)
			{
				// Matching ignores case, so "Net" finds a section loaded as "NET" and no duplicate
				// is added.
				if ((iniSection = (INISection)Sections[i]).Name.ToUpper() == section.ToUpper())
				{
					break;
				}
			}

			if (i == Sections.Count)
			{
				iniSection = new INISection();
				// A new section or key keeps the caller's case, while one read from a file is
				// upper case.
				iniSection.Name = section;
				Sections.Add(iniSection);
			}

			int y = 0;
			for(; y < iniSection.Keys.Count; y++)
			{
				if ((iniKey = (INIKey)iniSection.Keys[y]).Name.ToUpper() == key.ToUpper())
				{
					break;
				}
			}

			if (y == iniSection.Keys.Count)
			{
				iniKey = new INIKey();
				iniKey.Name = key;
				iniSection.Keys.Add(iniKey);
			}

			iniKey.Value = value;

			// The file is only saved on every change outside buffered mode, so in buffered mode
			// changes are lost unless Save is called.
			if (m_BufferedMode == false)
			{
				Save();
			}

			return true;
		}

		/// <summary>
		/// Loads the INI file from the passed stream using the given encoding.
		/// </summary>
		/// <param name="stream">The stream to load the file.</param>
		/// <param name="encoding">The encoding to use.</param>
		/// <param name="bufferedMode">Whether to keep changes in memory instead of writing them into the opened file on every change.</param>
		protected virtual void LoadInternal(Stream stream, Encoding encoding, bool bufferedMode)
		{
			// Clearing first means a repeated load replaces the sections instead of adding to
			// them.
			Sections.Clear();

			m_Encoding = encoding;
			m_BufferedMode = bufferedMode;

			using (StreamReader reader = new StreamReader(stream, encoding))
			{
				string line;
				INISection section = null;
				int splitter;

				while ((line = reader.ReadLine()) != null)
				{
					line = line.Trim();

					// A header needs at least 3 characters, so a one-letter name like "[A]" is
					// taken as a section while an empty "[]" is not.
					if (line.Length > 2 && line[0] == '[' && line[line.Length - 1] == ']')
					{
						section = new INISection();
						section.Name = line.Substring(1, line.Length - 2).ToUpper();
						Sections.Add(section);
					}
					else
					{
						// Only the first '=' splits the line, so "A=b=c" gives key "A" and value
						// "b=c".
						splitter = line.IndexOf('=', 0, line.Length);
						// A leading '=' (splitter 0) or a key before any header is ignored;
						// comments and blank lines fall through the same way.
						if (splitter > 0 && section != null)
						{
							INIKey key = new INIKey();
							key.Name = line.Substring(0, splitter).Trim().ToUpper();
							key.Value = line.Substring(splitter + 1, line.Length - splitter - 1).Trim();
							section.Keys.Add(key);
						}
					}
				}
			}
		}

		/// <summary>
		/// Saves the INI file into the passed sream with the given encoding.
		/// </summary>
		/// <param name="stream">The stream to save the file, must not be <CODE>null</CODE>.</param>
		/// <param name="encoding">The encoding to use.</param>
		protected virtual void SaveInternal(Stream stream, Encoding encoding)
		{
			using (StreamWriter writer = new StreamWriter(stream, encoding))
			{
				int v;
				int k;

				INISection section = new INISection();
				INIKey key = new INIKey();

				for (v = 0; v < Sections.Count; v++)
				{
					section = (INISection)Sections[v];
					
					// A blank line goes between sections but not before the first one.
					if (v > 0)
					{
						writer.WriteLine();
					}

					writer.WriteLine('['+section.Name+']');

					for (k = 0; k < section.Keys.Count; k++)
					{
						key = (INIKey)section.Keys[k];
						writer.WriteLine(key.Name+'='+key.Value);
					}
				}
				
				// The writer also closes the stream when it is disposed, so a stream passed to
				// Save cannot be used afterwards.
				writer.Flush();
			}
		}

		/// <summary>
		/// Loads the file into memory.
		/// </summary>
		/// <param name="filename">The name of the file, must not be <CODE>null</CODE>.</param>
		/// <param name="encoding">The encoding to use.</param>
		/// <param name="bufferedMode">Whether to keep changes in memory instead of writing them into the opened file on every change.</param>
		private void Load(string filename, Encoding encoding, bool bufferedMode)
		{
			m_Filename = filename;

			// OpenOrCreate creates an empty file when none exists, so loading a missing file gives
			// no sections instead of throwing.
			using (FileStream fileStream = new FileStream(filename, FileMode.OpenOrCreate, FileAccess.Read))
			{
				LoadInternal(fileStream, encoding, bufferedMode);
			}
		}
	}

	/// <summary>
	/// Data holder class for sections.
	/// </summary>
	public class INISection
	{
		private string m_Name;
		private ArrayList m_Keys;

		/// <summary>
		/// Gets or sets the exact name of the section.
		/// </summary>
		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		/// <summary>
		/// Gets an ArrayList which holds all keys of the section.
		/// </summary>
		public ArrayList Keys
		{
			get
			{
				if (m_Keys == null)
				{
					m_Keys = new ArrayList();
				}

				return m_Keys;
			}
		}
	}

	/// <summary>
	/// Data holder class for keys.
	/// </summary>
	public class INIKey
	{
		private string m_Name;
		private string m_Value;

		/// <summary>
		/// Gets or sets the name of the key.
		/// </summary>
		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		/// <summary>
		/// Gets or sets the value of the key.
		/// </summary>
		public string Value
		{
			get { return m_Value; }
			set { m_Value = value; }
		}
	}
}
