/*
 * Orders IFile objects by name, ignoring case, using either the full name or the name without path
 * as the constructor chose. The same reference gives 0, a non-IFile x sorts first, and a non-IFile
 * y sorts after x.
 */
using System.Collections;

namespace Ralranor.Io
{
	public sealed class FileNameCaseInsensitivComparer : IComparer
	{
		private bool m_CompareWithFullPath;

		public FileNameCaseInsensitivComparer(bool compareWithFullPath)
		{
			m_CompareWithFullPath = compareWithFullPath;
		}

		#region Implementation of IComparer

		public int Compare(object x, object y)
		{
			if (x == y)
			{
				return 0;
			}
			IFile file1 = x as IFile;
			if (file1 == null)
			{
				return -1;
			}
			IFile file2 = y as IFile;
			if (file2 == null)
			{
				return 1;
			}
			if (m_CompareWithFullPath)
			{
				return file1.Name.ToUpper().CompareTo(file2.Name.ToUpper());
			}
			else
			{
				return file1.NameWithoutPath.ToUpper().CompareTo(file2.NameWithoutPath.ToUpper());
			}
		}

		#endregion
	}
}
