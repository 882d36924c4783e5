/*
 * A typed list of ListItem objects whose Add rejects null with an ArgumentNullException.
 */
using System;
using System.Collections;

namespace Ralranor.Text.Html
{
	public class ListItemCollection: CollectionBase
	{
		public void Add(ListItem item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item", "Ungültiges Element");
			}
			InnerList.Add(item);
		}
	}
}
