/*
 * Shows a sliding window of at most PageSize items from a source sequence, starting at Index, and
 * refills the window whenever Index is set. ScrollUp and ScrollDown move the window by one item.
 * UpAvailable and DownAvailable count the items beyond each end of the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralranor.Infrastructure;

namespace Ralranor.Collections
{
    public class ScrollableList<T> : NotifyList<T>, IScrollableList
    {
        private readonly IEnumerable<T> _sourceList;

        private Int32 _index;

        public ScrollableList(IEnumerable<T> source, int pageSize)
            : base("ScrollableList")
        {
            Ensure.ArgumentNotNull(source, "source");
            Ensure.ArgumentValueIsPositive(source.Count(), "source");

            _sourceList = source;


            // PageSize and TotalCount are still 0 here, so the setter loads an empty window; the
            // AddRange below fills the first page once both are set.
            Index      = 0;
            PageSize   = pageSize;
            TotalCount = _sourceList.Count();
            
            AddRange(_sourceList.Skip(Index).Take(PageSize));
        }

        public Boolean HasPrevious
        {
            get { return (Index > 0); }
        }

        public Boolean HasNext
        {
            get { return (Index + PageSize < TotalCount); }
        }

        public Int32 Index
        {
            get { return _index; }
            set
            {
                _index = value;
                // Clamps so the window never runs past the end: with 10 items and a page size of
                // 4, setting 8 gives 6, which shows items 6 to 9. If the source is shorter than
                // one page, the result is negative and the next line raises it to 0.
                _index = (_index + PageSize < TotalCount) ? _index : TotalCount - PageSize;
                _index = (_index < 0) ? 0 : _index;

                Clear();
                // The source is enumerated again on every index change. The refill goes through
                // NotifyList's AddRange, so listeners see the new window.
                AddRange(_sourceList.Skip(Index).Take(PageSize).ToList());
            }
        }

        #region IScrollableList Members

        public Int32 PageSize   { get; private set; }

        public Int32 TotalCount { get; private set; }

        public Int32 UpAvailable
        {
            get
            {
                // Counts the items after the window, and gives 0 when the window already reaches
                // the end.
                var availableUp = TotalCount - Index - PageSize;

                return availableUp >= 0 ? availableUp : 0;
            }
        }

        public Int32 DownAvailable
        {
            get
            {
                return Index;
            }
        }

        public void ScrollUp()
        {
            if (HasNext)
                Index++;
        }

        public void ScrollDown()
        {
            if (HasPrevious)
                Index--;
        }
        #endregion
    }
}
