/*
 * Parses a GetProjectConfig response, turning Bytes into a count and the Data value into text.
 * When Status is 0, Data is Base64-decoded, inflated by Common.DeflateComp.Decompress and decoded
 * with the encoding chosen by the caller's encoding argument. Without Data, the text is empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Talsaro.App.EvreRel
{
    /// <summary>プロジェクト設定取得 応答</summary>
    public class GetProjectConfigResponse : ResponseBase
    {
        /// <summary>バイト数</summary>
        private UInt32 _bytes;
        /// <summary>プロジェクト設定オブジェクト</summary>
        private string _projectConfig;

        /// <summary>バイト数</summary>
        public UInt32 Bytes
        {
            get { return this._bytes; }
        }

        /// <summary>プロジェクト設定</summary>
        public string ProjectConfigString
        {
            get { return this._projectConfig; }
        }

        /// <summary>応答Text解析</summary>
        internal static GetProjectConfigResponse Parse(Dictionary<string, string> dict, int encoding)
        {
            GetProjectConfigResponse objRes = new GetProjectConfigResponse();
            objRes.ParseBaseItem(dict);

            if( objRes.Status == 0 ) {
                string key = string.Empty;

                key = "Bytes";
                if( !dict.ContainsKey(key) )
                    throw new ResponseSyntaxErrorException(key);
                objRes._bytes = UInt32.Parse(dict[key]);

                if (dict.ContainsKey("Data"))
                {
                    // Invalid Base64 throws FormatException from Convert.FromBase64String before
                    // decompression starts.
                    byte[] compData = Convert.FromBase64String(dict["Data"]);
                    // The stream returned by Decompress is disposed at the end of the using block,
                    // and ToArray copies its whole contents regardless of its position.
                    using (MemoryStream buffer = Common.DeflateComp.Decompress(compData))
                    {
                        // An encoding of 0 selects Shift_JIS and every other value selects UTF-8,
                        // so 1 and 2 both give UTF-8 text.
                        if (encoding == 0)
                        {
                            objRes._projectConfig = Encoding.GetEncoding("Shift_JIS").GetString(buffer.ToArray());
                        }
                        else
                        {
                            objRes._projectConfig = Encoding.UTF8.GetString(buffer.ToArray());
                        }

                    }

                }
                else
                    objRes._projectConfig = string.Empty;
            }
            return objRes;
        }
    }
}
