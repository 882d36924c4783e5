namespace Ralranor.Serialization.Attributes
{
    /// <summary>
    /// Schema type of an element; TxSerializer maps each simple value to its writer and reader.
    /// </summary>
    public enum TxElementType
    {
        String,
        PrintableString,
        Complex,
        List,
        FlatList,
        Group,
        Date,
        Timestamp,
        /// <summary>
        /// Same value as Timestamp, so it is written and read as "yyyy-MM-ddTHH:mm:ss".
        /// </summary>
        DateTime = Timestamp,
        DateCompact,
        TimestampCompact,
        YearMonth,
        Base64String,
        Bool,
        Bitstring8,
        Bitstring16,
        VersionNumber1_1,
        VersionNumber1_3,
        OctettString,
        OctettString1,
        OctettString10,
        Uint8,
        Uint16,
        Uint24,
        Uint32,
        Int8,
        Int16,
        Int24,
        Int32,
        Ulong,
        Float,
        Double
    }
}
