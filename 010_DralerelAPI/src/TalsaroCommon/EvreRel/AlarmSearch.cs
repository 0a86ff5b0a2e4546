/*
 * Builds the alarm search request text and turns the server's reply into a list of alarm records.
 * AlarmSearchRequest writes one "Key: value" line per search condition after the shared header.
 * AlarmSearchResponse.Parse validates the common header, then reads RecordNum and calls
 * AlarmInfoData.Parse once per record, with the record number as the key suffix. AlarmInfoData
 * reads its fields through small helpers that throw ResponseSyntaxErrorException for a missing
 * key, while bad number or date text surfaces as the parser's own exception.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Talsaro.App.Common;
using DateTimeConveter = System.ComponentModel.DateTimeConverter;
using Talsaro.App.UDPConnectionUtility;

namespace Talsaro.App.EvreRel
{
  /// <summary>
  /// 命令に、“アラーム検索”を設定したリクエストです。
  /// </summary>
  public class AlarmSearchRequest : HistoryRequestBase
  {
    /// <summary>
    /// Id fields start at -1 and are sent as -1 unless the caller sets them.
    /// </summary>
    private int projectId = -1;
    /// <summary>
    /// プロジェクトID
    /// </summary>
    public int ProjectId
    {
      get { return projectId; }
      set { projectId = value; }
    }

    private int serverId = -1;
    /// <summary>
    /// サーバID
    /// </summary>
    public int ServerId
    {
      get { return serverId; }
      set { serverId = value; }
    }

    /// <summary>
    /// ドライバID
    /// </summary>
    private int driverId = -1;
    public int DriverId
    {
      get { return driverId; }
      set { driverId = value; }
    }

    /// <summary>
    /// プロジェクト名
    /// </summary>
    private string projectNameStr = string.Empty;
    public string ProjectName
    {
      get { return projectNameStr; }
      set { projectNameStr = value; }
    }

    /// <summary>
    /// サーバホスト名
    /// </summary>
    private string serverHostStr = string.Empty;
    public string ServerHost
    {
      get { return serverHostStr; }
      set { serverHostStr = value; }
    }

    /// <summary>
    /// ドライバホスト名
    /// </summary>
    private string driverHostStr = string.Empty;
    public string DriverHost
    {
      get { return driverHostStr; }
      set { driverHostStr = value; }
    }

    /// <summary>
    /// グループID
    /// </summary>
    private int groupId = -1;
    public int GroupId
    {
      get { return groupId; }
      set { groupId = value; }
    }

    /// <summary>
    /// 全期間検索するかどうか
    /// </summary>
    private bool isAllPeriod;
    public bool IsAllPeriod
    {
      get { return isAllPeriod; }
      set { isAllPeriod = value; }
    }

    /// <summary>
    /// ローカル日時（開始）
    /// </summary>
    private DateTime searchBeginTimeLocal = DateTime.Now;
    /// <summary>
    /// Both time bounds default to the moment the request is constructed, so unless they are set,
    /// begin and end are nearly equal.
    /// </summary>
    public DateTime SearchBeginTimeLocal
    {
      get { return searchBeginTimeLocal; }
      set { searchBeginTimeLocal = value; }
    }

    /// <summary>
    /// ローカル日時（終了）
    /// </summary>
    private DateTime searchEndTimeLocal = DateTime.Now;
    public DateTime SearchEndTimeLocal
    {
      get { return searchEndTimeLocal; }
      set { searchEndTimeLocal = value; }
    }

    /// <summary>
    /// アラームメッセージ
    /// </summary>
    private string alarmMessage = string.Empty;
    public string AlarmMessage
    {
      get { return alarmMessage; }
      set { alarmMessage = value; }
    }

    /// <summary>
    /// 検索件数
    /// </summary>
    private int alarmCount;
    public int AlarmCount
    {
      get { return alarmCount; }
      set { alarmCount = value; }
    }

    /// <summary>
    /// 検索件数を超えた場合にエラーを発生させるか
    /// </summary>
    private bool raisesErrorWhenOverAlarmCount;
    public bool RaisesErrorWhenOverAlarmCount
    {
      get { return raisesErrorWhenOverAlarmCount; }
      set { raisesErrorWhenOverAlarmCount = value; }
    }

		private bool searchKind;
    /// <summary>
    /// 検査種類
    /// </summary>
    public bool  SearchKind
    {
      get { return searchKind; }
      set { searchKind = value; }
    }

    private int isUnicode;

    public int IsUnicode
    {
      set { isUnicode = value; }
      get { return isUnicode; }
    }


    /// <summary>
    /// アラーム検索命令を作成します
    /// </summary>
    public AlarmSearchRequest()
    {
      // The command name and Request type set here become the Command and Type header lines
      // written by RequestBase.
      _command = "AlarmSearch";
      _type = CommandType.Request;
    }

    /// <summary>
    /// 命令を読みやすい文字列に変換します。
    /// </summary>
    internal override string CreateCommandString()
    {
      // Starts from the header lines of RequestBase and HistoryRequestBase, then appends each
      // condition in a fixed order.
      StringBuilder builder = new StringBuilder(base.CreateCommandString());
      builder.AppendLine(string.Format("ProjectId: {0}", this.projectId.ToString()));
      builder.AppendLine(string.Format("ServerId: {0}", serverId.ToString()));
      // ドライバID
      builder.AppendLine(string.Format("DriverId: {0}", driverId.ToString()));
      // グループID
      builder.AppendLine(string.Format("GroupId: {0}", groupId));
      // 全期間検索するかどうか
      builder.AppendLine(string.Format("IsAllPeriod: {0}",this.isAllPeriod ? 1 : 0));
      // 検索時刻（開始）
      builder.AppendLine(string.Format("SearchBeginTimeLocal: {0:yyyy/MM/dd HH:mm:ss.fff}", this.searchBeginTimeLocal));
      // 検索時刻（終了）
      builder.AppendLine(string.Format("SearchEndTimeLocal: {0:yyyy/MM/dd HH:mm:ss.fff}", this.searchEndTimeLocal));
      // アラームメッセージ
      builder.AppendLine(string.Format("AlarmMessage: {0}", this.alarmMessage == null?string.Empty:this.alarmMessage));
      // 件数
      builder.AppendLine(string.Format("AlarmCount: {0}", this.alarmCount));
      // 件数超過通知
      builder.AppendLine(string.Format("RaisesErrorWhenOverAlarmCount: {0}", this.raisesErrorWhenOverAlarmCount ? 1 : 0));
      // 検査種類
      builder.AppendLine(string.Format("SearchKind: {0}", this.searchKind ? 1 : 0));
      // ユニコード
      builder.AppendLine(string.Format("IsUnicode: {0}", this.isUnicode.ToString()));

      return builder.ToString();
    }
  }

    /// <summary>
    /// アラーム検索の結果
    /// </summary>
    public class AlarmSearchResponse : ResponseBase
    {
      /// <summary>
      /// Stays null when the reply status is not 0.
      /// </summary>
      private List<AlarmInfoData> alarmSearchResultList;

      /// <summary>
      /// アラーム検索結果のリスト
      /// </summary>
      public List<AlarmInfoData> AlarmSearchResultList
      {
        get { return alarmSearchResultList; }
      }

      private bool chartSupportFlg;
      /// <summary>
      /// チャート対応フラグ
      /// </summary>
      public bool ChartSupportFlg
      {
        get { return chartSupportFlg; }
        set { chartSupportFlg = value; }
      }

      /// <summary>
      /// 命令結果から、レスポンスを作成します。
      /// </summary>
      /// <param name="dict">命令結果。命令文字列を&ltKey&gtで区切り、
      ///                    前後の空白を消去したもの。</param>
      /// <returns>作成したレスポンス。</returns>
      internal static AlarmSearchResponse Parse(Dictionary<string, string> dict)
      {
        AlarmSearchResponse response = new AlarmSearchResponse();
        // Header parsing runs first and throws on a missing or invalid header, so the body is only
        // read from a well-formed reply.
        response.ParseBaseItem(dict);

        // A non-zero status skips the body entirely: the list stays null and ChartSupportFlg stays
        // false.
        if (response.Status == 0)
        {
          response.alarmSearchResultList = new List<AlarmInfoData>();

          string key = string.Empty;
          key = "RecordNum";
          if (dict.ContainsKey(key) == false)
          {
            throw new ResponseSyntaxErrorException(key);
          }
          // RecordNum sets how many numbered record groups follow. Text that is not an integer
          // throws FormatException here, and 0 or a negative count gives an empty list.
          int detectNum = int.Parse(dict[key]);

          key = "ChartSupportFlg";
          // This key is optional. Only the value 1 sets the flag; any other integer, or a missing
          // key, leaves it false.
          if (dict.ContainsKey(key))
          {
            response.chartSupportFlg = (AlarmInfoData.GetInt(dict, key) == 1);
          }

          // Record numbers start at 1. With RecordNum 2 the parser reads OperationType1,
          // ProjectId1 and so on, then the same keys ending in 2.
          for (int i = 1; i <= detectNum; i++)
          {
            AlarmInfoData data = AlarmInfoData.Parse(dict, i.ToString());
            response.alarmSearchResultList.Add(data);
          }
        }

        return response;
      }
    }

 

  /// <summary>
  /// アラーム情報。
  /// </summary>
  public class AlarmInfoData : AlarmInfo
  {
    /// <summary>
    /// 命令結果から、レスポンスを作成します。
    /// </summary>
    /// <param name="dict">命令結果。命令文字列を&ltKey&gtで区切り、
    ///                    前後の空白を消去したもの。</param>
    /// <param name="suffixStr">Key名の接尾辞</param>
    /// <returns>成功したアラーム情報</returns>
    internal static AlarmInfoData Parse(Dictionary<string, string> dict, string suffixStr)
    {
      // Every key is a field name followed by suffixStr, so all fields of one record share the
      // same record number.
      AlarmInfoData response = new AlarmInfoData();

      string key = string.Empty;
      key = "OperationType" + suffixStr;
      try
      {
        // A missing key throws ResponseSyntaxErrorException from GetString. Text that Enum.Parse
        // cannot match raises ArgumentException, which is rewrapped below with the same key.
        // Enum.Parse also accepts a numeric string, even one that names no member.
        response.OperationType = (OPERATION_TYPE)Enum.Parse(typeof(OPERATION_TYPE), GetString(dict, key));
      }
      catch (ArgumentException)
      {
        throw new ResponseSyntaxErrorException(key);
      }

      // プロジェクトＩＤ
      response.ProjectId = GetInt(dict, "ProjectId" + suffixStr);
      // サーバＩＤ
      response.ServerId = GetInt(dict, "ServerId" + suffixStr);
      // ドライバＩＤ
      response.DriverId = GetInt(dict, "DriverId" + suffixStr);
      // グループＩＤ
      response.GroupId = GetInt(dict, "GroupId" + suffixStr);
      // アラーム検知ID
      response.AlarmDetectId = GetInt(dict, "AlarmDetectId" + suffixStr);
      // アラーム設定ID
      response.AlarmConfigId = GetInt(dict, "AlarmConfigId" + suffixStr);
      // メッセージ
      response.Message = GetString(dict, "Message" + suffixStr);
      // GMT検知日時
      response.DetectTimeGMT = GetDateTime(dict, "DetectTimeGMT" + suffixStr);
      // ローカル検知日時
      response.DetectTimeLocalStr = GetString(dict, "DetectTimeLocalStr" + suffixStr);

      // GMT復帰日時
      key = "RecoverTimeGMT" + suffixStr;
      // RecoverTimeGMT is optional and is left unassigned when absent, while RecoverTimeLocalStr
      // below is required.
      if (dict.ContainsKey(key))
      {
        response.RecoverTimeGMT = GetDateTime(dict, "RecoverTimeGMT" + suffixStr);
      }
      // ローカル復帰日時
      response.RecoverTimeLocalStr = GetString(dict, "RecoverTimeLocalStr" + suffixStr);

      // ローカル確認日時
      response.CheckTimeLocalStr = GetString(dict, "CheckTimeLocalStr" + suffixStr);

      // 警報フラグ
      response.AlarmKind = (ALARM_KIND)GetInt(dict, "IsHeavyAlarm" + suffixStr);

      // 停止時間
      key = "RepairTimeSpan" + suffixStr;
      // RepairTimeSpan and RepairTimeSpanStr are each optional and read independently, so either
      // can be present without the other. TimeSpan.Parse takes text such as 1.02:03:04 for 1 day,
      // 2 hours, 3 minutes and 4 seconds.
      if (dict.ContainsKey(key))
      {
        response.RepairTimeSpan = GetTimeSpan(dict, "RepairTimeSpan" + suffixStr);
      }

      // 停止時間（時間の書式指定が行われた文字列）
      key = "RepairTimeSpanStr" + suffixStr;
      if (dict.ContainsKey(key))
      {
        response.RepairTimeSpanStr = GetString(dict, "RepairTimeSpanStr" + suffixStr);
      }

      // Both historical ids are required; if either is missing, the whole record fails, and with
      // it the whole response.
      response.HistoricalId = GetInt(dict, "HistoricalId" + suffixStr);
      response.HistoricalSubId = GetInt(dict, "HistoricalSubId" + suffixStr);

      return response;
    }

    #region 共通
    /// <summary>
    /// 辞書から文字列を取得する
    /// </summary>
    internal static string GetString(Dictionary<string, string> dict, string key)
    {
      // The missing key itself becomes the exception's FieldName, so callers can report which
      // field broke.
      if (dict.ContainsKey(key) == false)
      {
        throw new ResponseSyntaxErrorException(key);
      }

      return dict[key];
    }

    /// <summary>
    /// 辞書から整数を取得する
    /// </summary>
    internal static int GetInt(Dictionary<string, string> dict, string key)
    {
      // int.Parse throws FormatException or OverflowException for bad text, and these are not
      // converted to ResponseSyntaxErrorException.
      return int.Parse(GetString(dict, key));
    }

    /// <summary>
    /// 辞書から日時を取得する
    /// </summary>
    internal static DateTime GetDateTime(Dictionary<string, string> dict, string key)
    {
      // DateTime.Parse reads the text with the current culture, so the server's format must be one
      // that this culture accepts.
      return DateTime.Parse(GetString(dict, key));
    }

    /// <summary>
    /// 辞書から時間間隔を取得する
    /// </summary>
    internal static TimeSpan GetTimeSpan(Dictionary<string, string> dict, string key)
    {
      return TimeSpan.Parse(GetString(dict, key));
    }
    #endregion
  }
  /// <summary>
  /// 命令に、“アラーム検索（進捗）”を設定したリクエストです。
  /// </summary>
  public class AlarmSearchProgressRequest : HistoryRequestBase
  {
    /// <summary>
    /// アラーム検索（進捗）命令を作成します
    /// </summary>
    public AlarmSearchProgressRequest()
    {
      // Only the command name differs from the base request; TalsaroCommand.AlarmSearchProgress
      // parses the reply with AlarmSearchProgressResponse.
      _command = "AlarmSearchProgress";
      _type = CommandType.Request;
    }
  }
}
