using System;
using System.Text;
using Talsaro.App.Common;

namespace Talsaro.App.EvreRel
{
  public abstract class RequestBase
  {
    /// <summary>
    /// 要求ヘッダ部の初期化
    /// </summary>
    public RequestBase()
    {
      // ResponseBase.ParseBaseItem rejects any reply whose Magic is not this same literal,
      // compared case-sensitively.
      this._magic = "TALSARO";
    }

    /// <summary>
    /// マジックナンバー
    /// </summary>
    protected string _magic;
    /// <summary>
    /// マジックナンバー
    /// </summary>
    public string Magic
    {
      get { return _magic; }
      set { _magic = value; }
    }

    /// <summary>
    /// ID
    /// </summary>
    protected int _id;
    /// <summary>
    /// ID
    /// </summary>
    public int Id
    {
      get { return _id; }
      set { _id = value; }
    }

    /// <summary>
    /// 種別（常にRequest）
    /// </summary>
    protected CommandType _type;
    /// <summary>
    /// 種別（常にRequest）
    /// </summary>
    public CommandType Type { get { return _type; } }

    /// <summary>
    /// 命令詳細
    /// </summary>
    protected string _command;
    /// <summary>
    /// 命令詳細
    /// </summary>
    public string Command { get { return _command; } }

    /// <summary>
    /// 命令を読みやすい文字列に変換します。
    /// </summary>
    internal virtual string CreateCommandString()
    {
      // Derived classes call this first and append their lines after it. Type is written by enum
      // name, for example 'Type: Request'.
      StringBuilder builder = new StringBuilder();
      builder.AppendLine(string.Format("Magic: {0}", _magic));
      builder.AppendLine(string.Format("Id: {0}", _id));
      builder.AppendLine(string.Format("Type: {0}", _type));
      builder.AppendLine(string.Format("Command: {0}", _command));

      return builder.ToString();
    }
  }
}
