/*
 * Parses the ReadViewSettingFile reply from a key-value dictionary. After the base items, a Status
 * of 0 requires a Bytes key and, when Data is present, decodes it from Base64 into a UTF-8 XML
 * string.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Talsaro.App.EvreRel
{
    /// <summary>VW設定ファイル読込み 応答</summary>
    public class ReadViewSettingResponse : ResponseBase
    {
        /// <summary>VW設定（XML）</summary>
        private string viewSettingString = string.Empty;

        /// <summary>VW設定（XML）</summary>
        public string ViewSettingString
        {
            get { return this.viewSettingString; }
        }

        /// <summary>応答Text解析（Data は UTF-8 の XML を Base64 にしたもの）</summary>
        internal static ReadViewSettingResponse Parse(Dictionary<string, string> dict)
        {
            ReadViewSettingResponse objRes = new ReadViewSettingResponse();
            objRes.ParseBaseItem(dict);

            // For a nonzero Status, no further keys are checked and ViewSettingString stays empty.
            if( objRes.Status == 0 ) {
                if( !dict.ContainsKey("Bytes") )
                    throw new ResponseSyntaxErrorException("Bytes");
                // Without Data, the string stays empty even on success. Text that is not valid
                // Base64 makes Convert.FromBase64String throw a FormatException out of Parse.
                if( dict.ContainsKey("Data") )
                    objRes.viewSettingString = Encoding.UTF8.GetString(Convert.FromBase64String(dict["Data"]));
            }
            return objRes;
        }
    }
}
