/*
 * Requests the content of a CSV file named by path and returns its byte count and text. The
 * request adds one CsvFilePath line to the base header. When Status is 0, the response reads
 * Bytes, which is required, and Data, which is optional.
 */
using System;
using System.Collections.Generic;

namespace Talsaro.App.EvreRel
{
    /// <summary>
    /// GetBatchCsvHistData Request Class
    /// </summary>
    public class GetBatchCsvHistDataRequest : RequestBase
    {
        private string csvFilePath;
        /// <summary>
        /// Csv File Path
        /// </summary>
        public string CsvFilePath
        {
            get { return csvFilePath; }
            set { this.csvFilePath = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public GetBatchCsvHistDataRequest()
            : base()
        {
            this._command = "GetBatchCsvHistData";
            this._type = CommandType.Request;
        }

        internal override string CreateCommandString()
        {
            string commond = base.CreateCommandString();
            // Appends an explicit CRLF instead of using AppendLine, so this line ending stays the
            // same on every platform.
            commond = commond + "CsvFilePath: " + this.csvFilePath + "\r\n";
            return commond;
        }
    }

    /// <summary>
    /// GetBatchCsvHistData Response Class
    /// </summary>
    public class GetBatchCsvHistDataResponse : ResponseBase
    {
        /// <summary>
        /// Get Byte Length
        /// </summary>
        public uint Bytes
        {
            get { return this.byteLength; }
        }
        private uint byteLength;

        /// <summary>
        /// Get CsvData
        /// </summary>
        public string CsvDataString
        {
            get { return this.csvData; }
        }
        private string csvData;

        internal static GetBatchCsvHistDataResponse Parse(Dictionary<string, string> dict)
        {
            GetBatchCsvHistDataResponse res = new GetBatchCsvHistDataResponse();
            res.ParseBaseItem(dict);

            if (res.Status == 0)
            {
                string str = string.Empty;

                str = "Bytes";
                if (!dict.ContainsKey(str))
                    throw new ResponseSyntaxErrorException(str);
                // uint.Parse throws on a negative or non-numeric value, so a malformed Bytes entry
                // aborts parsing.
                res.byteLength = uint.Parse(dict[str]);

                // A reply without Data yields an empty string rather than null, so on success
                // CsvDataString can be read without a null check.
                if (dict.ContainsKey("Data"))
                {
                    res.csvData = dict["Data"];
                }
                else
                {
                    res.csvData = string.Empty;
                }
            }

            return res;
        }
    }
}
