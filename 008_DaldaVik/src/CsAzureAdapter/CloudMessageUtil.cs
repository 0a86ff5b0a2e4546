/*
 * Looks up message text by key in the MsgString resources embedded in the executing assembly, and
 * logs failures instead of throwing them.
 */
using Talsaro.Utility.Log;
using System;
using System.Reflection;
using System.Resources;

namespace Talsaro.App.DaldaVik
{
    public class CloudMessageUtil
    {
        /// <summary>
        /// Created on the first GetResManager call and reused by every later lookup.
        /// </summary>
        private static ResourceManager? resourceManager;
        #region CommonMethod
        private static ResourceManager? GetResManager()
        {
            if (resourceManager == null)
            {
                resourceManager = new ResourceManager("Talsaro.App.DaldaVik.Message.MsgString", Assembly.GetExecutingAssembly());
            }
            return resourceManager;
        }

        /// <summary>
        /// 文言取得
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetResString(string key)
        {
            string res = "";
            try
            {
                // Any exception from the lookup is logged with the key, and the empty string is
                // returned instead.
                res = GetResManager().GetString(key);
            }
            catch(Exception err)
            {
                LogWriter.Error(err.Message + " " + string.Format("ResourceKey={0}", key));
            }
            return res;
        }
        #endregion
    }
}
