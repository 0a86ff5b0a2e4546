/*
 * Parses a DeleteViewSettingFile response, turning its Result value into a bool once the base
 * items report Status 0.
 */
using System;
using System.Collections.Generic;

namespace Talsaro.App.EvreRel
{
    /// <summary>VW設定ファイル削除 応答</summary>
    public class DeleteViewSettingResponse : ResponseBase
    {
        /// <summary>結果</summary>
        private bool result;

        /// <summary>結果</summary>
        public bool Result
        {
            get { return this.result; }
        }

        /// <summary>応答Text解析</summary>
        internal static DeleteViewSettingResponse Parse(Dictionary<string, string> dict)
        {
            DeleteViewSettingResponse objRes = new DeleteViewSettingResponse();
            objRes.ParseBaseItem(dict);

            if( objRes.Status == 0 ) {
                string key = string.Empty;

                key = "Result";
                if( !dict.ContainsKey(key) )
                    throw new ResponseSyntaxErrorException(key);
                // Only a value that parses to 1 counts as true; "0", "2" and "-1" all give false,
                // and a non-numeric value throws.
                objRes.result =  Int32.Parse(dict[key]) == 1;
            }
            return objRes;
        }
    }
}
