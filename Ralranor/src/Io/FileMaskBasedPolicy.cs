/*
 * Base class that turns two lists of mask strings into FileMask objects once, at construction, and
 * lets derived classes test a file name against either list. The constructor rejects a null list
 * or a null entry, and throws ArgumentException when any single mask fails FileMask.Create.
 * IsIncluded and IsExcluded return true on the first matching mask and false for an empty list.
 */
using System.Collections;

using Ralranor.Infrastructure;

namespace Ralranor.Io
{
	public abstract class FileMaskBasedPolicy
	{
		private readonly FileMask[] m_ExcludeMasks;
		private readonly FileMask[] m_IncludeMasks;

		public FileMaskBasedPolicy(string[] excludeMasks, string[] includeMasks)
		{
			Ensure.ArgumentNotNull(excludeMasks, "excludeMasks");
			Ensure.ArgumentNotNull(includeMasks, "includeMasks");

			Ensure.ListContainsNotNull(excludeMasks, "excludeMasks");
			Ensure.ListContainsNotNull(includeMasks, "includeMasks");

			if (!PrepareFileMasks(excludeMasks, out m_ExcludeMasks))
			{
				throw new System.ArgumentException("Ungültige Ausschlußliste", "excludeMasks");
			}
			if (!PrepareFileMasks(includeMasks, out m_IncludeMasks))
			{
				throw new System.ArgumentException("Ungültige Einschlußliste", "includeMasks");
			}
		}

		/// <summary>
		/// Stops at the first mask that Create rejects and leaves preparedMasks null; the
		/// constructor turns the false result into an exception.
		/// </summary>
		private static bool PrepareFileMasks(string[] masks, out FileMask[] preparedMasks)
		{
			ArrayList list = new ArrayList();
			FileMask fileMask;
			foreach (string mask in masks)
			{
				if (!FileMask.Create(mask, out fileMask))
				{
					preparedMasks = null;
					return false;
				}
				list.Add(fileMask);
			}
			preparedMasks = (FileMask[])list.ToArray(typeof(FileMask));
			return true;
		}

		protected bool IsIncluded(string filename)
		{
			foreach (FileMask mask in m_IncludeMasks)
			{
				if (mask.IsMatch(filename))
				{
					return true;
				}
			}
			return false;
		}

		protected bool IsExcluded(string filename)
		{
			foreach (FileMask mask in m_ExcludeMasks)
			{
				if (mask.IsMatch(filename))
				{
					return true;
				}
			}
			return false;
		}
	}
}
