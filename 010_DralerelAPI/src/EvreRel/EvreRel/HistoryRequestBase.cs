/*
 * Adds a ProcessId line to every history request, taken from the running process when the request
 * object is constructed and written after the base header lines.
 */
using System.Text;
using System.Diagnostics;

namespace Talsaro.App.EvreRel
{
  /// <summary>
  /// 履歴データ検索の共通要求ヘッダー部
  /// </summary>
  public class HistoryRequestBase : RequestBase
  {
    private int processId;

    /// <summary>
    /// 現在のプロセスIDを取得して初期化
    /// </summary>
    public HistoryRequestBase()
    {
      Process proc = Process.GetCurrentProcess();
      processId = proc.Id;
    }

    /// <summary>
    /// 命令を読みやすい文字列に変換します。
    /// </summary>
    internal override string CreateCommandString()
    {
      StringBuilder builder = new StringBuilder(base.CreateCommandString());
      // This line is appended after the base lines, so derived requests that call this method
      // first place their own lines after it.
      builder.AppendLine(string.Format("ProcessId: {0}", processId));

      return builder.ToString();
    }
  }
}
