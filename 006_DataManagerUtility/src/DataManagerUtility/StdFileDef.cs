/*
 * Shared constants for the standard data file: the column names of the signal table that
 * StdMetaData builds and writes, and numeric data-use codes.
 */
namespace Talsaro.App.DataManagerUtility
{
    public class StdFileDef
    {
        // 項目名
        public const string SIGNALID        = "signalid";
        public const string DATASIZE        = "datasize";
        public const string DATAUSE         = "datause";
        public const string DATATYPE        = "datatype";
        public const string ITEMNAME        = "itemname";
        public const string UNIT            = "unit";
        public const string ADDR            = "addr";
        public const string ADD_INFO_FLAG   = "additional_info_flag";
        public const string CONVERT_FLAG    = "convert_flag";
        public const string SCALE           = "scale";
        public const string PLC_VALUE_MIN   = "plc_value_min";
        public const string PLC_VALUE_MAX   = "plc_value_max";
        public const string ENG_VALUE_MIN   = "eng_value_min";
        public const string ENG_VALUE_MAX   = "eng_value_max";
        public const string BCD             = "bcd";

        // 使用用途
        public const ushort SBYTE   = 4;
        /// <summary>
        /// Together with SBYTE these codes are not contiguous: 7, 11, 12 and 16 are unassigned, so
        /// a value between SBYTE and BINARY is not necessarily a valid code.
        /// </summary>
        public const ushort SHORT   = 5;
        public const ushort INTEGER = 6;
        public const ushort BYTE    = 8;
        public const ushort USHORT  = 9;
        public const ushort UINTEGER= 10;
        public const ushort SINGLE  = 13;
        public const ushort DOUBLE  = 14;
        public const ushort STRING  = 15;
        public const ushort UCHAR   = 17;
        public const ushort BIT     = 18;
        public const ushort BCD16   = 19;
        public const ushort BCD32   = 20;
        public const ushort BINARY  = 21;
    }
}
