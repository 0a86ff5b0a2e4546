namespace Talsaro.App.DataManagerTypes
{
    /// <summary>
    /// Values are the raw ushort dataType codes. A code with no member, such as 0x0C or anything
    /// below 0x04, falls to the default cases and gives an empty CSV type.
    /// </summary>
    public enum SystemDataTypeEnum : ushort
    {
        SByte = 0x04,           //!< 8Bit, 符号あり整数
        Short = 0x05,     //!< 16Bit, 符号あり整数
        Integer = 0x06,           //!< 32Bit, 符号あり整数
        Long = 0x07,           //!< 64Bit, 符号あり整数
        Byte = 0x08,           //!< 8Bit, 符号なし整数
        Ushort = 0x09,    //!< 16Bit, 符号なし整数
        Uinteger = 0x0A,          //!< 32Bit, 符号なし整数
        Ulong = 0x0B,          //!< 64Bit, 符号なし整数
        Single = 0x0D,     //!< 32Bit, 単精度実数
        Double = 0x0E,     //!< 64Bit, 倍精度実数
        String = 0x0F,     //!< 任意長, 文字列
        Char = 0x10,           //!< 8Bit, 文字
        Bit = 0x12,            //!< BIT
        Bcd16 = 0x13, //!< 16Bit, BCD数値
        Bcd32 = 0x14, //!< 32Bit, BCD数値
        Binary = 0x15, //!< 2Byte, 16進数表示
    }
}
