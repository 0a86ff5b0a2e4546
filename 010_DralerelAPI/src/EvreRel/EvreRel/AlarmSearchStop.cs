/*
 * Builds the request that asks the server to stop an alarm search. Its command text is the shared
 * header, then the process id line added by HistoryRequestBase, then an IsUnicode line.
 */
using System.Text;
using Talsaro.App.Common;

namespace Talsaro.App.EvreRel
{
  /// <summary>
  /// 命令に、“アラーム検索中断”を設定したリクエストです。
  /// </summary>
  public class AlarmSearchStopRequest : HistoryRequestBase
  {
    /// <summary>
    /// アラーム検索中断命令を作成します
    /// </summary>
    public AlarmSearchStopRequest()
    {
      _command = "AlarmSearchStop";
      _type = CommandType.Request;
    }

    /// <summary>
    /// 命令を読みやすい文字列に変換します。
    /// </summary>
    internal override string CreateCommandString()
    {
      StringBuilder builder = new StringBuilder(base.CreateCommandString());
      // IsUnicode is written as its integer value, which is 0 unless the caller sets it.
      builder.AppendLine(string.Format("IsUnicode: {0}",this.isUnicode.ToString()));

      return builder.ToString();
    }

    int isUnicode;
    public int IsUnicode
    {
      set { isUnicode = value; }
      get { return isUnicode; }
    }

  }
}
