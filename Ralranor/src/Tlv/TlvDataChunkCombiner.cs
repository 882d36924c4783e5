using System;
using System.Collections;

namespace Ralranor.Tlv
{
    /// <summary>
    /// <para>This class can be used to construct a <see cref="TlvDataChunk"/>
    /// out of several <c>TlvDataChunk</c>s.</para>
    /// <para>The class can be used to register <see cref="TlvDataChunk"/>s
    /// and combine those registered chunks to one complete
    /// Data buffer.</para>
    /// </summary>
    public class TlvDataChunkCombiner
    {
        /// <summary>
        /// Keyed by Index so Combine concatenates data in index order whatever the arrival order.
        /// </summary>
        private readonly SortedList _chunks;
        private TlvDataChunk _firstChunk;
        private bool _canCombine;

        /// <summary>
        /// Creates a new instance of the <see cref="TlvDataChunkCombiner"/> class.
        /// </summary>
        public TlvDataChunkCombiner()
        {
            _chunks = new SortedList();
        }

        /// <summary>
        /// Private internal helper method to check chunks to be registered.
        /// </summary>
        /// <param name="chunk">The chunk to be checked</param>
        /// <returns>
        /// <para>Returns <c>true</c> if the chunk is valid and has to be registered.</para>
        /// <para>Returns <c>false</c> otherwise.</para>
        /// </returns>
        private bool CheckChunk(TlvDataChunk chunk)
        {
            // RegisterChunk has already stored a null chunk as the first one by the time this
            // runs, so it fails later.
            if (chunk == null)
            {
                return false;
            }

            // First chunk
            if (_firstChunk == null)
            {
                return true;
            }

            // First chunk already exists
            if (_chunks.Count == 0)
            {
                return true;
            }

            // Check if given chunk already exists
            if (_chunks.ContainsKey(chunk.Index))
            {
                return false;
            }

            // Check Id and chunk count
            return (chunk.Id == _firstChunk.Id) && (chunk.Count == _firstChunk.Count);
        }

        /// <summary>
        /// <para>Checks if the registered chunks can be combined.</para>
        /// <para>This is only true, if all needed chunks for building the
        /// complete <c>TlvDataChunk</c> are registered.</para>
        /// </summary>
        public bool CanCombine
        {
            get {return _canCombine;}
        }

        /// <summary>
        /// The number of chunks already registered
        /// </summary>
        public int RegisteredChunksCount
        {
            get {return _chunks.Count;}
        }

        public int RequiredChunksCount
        {
            // Throws if no chunk has been registered yet.
            get {return Convert.ToInt32(_firstChunk.Count);}
        }

        /// <summary>
        /// <para>Combines the currently known chunks to one large <c>TlvDataChunk</c>.</para>
        /// </summary>
        /// <returns>
        /// <para>Returns <c>null</c> if the needed chunks aren't already registered.</para>
        /// <para>Returns the combined chunk otherwise.</para>
        /// </returns>
        public byte[] Combine()
        {
            // Returns null until every index has been seen; the result is built by repeated
            // concatenation.
            if (!_canCombine) return null;

            byte[] result = null;

            foreach (TlvDataChunk chunk in _chunks.Values)
            {
                result = ArrayEx.Concat(result, chunk.Data);
            }

            return result;
        }

        /// <summary>
        /// <para>Register one chunk to the set of all <c>TlvDataChunk</c>s.</para>
        /// <para>If the set of chunks is complete the chunk can be used
        /// to construct the large <c>TlvDataChunk</c> using the <c>Combine</c>
        /// method.</para>
        /// </summary>
        /// <param name="chunk">The chunk to be registered.</param>
        /// <returns>
        /// <para>Returns <c>false</c> if the chunk has already been registered.</para>
        /// <para>Returns <c>true</c> if the chunk has been registered successfully.</para>
        /// </returns>
        public bool RegisterChunk(TlvDataChunk chunk)
        {
            // Once complete, further chunks are refused until Reset.
            if (_canCombine)
            {
                return false;
            }

            if (_firstChunk == null)
            {
                // The first chunk sets Id and Count for all later chunks.
                _firstChunk = chunk;
            }

            if (!CheckChunk(chunk))
            {
                return false;
            }

            _chunks.Add(chunk.Index, chunk);
            // Completion counts distinct indexes only; the indexes are not checked to lie within 0
            // to Count - 1.
            _canCombine = _chunks.Count > 0 && _firstChunk.Count == Convert.ToUInt32(_chunks.Count);
            return true;
        }

        /// <summary>
        /// Checks if a given <see cref="TlvDataChunk"/> is already registered
        /// </summary>
        /// <param name="chunk">The <see cref="TlvDataChunk"/> to check</param>
        /// <returns>Returns <c>true</c> if the <see cref="TlvDataChunk"/> is already registered, <c>false</c> otherwise</returns>
        public bool IsChunkRegistered(TlvDataChunk chunk)
        {
            // Compares only the index, not Id.
            return _chunks.ContainsKey(chunk.Index);
        }

        /// <summary>
        /// Resets the <see cref="TlvDataChunkCombiner"/> instance, removes
        /// all registered <see cref="TlvDataChunk"/>s and cleares the buffer.
        /// </summary>
        public void Reset()
        {
            _canCombine = false;
            _firstChunk = null;
            _chunks.Clear();
        }
    }
}
