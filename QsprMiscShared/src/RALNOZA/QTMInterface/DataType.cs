namespace RALNOZA.QTMInterface
{
    /// <summary>
    /// Data type of a test parameter or loop value. Each spelling the parts use for one type has
    /// that type's value: the kernel names (INT, HEX, ...), the loop dialog names (DT_*,
    /// Integer, Hex, UnSignedByte, Bool) and the .NET names (Int, HexInt, ...). A string array is
    /// a String parameter with several elements; a numeric loop value is a Double; Null is the
    /// nullable type.
    /// </summary>
    public enum DataType
    {
        String = 0,
        STRING = 0,
        STRING_ARRAY = 0,
        Int = 1,
        INT = 1,
        Integer = 1,
        DT_INT = 1,
        HexInt = 2,
        HEX = 2,
        Hex = 2,
        DT_HEX = 2,
        Double = 3,
        DOUBLE = 3,
        DT_DOUBLE = 3,
        PARAMTYPE_NUMERIC = 3,
        Float = 4,
        SINGLE = 4,
        Decimal = 5,
        DECIMAL = 5,
        Boolean = 6,
        BOOLEAN = 6,
        Bool = 6,
        DT_BOOLEAN = 6,
        Byte = 7,
        BYTE = 7,
        UnSignedByte = 7,
        DT_BYTE = 7,
        SByte = 8,
        SBYTE = 8,
        Char = 9,
        CHAR = 9,
        Int16 = 10,
        INT16 = 10,
        DT_SHORT = 10,
        UInt16 = 11,
        UINT16 = 11,
        UInt32 = 12,
        UINT32 = 12,
        Int64 = 13,
        INT64 = 13,
        LONG = 13,
        UInt64 = 14,
        UINT64 = 14,
        DataTable = 15,
        DATATABLE = 15,
        Enum = 16,
        Null = 17,
        NULLABLE = 17,
    }

    /// <summary>
    /// Direction of a parameter. Members are kept in value order so that ToString gives
    /// "Input" and "Output", the strings the .NET kernel compares with.
    /// </summary>
    public enum IOType
    {
        INPUT = 0,
        Input = 0,
        Output = 1,
        OUTPUT = 1,
    }
}
