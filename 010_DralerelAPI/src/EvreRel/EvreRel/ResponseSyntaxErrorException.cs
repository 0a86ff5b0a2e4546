/*
 * Defines the exception thrown when a reply lacks a required key or holds an unusable value for
 * it; the offending key is kept in FieldName and formatted into the resource message.
 */
using System;
using Talsaro.App.EvreRel.Properties;

namespace Talsaro.App.EvreRel
{
  public class ResponseSyntaxErrorException : ApplicationException
  {
    /// <summary>
    /// レスポンスにフィールドが存在しない場合の例外クラスです
    /// <para>フィールドが不足している場合に、発生します。</para>
    /// </summary>
    public ResponseSyntaxErrorException()
      : this(string.Empty)
    {
    }
    /// <summary>
    /// レスポンスにフィールドが存在しない場合の例外クラスです
    /// </summary>
    /// <param name="fieldName">解析に失敗したフィールド名</param>
    public ResponseSyntaxErrorException(string fieldName)
      : base(string.Format(Resources.RESPONSE_SYNTAX_ERROR_MSG, fieldName))
    {
      // FieldName is empty when the parameterless constructor is used.
      _fieldName = fieldName;
    }

    private string _fieldName;
    /// <summary>
    /// 解析に失敗したフィールド名
    /// </summary>
    public string FieldName
    {
      get { return _fieldName; }
    }
  }
}
