/*
 * Parses a GetSettingId response into a single integer setting ID.
 */
using System;
using System.Collections.Generic;

namespace Talsaro.App.EvreRel
{
    /// <summary>設定ID取得 応答</summary>
    public class GetSettingIdResponse : ResponseBase
    {
        /// <summary>設定ID</summary>
        private Int32 _settingId;

        /// <summary>設定ID</summary>
        public Int32 SettingId
        {
            get { return this._settingId; }
        }

        #region 応答文字列解析

        /// <summary>機器設定情報要求応答Text解析</summary>
        /// <param name="dict">応答Textの辞書</param>
        /// <returns>応答Text内容</returns>
        internal static GetSettingIdResponse Parse(Dictionary<string, string> dict)
        {
            GetSettingIdResponse objRes = new GetSettingIdResponse();
            objRes.ParseBaseItem(dict);

            if( objRes.Status == 0 ) {
                string key = string.Empty;

                key = "SettingId";
                if( !dict.ContainsKey(key) )
                    throw new ResponseSyntaxErrorException(key);
                // SettingId is required when Status is 0: if it is missing,
                // ResponseSyntaxErrorException is thrown, and a value outside the Int32 range
                // throws OverflowException. On a non-zero Status, the ID stays 0.
                objRes._settingId = Int32.Parse(dict[key]);
            }
            return objRes;
        }
        #endregion
    }
}
