/*
 * Looks up a localized message by resource key from the MsgString resources using their configured
 * culture. Any exception is logged with the key and yields an empty string, while a key that is
 * simply absent comes back as null from GetString.
 */
using System;
using Talsaro.Utility.Log;

namespace Talsaro.App.Common
{
    /// <summary>
    /// 共通メッセージ文言取得クラス (リソース JalsaLia.Message.MsgString)
    /// </summary>
    public class CommonMessageUtil
    {
        /// <summary>
        /// 文言取得
        /// </summary>
        /// <param name="key">リソースキー</param>
        /// <returns>文言</returns>
        public static string GetCommonResString(string key)
        {
            string res = "";
            try
            {
                res = JalsaLia.Message.MsgString.ResourceManager.GetString(key, JalsaLia.Message.MsgString.Culture);
            }
            catch (Exception err)
            {
                LogWriter.Error(err.Message + " " + string.Format("ResourceKey={0}", key));
            }
            return res;
        }
    }
}
