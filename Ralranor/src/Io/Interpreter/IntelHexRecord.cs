/*
 * Holds one parsed Intel HEX page: address, length and data bytes.
 */
using System;

namespace Ralranor.Io.Interpreter
{
    public class IntelHexRecord
    {
        public UInt32 Address { get; set; }
        public UInt32 Length { get; set; }
        public byte[] Data { get; set; }
    }
}
