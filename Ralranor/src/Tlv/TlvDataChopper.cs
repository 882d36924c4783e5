using System;

namespace Ralranor.Tlv
{
    /// <summary>
    /// <para><c>TlvDataChopper</c> zerlegt eine geeignet groesse TLV Tag in 
    /// einen Satz kleinerer TLV Bloecke.</para>
    /// <para>Die TLV bloecke werden ueber <see cref="TlvDataChunk"/> erstellt
    /// und verwaltet.</para>
    /// </summary>
    public class TlvDataChopper
    {
        private int _chunkSize = 0;

        /// <summary>
        /// Die MTU fuer einen TLV Chunk. Alle TLV Chunks haben dieselbe
        /// Groesse, bis eventuell auf den letzten. 
        /// </summary>
        public int ChunkSize
        {
            get {return _chunkSize;}
        }

        /// <summary>
        /// Erstelle eine neue <c>TlvDataChopper</c> instanz.
        /// </summary>
        /// <param name="chunkSize">Die MTU fuer einen TLV Chunk.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     Wird ausgegeben, falls die chunk Groesse nicht
        ///     positiv ist</exception>
        public TlvDataChopper(int chunkSize)
        {
            if (chunkSize <= 0) throw new ArgumentOutOfRangeException("chunkSize");
            _chunkSize = chunkSize;
        }

        /// <summary>
        /// Id derived from the content: identical payloads share an Id, and different payloads may
        /// collide.
        /// </summary>
        private uint ComputeHashCode(byte[] data)
        {
            uint result = 0;
            for (int i = 0; i < data.Length; i++)
                result = (result * 31) ^ data[i];
            return result;
        }

        /// <summary>
        /// Zerlegt die Daten in mehrere <see cref="TlvDataChunk"/>s.
        /// </summary>
        /// <param name="data">Die zu zerlegenden Daten</param>
        /// <returns></returns>
        public TlvDataChunk[] Chop(byte[] data)
        {
            // Rounds up; e.g. 10 bytes with chunk size 4 gives 3 chunks of 4, 4 and 2 bytes. Empty
            // data gives no chunks.
            int chunkCount = Convert.ToInt32(((long)data.Length + _chunkSize - 1) / _chunkSize);
            uint id = ComputeHashCode(data);
            TlvDataChunk[] result = new TlvDataChunk[chunkCount];
            for (int i = 0; i < chunkCount; i++)
            {
                TlvDataChunk chunk = new TlvDataChunk();
                chunk.Id = id;
                chunk.Index = Convert.ToUInt32(i);
                chunk.Count = Convert.ToUInt32(chunkCount);
                // The i > 0 test is redundant: i * _chunkSize is already 0 for the first chunk.
                int index = (i > 0) ? (i * _chunkSize) : 0;
                // Only the last chunk can be shorter than ChunkSize.
                int size = ((index + _chunkSize) > data.Length) ? (data.Length - index) : _chunkSize;
                chunk.Data = new byte[size];
                Array.Copy(data, index, chunk.Data, 0, size);
                result[i] = chunk;
            }
            return result;
        }
    }
}
