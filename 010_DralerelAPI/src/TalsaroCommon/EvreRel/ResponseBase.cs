/*
 * Holds the header fields common to every reply and checks them in a fixed order: Magic, Id, Type,
 * ReqId, then Status. Subclasses call ParseBaseItem first and read their own keys only when Status
 * is 0. The static helpers let them fetch keys with the same missing-key error.
 */
using System;
using System.Collections.Generic;
using Talsaro.App.Common;

namespace Talsaro.App.EvreRel
{
  /// <summary>
  /// 要求に対して、解析が完了しているものを表します。
  /// </summary>
  public class ResponseBase
  {
    /// <summary>
    /// マジックナンバー
    /// </summary>
    protected string _magic;
    public string Magic
    {
      get { return _magic; }
    }

    /// <summary>
    /// ID
    /// </summary>
    protected int _id;
    public int Id
    {
      get
      {
        return _id;
      }
      set
      {
        _id = value;
      }
    }

    /// <summary>
    /// 種別（常にReply）
    /// </summary>
    protected CommandType _type;
    public CommandType Type
    {
      get { return _type; }
    }

    /// <summary>
    /// リクエストにつけられたID（リクエストのＩＤが反映される）
    /// </summary>
    protected int _reqId;
    public int ReqId
    {
      get { return _reqId; }
    }

    /// <summary>
    /// ステータス
    /// </summary>
    protected int _status;
    public int Status
    {
      get { return _status; }
    }

    /// <summary>
    /// 解析した内容をプロパティに設定します。
    /// </summary>
    /// <param name="dict">解析前の辞書</param>
    protected void ParseBaseItem(Dictionary<string, string> dict)
    {
      string key = string.Empty;

      key = "Magic";
      if (dict.ContainsKey(key) == false)
      {
        throw new ResponseSyntaxErrorException(key);
      }
      _magic = dict[key];
      // The reply must carry the same magic value that RequestBase puts in every request; any
      // other value is rejected as a syntax error on Magic.
      if (_magic != "TALSARO")
      {
        throw new ResponseSyntaxErrorException(key);
      }

      key = "Id";
      if (dict.ContainsKey(key) == false)
      {
        throw new ResponseSyntaxErrorException(key);
      }
      _id = int.Parse(dict[key]);

      key = "Type";
      if (dict.ContainsKey(key) == false)
      {
        throw new ResponseSyntaxErrorException(key);
      }
      // An unrecognized Type name makes Enum.Parse throw ArgumentException, which is not rewrapped
      // here. A recognized type other than Reply is reported as a syntax error on Type.
      _type = (CommandType)Enum.Parse(typeof(CommandType), dict[key]);
      if (_type != CommandType.Reply)
      {
        throw new ResponseSyntaxErrorException(key);
      }

      key = "ReqId";
      if (dict.ContainsKey(key) == false)
      {
        throw new ResponseSyntaxErrorException(key);
      }
      // ReqId is stored as sent; nothing here compares it with the request's Id.
      _reqId = int.Parse(dict[key]);

      key = "Status";
      if (dict.ContainsKey(key) == false)
      {
        throw new ResponseSyntaxErrorException(key);
      }
      // Status is only read here; each subclass's Parse decides what a non-zero status means.
      _status = int.Parse(dict[key]);
    }

    /// <summary>
    /// 辞書から文字列を取得する
    /// </summary>
    internal static string GetString(Dictionary<string, string> dict, string key)
    {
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
      return int.Parse(GetString(dict, key));
    }

    /// <summary>
    /// 辞書から文字列を取得してDateTimeにして返します。
    /// </summary>
    internal static DateTime GetDateTime(Dictionary<string, string> dict, string key)
    {
      return DateTime.Parse(GetString(dict, key));
    }
  }
}
