/*
 * Parses the reply to a history data fetch. After the common header it reads the required byte
 * count and, if present, a compressed payload, which it decompresses and stores again as Base64
 * text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Talsaro.App.Common;

namespace Talsaro.App.EvreRel
{
  public class GetHistDataResponse : ResponseBase
  {
    private uint byteLength;
    /// <summary>
    /// bsearchモジュールで解析するファイルサイズ
    /// </summary>
    public uint Bytes
    {
      get { return byteLength; }
    }

    private string saveData;
    public string SaveDataString
    {
      get { return saveData; }
    }

    /// <summary>
    /// 命令結果から、レスポンスを作成します。
    /// </summary>
    /// <param name="dict">命令結果。命令文字列を&ltKey&gtで区切り、
    ///                    前後の空白を消去したもの。</param>
    /// <returns>作成したレスポンス。</returns>
    internal static GetHistDataResponse Parse(Dictionary<string, string> dict)
    {
      GetHistDataResponse response = new GetHistDataResponse();
      response.ParseBaseItem(dict);

      if (response.Status == 0)
      {
        // 履歴データ解析用のバイト数量
        string key = string.Empty;
        key = "Bytes";
        if (dict.ContainsKey(key) == false)
        {
          throw new ResponseSyntaxErrorException(key);
        }
        response.byteLength = uint.Parse(dict[key]);

        // BCD検索データ
        if (dict.ContainsKey("Data"))
        {
          // A Base64 line has no colon, so CreateResponseDictionary files it under the Data key.
          // Here it is decoded, inflated by DeflateComp and re-encoded, so SaveDataString holds
          // Base64 of the uncompressed bytes.
          byte[] zippedSaveData = Convert.FromBase64String(dict["Data"]);
          using (MemoryStream depmem = DeflateComp.Decompress(zippedSaveData))
          {
            response.saveData = Convert.ToBase64String(depmem.ToArray());
          }
        }
        else
        {
          // With no payload the string is empty rather than null; with a non-zero status it stays
          // null and Bytes stays 0.
          response.saveData = string.Empty;
        }
      }

      return response;
    }
  }
}
