/*
 * Holds cash-book records in a CollectionBase; Add appends to InnerList, which accepts null and
 * duplicates.
 */
using System;
using System.Collections;

namespace Ralranor.Kassenbuch
{
	/// <summary>
	/// Liste von Kassenbuchsätzen
	/// </summary>
	public class KassenbuchObjectCollection : CollectionBase
	{
		public void Add(KassenbuchObject kassenbuchObject)
		{
			InnerList.Add(kassenbuchObject);
		}
	}
}
