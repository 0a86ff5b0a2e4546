/*
 * Parses the RenameViewSettingFile reply. After the base items, a Status of 0 sets Result from the
 * reply's Result value; otherwise Result stays false.
 */
using System;
using System.Collections.Generic;

namespace Talsaro.App.EvreRel
{
    /// <summary>VW設定ファイル名前変更 応答</summary>
    public class RenameViewSettingResponse : ResponseBase
    {
        /// <summary>結果</summary>
        private bool result;

        /// <summary>結果</summary>
        public bool Result
        {
            get { return this.result; }
        }

        /// <summary>応答Text解析</summary>
        internal static RenameViewSettingResponse Parse(Dictionary<string, string> dict)
        {
            RenameViewSettingResponse objRes = new RenameViewSettingResponse();
            objRes.ParseBaseItem(dict);

            if( objRes.Status == 0 ) {
                // Result is true only when the value is exactly 1, so 0 or 2 give false.
                objRes.result = GetInt(dict, "Result") == 1;
            }
            return objRes;
        }
    }
}
