/*
 * Parses a long-term history data response into a record count, a byte count and the data text.
 * ParseBaseItem runs first, and the three payload keys are read only when Status is 0. On any
 * other status the counts stay 0 and SaveDataString stays null.
 */
using System;
using System.Collections.Generic;

namespace Talsaro.App.EvreRel
{
    /// <summary>長期保存データ取得 応答</summary>
    public class GetLongTermHistDataResponse : ResponseBase
    {
        /// <summary>レコード数</summary>
        private UInt32 recordNum;
        /// <summary>バイト数</summary>
        private UInt32 byteLength;
        /// <summary>履歴データオブジェクト</summary>
        private string saveData;

        /// <summary>レコード数</summary>
        public UInt32 RecordNum
        {
            get { return recordNum; }
        }

        /// <summary>バイト数</summary>
        public UInt32 Bytes
        {
            get { return byteLength; }
        }

        /// <summary>履歴データ</summary>
        public string SaveDataString
        {
            get { return saveData; }
        }

        /// <summary>応答Text解析</summary>
        /// <param name="dict">応答Textの辞書</param>
        /// <returns>応答Text内容</returns>
        internal static GetLongTermHistDataResponse Parse(Dictionary<string, string> dict)
        {
            GetLongTermHistDataResponse objRes = new GetLongTermHistDataResponse();
            objRes.ParseBaseItem(dict);

            if( objRes.Status == 0 ) {
                string key = string.Empty;

                key = "RecordNum";
                if( !dict.ContainsKey(key) )
                    throw new ResponseSyntaxErrorException(key);
                // RecordNum and Bytes are required and parsed as unsigned, so a missing key throws
                // ResponseSyntaxErrorException and a negative or non-numeric value throws from
                // UInt32.Parse.
                objRes.recordNum = UInt32.Parse(dict[key]);

                key = "Bytes";
                if( !dict.ContainsKey(key) )
                    throw new ResponseSyntaxErrorException(key);
                objRes.byteLength = UInt32.Parse(dict[key]);

                key = "Data";
                // Data is optional; when it is absent on a Status 0 reply, the data becomes an
                // empty string rather than null.
                if( dict.ContainsKey(key) )
                    objRes.saveData = dict[key];
                else
                    objRes.saveData = string.Empty;
            }
            return objRes;
        }
    }
}
