/*
 * Sends each request to the server as text over a new TCP connection, reads until the server
 * closes it, splits the decoded reply into a key-to-value dictionary, and hands that to the Parse
 * method of the matching response type. HostName and IsUnicode must be set before any command,
 * since every connection uses this host with the configured port and the chosen encoding in both
 * directions. Each command method clears the cancel flag on entry. CancelCommand, called from
 * another thread, sets the flag, so the read loop, the dictionary builder and the command method
 * return null at their next check. Timeout applies to both sending and receiving, and the
 * long-running commands set it to the extended value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net.Sockets;
using System.Data;
using System.Threading;
using Talsaro.App.Common;
using Talsaro.App.EvreRel.Properties;
using Talsaro.App.UDPConnectionUtility;

namespace Talsaro.App.EvreRel
{
  /// <summary>
  /// EvreRelライブラリのコマンドクラスです。
  /// </summary>
  public class TalsaroCommand : INetworkCommand
  {
    #region フィールドの宣言

    /// <summary>命令受信時のタイムアウト期間（ミリ秒）</summary>
    private int _timeout = 3600 * 1000;

    /// <summary> 命令受信時の拡張タイムアウト期間（ミリ秒）</summary>
    private int _timeout_ex = 3600 * 1000;

    /// <summary>ホスト名</summary>
    private string _hostName;

    /// <summary>
    /// A value of 0 selects Shift_JIS for request and reply text, and any other value selects
    /// UTF-8. It is independent of the IsUnicode values on request objects, which only become lines
    /// in the command text.
    /// </summary>
    private int isUnicode;

    // キャンセルフラグ
    private volatile bool _canceled;

    #endregion    // フィールドの宣言

    #region プロパティの宣言
    /// <summary>
    /// ホスト名
    /// </summary>
    public string HostName
    {
      // Must be set before any command; Connect is given this name together with the configured
      // port.
      get { return _hostName; }
      set { _hostName = value; }
    }

    /// <summary>
    /// 命令受信時のタイムアウト期間（ミリ秒）
    /// </summary>
    public int Timeout
    {
      // The value is in milliseconds: the default 3600 * 1000 is 3,600,000 ms, or one hour, used
      // as both the send and the receive timeout of each connection.
      get { return _timeout; }
      set { _timeout = value; }
    }

    public int IsUnicode
    {
      set { isUnicode = value; }
      get { return isUnicode; }
    }
    #endregion    // プロパティの宣言

    #region コマンドメソッドの宣言

    #region 接続確認
    #region INetworkCommand メンバ

    /// <summary>
    /// 管理サーバに接続できるか確認します。
    /// </summary>
    /// <returns>接続結果</returns>
    ConnectResultEnum INetworkCommand.CanConnect()
    {
      // Opens and immediately closes a connection to prove the port is reachable. Only
      // SocketException maps to NG; any other exception from Connect reaches the caller.
      ConnectResultEnum result = ConnectResultEnum.NG;
      try
      {
        using (TcpClient client = new TcpClient())
        {
          // The port comes from application settings, the same port that GetResponse and
          // SearchHost use.
          client.Connect(_hostName, Settings.Default.PortNumber);
          client.Close();
          result = ConnectResultEnum.OK;
        }
      }
      catch (SocketException)
      {
        result = ConnectResultEnum.NG;
      }

      return result;
    }
    #endregion
    #endregion

    #region サーバ検索
    /// <summary>
    /// マルチキャスト通信にてサーバ検索を行う。
    /// </summary>
    /// <returns>見つかったサーバの配列。</returns>
    DataTable INetworkCommand.SearchHost(DataTable table)
    {
      // マルチキャスト
      return UdpRequestClient.SearchHost(table, ServerType.Talsaro, Settings.Default.PortNumber, 0);
    }
    #endregion

    #region 共通処理

    /// <summary>
    /// レスポンス文字列を取得する。
    /// </summary>
    /// <param name="commandString">コマンド文字列。</param>
    /// <returns>レスポンス文字列。</returns>
    private string GetResponse(string commandString)
    {
      //サーバに接続
      using (TcpClient client = new TcpClient())
      {
        // Each command gets a new connection. The timeouts are set after Connect, so the connect
        // attempt itself uses the socket's own default.
        client.Connect(_hostName, Settings.Default.PortNumber);
        client.SendTimeout = _timeout;
        client.ReceiveTimeout = _timeout;

        //データ取り扱い
        string responseString = null;
        using (NetworkStream stream = client.GetStream())
        {
          //文字列をByte型配列に変換
          byte[] param = null;
          // Both directions use this same IsUnicode value, so the encoding chosen here matches the
          // decoding of the reply below.
          if (IsUnicode == 0) // アンチ
          {
            param = Encoding.GetEncoding("Shift_JIS").GetBytes(commandString);
          }
          else
          {
            param = Encoding.UTF8.GetBytes(commandString);
          }

          // Any IOException from writing or reading, a timeout included, is rethrown as
          // SocketException with SocketError.TimedOut.
          try
          {
            //コマンド送信
            stream.Write(param, 0, param.Length);

            byte[] recvBuffer = new byte[4096];
            List<byte> list = new List<byte>(recvBuffer.Length);
            int recvCount = 0;
            // The reply has no length prefix: reading continues until Read returns 0, which means
            // the server has closed its side. Cancel is only checked between reads, so a blocked
            // Read can hold the thread until the receive timeout.
            while (true)
            {
              // キャンセルされた場合は、nullを返す
              if (_canceled)
              {
                // Returning inside the using blocks still disposes the stream and the client.
                return null;
              }

              recvCount = stream.Read(recvBuffer, 0, recvBuffer.Length);
              if (recvCount == 0)
              {
                break;
              }
              // Only the recvCount bytes actually read are copied, so a short final read of 100
              // bytes adds 100 bytes, not 4096.
              byte[] copyBuffer = new byte[recvCount];
              Array.Copy(recvBuffer, copyBuffer, recvCount);
              list.AddRange(copyBuffer);
              Array.Clear(recvBuffer, 0, recvBuffer.Length);
            }

            // 文字列に変換
            if (IsUnicode == 0)   // アンチ
            {
              // Decoding runs once over the whole byte list, so a multibyte character split across
              // two reads is still decoded correctly.
              responseString = Encoding.GetEncoding("Shift_JIS").GetString(list.ToArray());
            }
            else
            {
              responseString = Encoding.UTF8.GetString(list.ToArray());
            }
          }
          catch (IOException)
          {
            // タイムアウト
            throw new SocketException((int)SocketError.TimedOut);
          }
        }
        // Reached only after the whole reply has been read; the using block would also close the
        // client.
        client.Close();
        return responseString;
      }
    }

    /// <summary>
    /// レスポンスの辞書を作成する。
    /// </summary>
    /// <param name="responseString">レスポンスの文字列。</param>
    /// <returns>レスポンスの辞書。</returns>
    private Dictionary<string, string> CreateResponseDictionary(string responseString)
    {
      Dictionary<string, string> dict = new Dictionary<string, string>();
      using (StringReader systemReader = new StringReader(responseString))
      {
        // Peek returns -1 at the end of the text, so the loop ends after the last line, including
        // a last line that has no trailing newline.
        while (systemReader.Peek() > -1)
        {
          // キャンセルされた場合は、nullを返す
          if (_canceled)
          {
            // A partly built dictionary is discarded on cancel.
            return null;
          }

          string temp = systemReader.ReadLine();
          if (temp.Length > 0)  // 空行は解析できない
          {
            // Splits at the first colon only: "Message1: a:b" gives key "Message1" and value
            // "a:b". The key is not trimmed, so "Status : 0" would be stored under "Status " and
            // not be found by the parsers.
            int idx = temp.IndexOf(":");
            if (idx != -1)
            {
              // Dictionary.Add throws ArgumentException when the same key appears twice in one
              // reply.
              dict.Add(temp.Substring(0, idx), temp.Substring(idx + 1).Trim());
            }
            else
            {
              // A line without a colon is stored under Data; a Base64 payload line lands here and
              // is what GetHistDataResponse reads. A second such line would collide with the first
              // and throw.
              dict.Add("Data", temp.Trim());
            }
          }
        }
      }
      return dict;
    }

    /// <summary>
    /// 命令送信群をメソッドに抜き出す。
    /// </summary>
    private Dictionary<string, string> GetRespons(RequestBase request)
    {
      // コマンド通信開始
      string responseString = GetResponse(request.CreateCommandString());
      // The flag is checked after each stage, so a cancel during the network read stops before the
      // split. On cancel GetResponse returns null, which would otherwise reach the StringReader
      // constructor.
      if (_canceled)
      {
        return null;
      }

      // レスポンスの解析開始
      Dictionary<string, string> dict = CreateResponseDictionary(responseString);

      if (_canceled)
      {
        return null;
      }
      // Returns null only when cancelled; callers detect that either with a null check or with the
      // flag.
      return dict;
    }

    #endregion

    #region コマンドメソッド群
    /// <summary>
    /// 現在動作中の命令をキャンセルします。
    /// </summary>
    public void CancelCommand()
    {
      // Written from another thread while a command runs; the field is volatile, so the running
      // loop sees the change. A cancel made before a command starts is cleared by that command's
      // first line.
      this._canceled = true;
    }

    /// <summary>
    /// 設定IDを取得します。
    /// </summary>
    /// <param name="request">コマンド実行リクエスト。</param>
    public ResponseBase GetSettingID(RequestBase request)
    {
      // GetSettingID and GetProjectConfig repeat the steps of GetRespons inline instead of calling
      // it.
      this._canceled = false;

      //コマンド通信開始
      string responseString = GetResponse(request.CreateCommandString());
      if (_canceled)
      {
        return null;
      }

      // レスポンスの解析開始
      Dictionary<string, string> dict = CreateResponseDictionary(responseString);

      if (_canceled)
      {
        return null;
      }

      //SettingID部の解析
      GetSettingIdResponse settingIdResponse = GetSettingIdResponse.Parse(dict);
      return settingIdResponse;
    }

    /// <summary>
    /// プロジェクトの情報を取得します
    /// </summary>
    /// <param name="request">コマンド実行リクエスト</param>
    public ResponseBase GetProjectConfig(RequestBase request)
    {
      // Unlike the other commands, this one also passes IsUnicode to the reply parser.
      this._canceled = false;

      // コマンド通信開始
      string responseString = GetResponse(request.CreateCommandString());
      if (_canceled)
      {
        return null;
      }

      // レスポンスの解析開始
      Dictionary<string, string> dict = CreateResponseDictionary(responseString);

      if (_canceled)
      {
        return null;
      }

      // レスポンス部の解析
      GetProjectConfigResponse settingIdResponse = GetProjectConfigResponse.Parse(dict, IsUnicode);
      return settingIdResponse;
    }

    /// <summary>
    /// サーバから履歴データ検索を行います。
    /// </summary>
    /// <param name="request">履歴データ検索命令リクエスト。</param>
    public ResponseBase HistSearch(RequestBase request)
    {
      this._canceled = false;

      //命令送信群をメソッドに抜き出す
      Dictionary<string, string> dict = GetRespons(request);
      // The flag is tested instead of dict, so a cancel arriving after a complete reply has been
      // read still discards it and returns null.
      if (_canceled)
      {
        return null;
      }
      // レスポンス部の解析
      HistSearchResponse settingIdResponse = HistSearchResponse.Parse(dict);
      return settingIdResponse;
    }

    /// <summary>
    /// 履歴データ検索進捗命令
    /// </summary>
    public ResponseBase HistSearchProgress(RequestBase request)
    {
      this._canceled = false;

      //命令送信群をメソッドに抜き出す
      Dictionary<string, string> dict = GetRespons(request);
      if (_canceled)
      {
        return null;
      }
      // レスポンス部の解析
      HistSearchProgressResponse settingIdResponse = HistSearchProgressResponse.Parse(dict);
      return settingIdResponse;
    }

    /// <summary>
    /// 履歴データ検索中断命令
    /// </summary>
    public ResponseBase HistSearchStop(RequestBase request)
    {
      this._canceled = false;

      //命令送信群をメソッドに抜き出す
      Dictionary<string, string> dict = GetRespons(request);
      // Stop commands test dict for null, so a cancel arriving after GetRespons returned a
      // complete dictionary still lets the reply be parsed. The stop reply is parsed with
      // HistSearchResponse, the same type as the search itself.
      if (dict == null)
      {
        return null;
      }

      // レスポンス部の解析
      HistSearchResponse settingIdResponse = HistSearchResponse.Parse(dict);
      return settingIdResponse;
    }

    /// <summary>
    /// 系のデータ取得命令
    /// </summary>
    public ResponseBase GetHistData(RequestBase request)
    {
      this._canceled = false;

      //命令送信群をメソッドに抜き出す
      Dictionary<string, string> dict = GetRespons(request);
      // Uses the null test; the parsed response carries the byte count and the decompressed
      // payload.
      if (dict == null)
      {
        return null;
      }

      // レスポンス部の解析
      GetHistDataResponse settingIdResponse = GetHistDataResponse.Parse(dict);
      return settingIdResponse;
    }

    /// <summary>
    /// サーバからアラーム検索を行います。
    /// </summary>
    /// <param name="request">アラーム検索命令リクエスト。</param>
    public ResponseBase AlarmSearch(RequestBase request)
    {
      this._canceled = false;

      //命令送信群をメソッドに抜き出す
      Dictionary<string, string> dict = GetRespons(request);
      // The reply is parsed as AlarmSearchResponse, which with Status 0 expects RecordNum and the
      // numbered record keys.
      if (_canceled)
      {
        return null;
      }
      // レスポンス部の解析
      AlarmSearchResponse settingIdResponse = AlarmSearchResponse.Parse(dict);
      return settingIdResponse;
    }

    /// <summary>
    /// アラーム検索進捗命令
    /// </summary>
    public ResponseBase AlarmSearchProgress(RequestBase request)
    {
      this._canceled = false;

      //命令送信群をメソッドに抜き出す
      Dictionary<string, string> dict = GetRespons(request);
      if (_canceled)
      {
        return null;
      }
      // レスポンス部の解析
      AlarmSearchProgressResponse settingIdResponse = AlarmSearchProgressResponse.Parse(dict);
      return settingIdResponse;
    }

    /// <summary>
    /// アラーム検索中断命令
    /// </summary>
    public ResponseBase AlarmSearchStop(RequestBase request)
    {
      this._canceled = false;

      //命令送信群をメソッドに抜き出す
      Dictionary<string, string> dict = GetRespons(request);
      // The stop reply is also parsed as AlarmSearchResponse, so with Status 0 it must still
      // contain RecordNum.
      if (dict == null)
      {
        return null;
      }

      // レスポンス部の解析
      AlarmSearchResponse settingIdResponse = AlarmSearchResponse.Parse(dict);
      return settingIdResponse;
    }
    #region アラーム系
    /// <summary>
    /// サマリー、最新データ取得命令（最新)
    /// </summary>
    public ResponseBase GetSummaryDetectGMT(RequestBase request)
    {
      // The summary commands below follow the stop-command pattern and return null only when
      // GetRespons did.
      this._canceled = false;

      //命令送信群をメソッドに抜き出す
      Dictionary<string, string> dict = GetRespons(request);
      if (dict == null)
      {
        return null;
      }

      // レスポンス部の解析
      GetSummaryDetectGMTResponse settingIdResponse = GetSummaryDetectGMTResponse.Parse(dict);
      return settingIdResponse;
    }

    /// <summary>
    /// サマリー、最新データ取得命令（次の100件）
    /// </summary>
    public ResponseBase GetSummaryNextData(RequestBase request)
    {
      this._canceled = false;

      //命令送信群をメソッドに抜き出す
      Dictionary<string, string> dict = GetRespons(request);
      if (dict == null)
      {
        return null;
      }

      // レスポンス部の解析
      GetSummaryNextDataResponse settingIdResponse = GetSummaryNextDataResponse.Parse(dict);
      return settingIdResponse;
    }

    /// <summary>
    /// サマリー、流し込みデータ取得命令
    /// </summary>
    public ResponseBase GetSummaryAssign(RequestBase request)
    {
      this._canceled = false;

      //命令送信群をメソッドに抜き出す
      Dictionary<string, string> dict = GetRespons(request);
      if (dict == null)
      {
        return null;
      }

      // レスポンス部の解析
      GetSummaryAssignResponse settingIdResponse = GetSummaryAssignResponse.Parse(dict);
      return settingIdResponse;
    }
    #endregion


    #region 長期履歴データ
    /// <summary>
    /// サーバから長期履歴取得を行います。
    /// </summary>
    /// <param name="request">長期履歴データ取得命令リクエスト。</param>
    public ResponseBase GetLongTermHistData(RequestBase request)
    {
      this._canceled = false;
      // Timeout keeps this extended value for every later command on this instance. Both fields
      // start at 3,600,000 ms, so unless Timeout was changed the value stays the same.
      this.Timeout = _timeout_ex;

      //命令送信群をメソッドに抜き出す
      Dictionary<string, string> dict = GetRespons(request);
      if (_canceled)
      {
        return null;
      }
      // レスポンス部の解析
      GetLongTermHistDataResponse settingIdResponse = GetLongTermHistDataResponse.Parse(dict);
      return settingIdResponse;
    }

    /// <summary>
    /// 系の長期履歴データ取得命令進捗
    /// </summary>
    public ResponseBase GetLongTermHistProgress(RequestBase request)
    {
      this._canceled = false;

      //命令送信群をメソッドに抜き出す
      Dictionary<string, string> dict = GetRespons(request);
      if (_canceled)
      {
        return null;
      }
      // レスポンス部の解析
      GetLongTermHistProgressResponse settingIdResponse = GetLongTermHistProgressResponse.Parse(dict);
      return settingIdResponse;
    }

    /// <summary>
    /// 長期履歴データ検索中断命令
    /// </summary>
    public ResponseBase GetLongTermHistStop(RequestBase request)
    {
      this._canceled = false;

      // Long-term stop does not set the extended timeout; it uses whatever value Timeout holds at
      // that point.
      Dictionary<string, string> dict = GetRespons(request);
      if (dict == null)
      {
        return null;
      }

      // レスポンス部の解析
      GetLongTermHistStopResponse settingIdResponse = GetLongTermHistStopResponse.Parse(dict);
      return settingIdResponse;
    }
    #endregion

    #region バッチCSV履歴データ
    /// <summary>
    /// 系のバッチCSV履歴データ作成命令（ビューと履歴データを取得するファイル群を作成）
    /// </summary>
    public ResponseBase CreateBatchCsvHistData(RequestBase request)
    {
      this._canceled = false;
      // Sets the same extended timeout as GetLongTermHistData before the batch file creation
      // request is sent.
      this.Timeout = _timeout_ex;

      Dictionary<string, string> dict = GetRespons(request);
      if (_canceled)
      {
        return null;
      }
      CreateBatchCsvHistDataResponse settingIdResponse = CreateBatchCsvHistDataResponse.Parse(dict);

      return settingIdResponse;
    }

    /// <summary>
    /// バッチCSVの履歴データ取得命令
    /// </summary>
    public ResponseBase GetBatchCsvHistData(RequestBase request)
    {
      this._canceled = false;

      // Declared null first and only assigned after the null check on dict passes.
      GetBatchCsvHistDataResponse settingIdResponse = null;
      Dictionary<string, string> dict = GetRespons(request);
      if (dict == null)
      {
        return null;
      }
      settingIdResponse = GetBatchCsvHistDataResponse.Parse(dict);
      return settingIdResponse;
    }

    /// <summary>
    /// バッチCSV履歴データ作成命令（進捗）
    /// </summary>
    public ResponseBase CreateBatchCsvHistDataProgress(RequestBase request)
    {
      this._canceled = false;

      Dictionary<string, string> dict = GetRespons(request);
      // Progress polling keeps the current Timeout, which after CreateBatchCsvHistData is the
      // extended value.
      if (_canceled)
      {
        return null;
      }
      CreateBatchCsvHistDataProgressResponse settingIdResponse = CreateBatchCsvHistDataProgressResponse.Parse(dict);

      return settingIdResponse;
    }

    /// <summary>
    /// 系のバッチCSV履歴データ作成命令（中断）
    /// </summary>
    public ResponseBase CreateBatchCsvHistDataStop(RequestBase request)
    {
      this._canceled = false;

      Dictionary<string, string> dict = GetRespons(request);
      if (dict == null)
      {
        return null;
      }

      // レスポンス部の解析
      CreateBatchCsvHistDataStopResponse settingIdResponse = CreateBatchCsvHistDataStopResponse.Parse(dict);
      return settingIdResponse;
    }
    #endregion

    #region 履歴データ(値検索)
    /// <summary>
    /// 系の長期履歴データ取得命令（値検索）
    /// </summary>
    public ResponseBase HistValueSearch(RequestBase request)
    {
      // Value search also sets the extended timeout; its progress and stop commands keep whatever
      // Timeout holds at that point.
      this._canceled = false;
      this.Timeout = _timeout_ex;	// 長い時間かかるので、タイムアウト時間を伸ばす

      //命令送信群をメソッドに抜き出す
      Dictionary<string, string> dict = GetRespons(request);
      if (_canceled)
      {
        return null;
      }
      // レスポンス部の解析
      HistValueSearchResponse settingIdResponse = HistValueSearchResponse.Parse(dict);
      return settingIdResponse;
    }

    /// <summary>
    /// 系の長期履歴データ取得命令進捗（値検索）
    /// </summary>
    public ResponseBase HistValueSearchProgress(RequestBase request)
    {
      this._canceled = false;

      //命令送信群をメソッドに抜き出す
      Dictionary<string, string> dict = GetRespons(request);
      if (_canceled)
      {
        return null;
      }
      // レスポンス部の解析
      HistValueSearchProgressResponse settingIdResponse = HistValueSearchProgressResponse.Parse(dict);
      return settingIdResponse;
    }

    /// <summary>
    /// 長期履歴データ検索中断命令（値検索）
    /// </summary>
    public ResponseBase HistValueSearchStop(RequestBase request)
    {
      this._canceled = false;

      // Like HistSearchStop, this stop reply is parsed with the search's own response type.
      Dictionary<string, string> dict = GetRespons(request);
      if (dict == null)
      {
        return null;
      }

      // レスポンス部の解析
      HistValueSearchResponse settingIdResponse = HistValueSearchResponse.Parse(dict);
      return settingIdResponse;
    }
    #endregion
    #region ビュー設定
    #region 任意ビュー設定

    /// <summary>
    /// ビュー設定のチェック
    /// </summary>
    public ResponseBase CheckViewSetting(RequestBase request)
    {
      // Each view-setting command sends one request and parses the reply with its own response
      // type; a null dictionary, meaning cancelled, returns null.
      this._canceled = false;

      //命令送信群をメソッドに抜き出す
      Dictionary<string, string> dict = GetRespons(request);
      if (dict == null)
      {
        return null;
      }
      // レスポンス部の解析
      CheckViewSettingResponse settingIdResponse = CheckViewSettingResponse.Parse(dict);
      return settingIdResponse;
    }

    /// <summary>
    /// ビュー設定リストの取得
    /// </summary>
    public ResponseBase GetViewSettingList(RequestBase request)
    {
      this._canceled = false;

      //命令送信群をメソッドに抜き出す
      Dictionary<string, string> dict = GetRespons(request);
      if (dict == null)
      {
        return null;
      }
      // レスポンス部の解析
      GetViewSettingListResponse settingIdResponse = GetViewSettingListResponse.Parse(dict);
      return settingIdResponse;
    }

    /// <summary>
    /// ビュー設定の読込み
    /// </summary>
    public ResponseBase ReadViewSetting(RequestBase request)
    {
      this._canceled = false;

      //命令送信群をメソッドに抜き出す
      Dictionary<string, string> dict = GetRespons(request);
      if (dict == null)
      {
        return null;
      }
      // レスポンス部の解析
      ReadViewSettingResponse settingIdResponse = ReadViewSettingResponse.Parse(dict);
      return settingIdResponse;
    }

    /// <summary>
    /// ビュー設定名の重複チェック
    /// </summary>
    public ResponseBase CanSaveViewSetting(RequestBase request)
    {
      this._canceled = false;

      //命令送信群をメソッドに抜き出す
      Dictionary<string, string> dict = GetRespons(request);
      if (dict == null)
      {
        return null;
      }
      // レスポンス部の解析
      CanSaveViewSettingResponse settingIdResponse = CanSaveViewSettingResponse.Parse(dict);
      return settingIdResponse;
    }

    /// <summary>
    /// このリクエストでは最大100件までの任意ビュー設定ファイル情報を返します。
    /// 任意ビュー設定ファイルが存在しなければ何も返しません。
    /// </summary>
    public ResponseBase CheckViewSettingFile(RequestBase request)
    {
      this._canceled = false;

      //命令送信群をメソッドに抜き出す
      Dictionary<string, string> dict = GetRespons(request);
      if (dict == null)
      {
        return null;
      }
      // レスポンス部の解析
      CheckViewSettingFileResponse settingIdResponse = CheckViewSettingFileResponse.Parse(dict);
      return settingIdResponse;
    }

    /// <summary>
    /// 任意ビュー設定の削除
    /// </summary>
    public ResponseBase DeleteViewSetting(RequestBase request)
    {
      this._canceled = false;

      //命令送信群をメソッドに抜き出す
      Dictionary<string, string> dict = GetRespons(request);
      if (dict == null)
      {
        return null;
      }
      // レスポンス部の解析
      DeleteViewSettingResponse settingIdResponse = DeleteViewSettingResponse.Parse(dict);
      return settingIdResponse;
    }

    /// <summary>
    /// 既存のグループ階層数をカウントする
    /// </summary>
    public ResponseBase CountViewSettingGroup(RequestBase request)
    {
      this._canceled = false;

      //命令送信群をメソッドに抜き出す
      Dictionary<string, string> dict = GetRespons(request);
      if (dict == null)
      {
        return null;
      }
      // レスポンス部の解析
      CountViewSettingGroupResponse settingIdResponse = CountViewSettingGroupResponse.Parse(dict);
      return settingIdResponse;
    }

    /// <summary>
    /// 任意ビュー設定の保存
    /// </summary>
    public ResponseBase SaveViewSetting(RequestBase request)
    {
      this._canceled = false;

      //命令送信群をメソッドに抜き出す
      Dictionary<string, string> dict = GetRespons(request);
      if (dict == null)
      {
        return null;
      }
      // レスポンス部の解析
      SaveViewSettingResponse settingIdResponse = SaveViewSettingResponse.Parse(dict);
      return settingIdResponse;
    }

    /// <summary>
    /// 任意ビュー設定の名前変更
    /// </summary>
    public ResponseBase RenameViewSetting(RequestBase request)
    {
      this._canceled = false;

      //命令送信群をメソッドに抜き出す
      Dictionary<string, string> dict = GetRespons(request);
      if (dict == null)
      {
        return null;
      }
      // レスポンス部の解析
      RenameViewSettingResponse settingIdResponse = RenameViewSettingResponse.Parse(dict);
      return settingIdResponse;
    }
    #endregion

    #region 製品構成情報
    /// <summary>
    ///製品構成情報取得命令
    /// </summary>
    public ResponseBase GetProductInfo(RequestBase request)
    {
      this._canceled = false;

      //命令送信群をメソッドに抜き出す
      Dictionary<string, string> dict = GetRespons(request);
      if (dict == null)
      {
        return null;
      }
      // レスポンス部の解析
      GetProductInfoResponse settingIdResponse = GetProductInfoResponse.Parse(dict);
      return settingIdResponse;
    }

    #endregion

    #region ガードバンドリストの取得
    /// <summary>
    /// ガードバンド設定リストの取得
    /// </summary>
    public ResponseBase GetGuardBandList(RequestBase request)
    {
      // The guard band commands use the same null-check pattern as the view-setting commands.
      this._canceled = false;

      //命令送信群をメソッドに抜き出す
      Dictionary<string, string> dict = GetRespons(request);
      if (dict == null)
      {
        return null;
      }
      // レスポンス部の解析
      GetGuardBandListResponse settingIdResponse = GetGuardBandListResponse.Parse(dict);
      return settingIdResponse;
    }

    /// <summary>
    /// ガードバンド設定ファイルを確認する。
    /// </summary>
    public ResponseBase CheckGuardBandFile(RequestBase request)
    {
      this._canceled = false;

      //命令送信群をメソッドに抜き出す
      Dictionary<string, string> dict = GetRespons(request);
      if (dict == null)
      {
        return null;
      }
      // レスポンス部の解析
      CheckGuardBandFileResponse settingIdResponse = CheckGuardBandFileResponse.Parse(dict);
      return settingIdResponse;
    }

    /// <summary>
    /// 任意ガードバンド設定の読込み
    /// </summary>
    public ResponseBase ReadGuardBand(RequestBase request)
    {
      this._canceled = false;

      //命令送信群をメソッドに抜き出す
      Dictionary<string, string> dict = GetRespons(request);
      if (dict == null)
      {
        return null;
      }
      // レスポンス部の解析
      ReadGuardBandResponse settingIdResponse = ReadGuardBandResponse.Parse(dict);
      return settingIdResponse;
    }

    /// <summary>
    /// ガードバンド設定の保存
    /// </summary>
    public ResponseBase SaveGuardBand(RequestBase request)
    {
      this._canceled = false;

      //命令送信群をメソッドに抜き出す
      Dictionary<string, string> dict = GetRespons(request);
      if (dict == null)
      {
        return null;
      }
      // レスポンス部の解析
      SaveGuardBandResponse settingIdResponse = SaveGuardBandResponse.Parse(dict);
      return settingIdResponse;
    }

    /// <summary>
    /// 任意ガードバンド設定の削除
    /// </summary>
    public ResponseBase DeleteGuardBand(RequestBase request)
    {
      this._canceled = false;

      //命令送信群をメソッドに抜き出す
      Dictionary<string, string> dict = GetRespons(request);
      if (dict == null)
      {
        return null;
      }
      // レスポンス部の解析
      DeleteGuardBandResponse settingIdResponse = DeleteGuardBandResponse.Parse(dict);
      return settingIdResponse;
    }
    #endregion
    #endregion

    #region バージョン確認
    /// <summary>
    /// サーバーのバージョン確認を行う命令です。
    /// </summary>
    public ResponseBase GetServerVersion(RequestBase request)
    {
      // Any ResponseSyntaxErrorException or parse exception from the response type reaches the
      // caller; only cancellation yields null.
      this._canceled = false;

      //命令送信群をメソッドに抜き出す
      Dictionary<string, string> dict = GetRespons(request);
      if (dict == null)
      {
        return null;
      }
      // レスポンス部の解析
      GetServerVersionResponse settingIdResponse = GetServerVersionResponse.Parse(dict);
      return settingIdResponse;
    }
    #endregion
    #endregion
    #endregion
  }
}
