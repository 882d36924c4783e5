namespace Ralranor.Collections
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Bereitstellung einer Liste die vorwaerts und rueckwaerts durchgegangen werden kann
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class IndexList<T> : List<T>
    {
        #region Member

        /// <summary>
        /// Cursor position. It starts at 0, so the first element is current before any call, and it
        /// is not moved when elements are added or removed.
        /// </summary>
        private int m_Index;

        #endregion

        #region Constructor

        /// <summary>
        /// initializes a new instance of the <see cref="IndexList{T}"/> class.
        /// </summary>
        public IndexList()
            : this(new List<T>())
        {
        }

        /// <summary>
        /// initializes a new instance of the <see cref="IndexList{T}"/> class.
        /// </summary>
        /// <param name="collection">The collection.</param>
        public IndexList(IEnumerable<T> collection)
            : base(collection)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the next.
        /// </summary>
        /// <returns></returns>
        public T GetNext()
        {
            // At the last element or on an empty list, returns default(T) and leaves the cursor
            // where it is.
            if (!HasNext)
            {
                return default(T);
            }

            // Advances the cursor first, then returns the element at the new position.
            return this.Skip(++m_Index).Take(1).First();
        }

        /// <summary>
        /// Gets the current.
        /// </summary>
        /// <returns></returns>
        public T GetCurrent()
        {
            // Throws ArgumentOutOfRangeException from the List indexer when the list is empty or
            // the cursor lies past the end.
            return this[m_Index];
        }

        /// <summary>
        /// Sets the current.
        /// </summary>
        /// <param name="index">The index.</param>
        public void SetCurrent(int index)
        {
            // Out-of-range indices are ignored silently, and the cursor keeps its previous value.
            if (index < 0 || index >= Count)
            {
                return;
            }

            m_Index = index;
        }

        /// <summary>
        /// Gets the previous.
        /// </summary>
        /// <returns></returns>
        public T GetPrevious()
        {
            if (!HasPrevious)
            {
                return default(T);
            }

            // Moves back first, then returns the element at the new position. At index 0 it
            // returns default(T) without moving.
            return this.Skip(--m_Index).Take(1).First();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether this instance has next.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has next; otherwise, <c>false</c>.
        /// </value>
        public bool HasNext
        {
            get
            {
                // Compared against the current Count, so it reflects elements added or removed
                // since the cursor was set.
                return (m_Index + 1) < Count;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has previous.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has previous; otherwise, <c>false</c>.
        /// </value>
        public bool HasPrevious
        {
            get
            {
                return m_Index > 0;
            }
        }

        #endregion
    }
}
