/*
 * Holds one page of items together with the paging numbers needed to move between pages. One
 * constructor cuts the page out of the full source itself. The other takes a page that is already
 * cut and uses the total count supplied by the caller.
 */
using Ralranor.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ralranor.Collections
{
    public class PaginatedList<T> : List<T>, IPaginatedList
    {
        private PaginatedList()          
        {
        }

        public PaginatedList(IEnumerable<T> source, int pageIndex, int pageSize)
        {
            Ensure.ArgumentNotNull(source, "source");
            // The source must not be empty. It is enumerated here, again for TotalCount and again
            // to cut the page, so a lazy query runs several times.
            Ensure.ArgumentValueIsPositive(source.Count(), "source");

            PageIndex  = pageIndex;
            PageSize   = pageSize;
            TotalCount = source.Count();
            // Rounds up: 25 items with a page size of 10 give 3 pages, and page index 2 then holds
            // the last 5 items.
            TotalPages = (Int32)Math.Ceiling(TotalCount/(Double)PageSize);

            AddRange(source.Skip(PageIndex * PageSize).Take(PageSize));
        }

        public PaginatedList(IEnumerable<T> source, int pageIndex, int pageSize, int totalCount)
        {
            Ensure.ArgumentNotNull(source, "source");
            Ensure.ArgumentValueIsPositive(source.Count(), "source");

            PageIndex  = pageIndex;
            PageSize   = pageSize;     
            TotalCount = totalCount;
            TotalPages = (Int32)Math.Ceiling(TotalCount / (Double)PageSize);

            // The whole source is taken as the page, with no skipping.
            AddRange(source);
        }

        public Boolean HasPreviousPage
        {
            get { return (PageIndex > 0); }
        }

        public Boolean HasNextPage
        {
            // Page indices start at 0, so with 3 pages, index 2 is the last.
            get { return (PageIndex + 1 < TotalPages); }
        }

        #region IPaginatedList Members

        public Int32 PageIndex  { get; private set; }

        public Int32 PageSize   { get; private set; }

        public Int32 TotalCount { get; private set; }

        public Int32 TotalPages { get; private set; }

        #endregion
    }
}
