/*
 * Defines the exception that carries a failed command's status code and command name; its message
 * comes from a resource format string that receives the name first and the status second.
 */
using System;
using Talsaro.App.EvreRel.Properties;

namespace Talsaro.App.EvreRel
{
  public class CommandStatusErrorException : ApplicationException
  {
    /// <summary>
    /// 命令エラー時の例外を作成します
    /// </summary>
    public CommandStatusErrorException()
      : this(0, string.Empty)
    {
    }

    /// <summary>
    /// Stays empty when the parameterless constructor is used, which also gives status 0.
    /// </summary>
    private string _commandName = string.Empty;
    /// <summary>
    /// 命令エラー時の例外を作成します
    /// </summary>
    /// <param name="status">発生したステータス</param>
    public CommandStatusErrorException(int status, string commandName)
      : base(string.Format(Resources.STATUS_ERROR_EXCEPTION_MSG, commandName, status))
    {
      this._status = status;
      this._commandName = commandName;
    }

    private int _status;
    public int Status
    {
      get { return this._status; }
    }

    public string CommandName
    {
      get
      {
        return _commandName;
      }
    }
  }
}
