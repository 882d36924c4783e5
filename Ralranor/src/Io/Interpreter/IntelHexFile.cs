/*
 * Parses Intel HEX text in the constructor and stores the data bytes in fixed-size pages keyed by
 * page start address. ParseData reads line by line, checks each record's checksum and tracks the
 * current segment or linear base address. Data records go to InsertRecord, which splits them
 * across page boundaries into pages prefilled with 0xFF. Lines starting with ';' are kept in
 * Comments, and enumerating the file yields the pages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using System.Linq;

namespace Ralranor.Io.Interpreter
{
    public class IntelHexFile : IEnumerable<IntelHexRecord>
    {
        private enum RecordType : byte
        {
            Data = 0,
            EndOfFile = 1,
            ExtendedSegmentAddress = 2,
            StartSegmentAddress = 3,
            ExtendedLinearAddress = 4,
            StartLinearAddress = 5
        }

        /// <summary>
        /// Page size in bytes, and every page key is a multiple of it. It must be nonzero, because
        /// InsertRecord takes the address modulo this value.
        /// </summary>
        private readonly uint m_PageSize;
        private readonly Dictionary<uint, IntelHexRecord> m_Records;

        /// <summary>
        /// Uses 16-byte pages.
        /// </summary>
        public IntelHexFile(StreamReader intelHexData)
            : this(intelHexData, 16)
        { }

        public IntelHexFile(StreamReader intelHexData, uint pageSize)
        {
            m_Records = new Dictionary<uint, IntelHexRecord>();
            Comments = new List<string>();

            m_PageSize = pageSize;
            ParseData(intelHexData);
        }

        public List<string> Comments { get; private set; }

        private void ParseData(StreamReader stream)
        {
            // extendedAddress holds the upper 16 bits for linear mode and extendedSegmentAddress
            // holds the segment. Whichever record type came last decides how data addresses are
            // formed.
            int extendedAddress = 0;
            int extendedSegmentAddress = 0;
            bool isExtendedLinearAddress = false;

            while (!stream.EndOfStream)
            {
                string fileLine = stream.ReadLine();

                if (string.IsNullOrEmpty(fileLine))
                    continue;

                if (fileLine[0] == ';')
                {
                    Comments.Add(fileLine.Substring(1));
                    continue;
                }

                // Skips the first character, the Intel HEX start code, and asks for half of the
                // remaining characters as bytes, so 10 hex digits give 5 bytes.
                byte[] record = BitConverterEx.GetBytesFromHexString(fileLine, 1, (fileLine.Length - 1) >> 1);

                CheckCrc(record);

                // Intel HEX layout: byte 0 is the data count, bytes 1-2 the big-endian address
                // offset, byte 3 the type, data starts at byte 4, and the checksum is last.
                byte length = record[0];
                UInt16 offset = (UInt16) BitConverterEx.ToInt16(record, 1, BitConverterEndiness.Big);
                var recordType = (RecordType) record[3];

                switch (recordType)
                {
                    case RecordType.Data:
                        int address;
                        // Segment mode: segment 0x1000 with offset 0x0020 gives 0x10020. Linear
                        // mode: upper 0x0800 with offset 0x0100 gives 0x08000100.
                        if (!isExtendedLinearAddress)
                            address = (extendedSegmentAddress << 4) + offset;
                        else
                            address = (extendedAddress << 16) + offset;

                        InsertRecord((uint)address, record, 4, length);
                        break;
                    // Parsing stops here, so any lines after the end-of-file record, comments
                    // included, are never read.
                    case RecordType.EndOfFile:
                        return;
                    case RecordType.ExtendedSegmentAddress:
                        extendedSegmentAddress = (UInt16) BitConverterEx.ToInt16(record, 4, BitConverterEndiness.Big);
                        isExtendedLinearAddress = false;
                        break;
                    case RecordType.ExtendedLinearAddress:
                        extendedAddress = (UInt16) BitConverterEx.ToInt16(record, 4, BitConverterEndiness.Big);
                        isExtendedLinearAddress = true;
                        break;
                    case RecordType.StartSegmentAddress:
                    case RecordType.StartLinearAddress:
                        // ignore
                        break;
                    // Any type byte from 6 upward reaches this branch.
                    default:
                        throw new FormatException(string.Format("Unrecognized intel hex record type number <{0}>!", recordType));
                }
            }
        }

        /// <summary>
        /// Example with 16-byte pages: address 0x1C and length 8 give page 0x10 at inner offset 12.
        /// Four bytes go there, and the next four go to page 0x20 at offset 0.
        /// </summary>
        private void InsertRecord(uint address, byte[] record, int offset, uint length)
        {
            uint recordLength = length;
            uint pageOffset = address - (address % m_PageSize);
            uint internPageOffset = address - pageOffset;

            while (recordLength > 0)
            {
                uint copyLength = recordLength < m_PageSize - internPageOffset ?
                    recordLength : m_PageSize - internPageOffset;

                // A new page is filled with 0xFF, so bytes no record wrote read as 0xFF. An
                // existing page is reused, and later records overwrite its bytes.
                if (!m_Records.ContainsKey(pageOffset))
                {
                    var rec = new IntelHexRecord
                                  {
                                      Data = new byte[m_PageSize],
                                      Length = length,
                                      Address = pageOffset
                                  };

                    for (int i = 0; i < m_PageSize; i++)
                        rec.Data[i] = 0xFF;

                    m_Records[pageOffset] = rec;
                }

                // The source index skips what earlier passes copied: 4 + 0 on the first pass of
                // the example, then 4 + 4.
                Buffer.BlockCopy(record, (int) (offset + (length - recordLength)),
                    m_Records[pageOffset].Data, (int) internPageOffset, (int) copyLength);

                recordLength -= copyLength;

                pageOffset += m_PageSize;
                internPageOffset = 0;
            }
        }

        /// <summary>
        /// The sum of all bytes, checksum included, must be 0 modulo 256. Example: 02 00 00 04 00
        /// 01 sums to 0x07, so a checksum of 0xF9 brings the total to 0x100, which is 0.
        /// </summary>
        private static void CheckCrc(byte[] data)
        {
            byte crc = 0;

            for (int i = 0; i < data.Length; i++)
            {
                crc = (byte)((crc + data[i]) & 0xFF);
            }

            if (crc != 0)
                throw new InvalidDataException("Checksum error in intel hex data!");
        }

        public IEnumerator<IntelHexRecord> GetEnumerator()
        {
            return new Enumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        private class Enumerator : IEnumerator<IntelHexRecord>
        {
            private readonly IntelHexFile m_File;
            private int m_CurrentIndex;

            public Enumerator(IntelHexFile file)
            {
                m_File = file;
                m_CurrentIndex = -1;
            }

            public void Dispose()
            { }

            public bool MoveNext()
            {
                m_CurrentIndex++;

                return (m_CurrentIndex < m_File.m_Records.Count);
            }

            public void Reset()
            {
                m_CurrentIndex = -1;
            }
            
            public IntelHexRecord Current
            {
                get
                {
                    if (m_CurrentIndex >= m_File.m_Records.Count)
                        throw new InvalidOperationException("The enumerator has exceeded the last element!");

                    if (m_CurrentIndex == -1)
                        throw new InvalidOperationException("The enumerator is positioned before the first element!");

                    // ElementAt walks the values from the start on every read, so reading Current
                    // costs time linear in the page count.
                    return m_File.m_Records.Values.ElementAt(m_CurrentIndex);
                }
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }
        }
    }
}
