using System;
using System.Text;

namespace Ralranor.Tlv
{
    /// <summary>
    /// <para>The <c>TlvDataChunk</c> manages the transmission of segmented payload.</para>
    /// <para>If the client needs to send a big amount of messages to the server and the
    /// whole amount of data doesn't fit into the server's inbound input queue, the
    /// <c>TlvDataChunk</c> enables the client to split the data into several packets
    /// needed to transmit the complete data packet.</para>
    /// <para>The TlvDataChunk header consists of the following parameters:
    /// - The data packet identifier
    /// - The current data packet index
    /// - The amount of packets to send together
    /// </para>
    /// </summary>
    public class TlvDataChunk
    {
        /// <summary>
        /// Written into every chunk; reading parses it but does not check it.
        /// </summary>
        private const uint CurrentVersion = 1;
        private const byte VersionType = 1;
        private const byte IdType = 2;
        private const byte IndexType = 3;
        private const byte CountType = 4;
        private const byte DataType = 5;

        /// <summary>
        /// The unique identifier of the data packet.
        /// </summary>
        public uint Id;
        /// <summary>
        /// The index of the chunk to send. If the data is to be splitted
        /// into several packets to send the serial number of the packet.
        /// </summary>
        public uint Index;
        /// <summary>
        /// The amount of chunks to be combined to get the max data.
        /// </summary>
        public uint Count;
        /// <summary>
        /// The data packet itself (the message to be transmitted).
        /// </summary>
        public byte[] Data;

        /// <summary>
        /// Fields are written as DER-length tags in the order version, id, index, count, data.
        /// </summary>
        public static byte[] ToTlvData(TlvDataChunk chunk)
        {
            byte[] versionData;
            // The version uses the ToINT4 overload without the extra flag, unlike the other
            // fields; the reader mirrors this.
            DataElementHelper.ToINT4(TlvDataChunk.CurrentVersion, out versionData);
            Tag version = new Tag(TlvDataChunk.VersionType, versionData, true);

            byte[] idData;
            DataElementHelper.ToINT4(chunk.Id, true, out idData);
            Tag id = new Tag(TlvDataChunk.IdType, idData, true);

            byte[] indexData;
            DataElementHelper.ToINT4(chunk.Index, true, out indexData);
            Tag index = new Tag(TlvDataChunk.IndexType, indexData, true);

            byte[] countData;
            DataElementHelper.ToINT4(chunk.Count, true, out countData);
            Tag count = new Tag(TlvDataChunk.CountType, countData, true);

            Tag data = new Tag(TlvDataChunk.DataType, chunk.Data, true);

            return ArrayEx.Concat(version.ToByteArray(), id.ToByteArray(), index.ToByteArray(), count.ToByteArray(), data.ToByteArray());
        }

        public static string ToTlvDataString(TlvDataChunk chunk)
        {
            byte[] buffer = TlvDataChunk.ToTlvData(chunk);
            // Code page 28591 (ISO-8859-1) maps each byte to one char and back, so the string
            // round-trips through FromTlvDataString.
            return System.Text.Encoding.GetEncoding(28591).GetString(buffer, 0, buffer.Length);
        }

        public static string ToTlvDataBase64String(TlvDataChunk chunk)
        {
            return Convert.ToBase64String(TlvDataChunk.ToTlvData(chunk));
        }


        public byte[] ToTlvData()
        {
            return TlvDataChunk.ToTlvData(this);
        }

        public string ToTlvDataString()
        {
            return TlvDataChunk.ToTlvDataString(this);
        }

        public string ToTlvDataBase64String()
        {
            return TlvDataChunk.ToTlvDataBase64String(this);
        }


        /// <summary>
        /// Tag order does not matter; a repeated tag overwrites the earlier value, a missing one
        /// leaves the field at its default (Data stays null), and parsing stops at the first
        /// incomplete tag.
        /// </summary>
        public static TlvDataChunk FromTlvData(byte[] tlvData)
        {
            TlvDataChunk chunk = new TlvDataChunk();

            uint version = 0;
        
            int offset = 0;
            Tag tag;
            while ((tag = TagHelper.GetNextTagEx(tlvData, ref offset, 1, true)) != null)
            {
                switch (tag.Type[0])
                {
                    case TlvDataChunk.VersionType:
                        DataElementHelper.FromINT4(tag.Data, 0, out version);
                        break;
                    case TlvDataChunk.IdType:
                        DataElementHelper.FromINT4(tag.Data, 0, true, out chunk.Id);
                        break;
                    case TlvDataChunk.IndexType:
                        DataElementHelper.FromINT4(tag.Data, 0, true, out chunk.Index);
                        break;
                    case TlvDataChunk.CountType:
                        DataElementHelper.FromINT4(tag.Data, 0, true, out chunk.Count);
                        break;
                    case TlvDataChunk.DataType:
                        chunk.Data = tag.Data;
                        break;
                    default:
                        // Ignore unknown TLVs...
                        break;
                }
            }

            return chunk;
        }

        public static TlvDataChunk FromTlvDataString(string tlvData)
        {
            return TlvDataChunk.FromTlvData(System.Text.Encoding.GetEncoding(28591).GetBytes(tlvData));
        }

        public static TlvDataChunk FromTlvDataBase64String(string tlvData)
        {
            return TlvDataChunk.FromTlvData(System.Convert.FromBase64String(tlvData));
        }
    }
}
