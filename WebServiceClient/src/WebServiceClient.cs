using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Web;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;

namespace WebServiceClient {
/////////////////////////////////////////////////////////////////////////////

/// <summary>
/// 指定したキーを持つ要素が既にコレクション内に存在する場合にスローされる例外。
/// </summary>
[Serializable]
[ComVisible(false)]
public class KeyConflictException : KeyNotFoundException {

/// <summary>
/// 標準のメッセージ。
/// </summary>
protected const string DefaultMessage
  = "このキーは既にオブジェクトに存在しています。";

/// <summary>
/// 既定のプロパティ値を使用し、KeyConflictException クラスの新しいインスタンスを初期化します。
/// </summary>
public KeyConflictException()
: base(DefaultMessage) {
}

/// <summary>
/// エラーの原因を説明する指定した文字列を使用して、
/// KeyConflictException クラスの新しいインスタンスを初期化します。
/// </summary>
/// <param name="message">エラーの原因を説明するメッセージ。</param>
public KeyConflictException(string message)
: base(message) {
}

/// <summary>
/// 既定のプロパティ値を使い、指定した内部例外を参照して、
/// KeyConflictException クラスの新しいインスタンスを初期化します。
/// </summary>
/// <param name="innerException">現在の例外の原因である例外。</param>
public KeyConflictException(Exception innerException)
: base(DefaultMessage, innerException) {
}

/// <summary>
/// エラーの原因を説明する指定した文字列と、指定した内部例外を参照して、
/// KeyConflictException クラスの新しいインスタンスを初期化します。
/// </summary>
/// <param name="message">エラーの原因を説明するメッセージ。</param>
/// <param name="innerException">現在の例外の原因である例外。</param>
public KeyConflictException(string message, Exception innerException)
: base(message, innerException) {
}

/// <summary>
/// シリアル化したデータを使用して、
/// KeyConflictException クラスの新しいインスタンスを初期化します。
/// </summary>
/// <param name="info">
/// スローされている例外に関する、シリアル化済みのオブジェクト データを格納する
/// <see cref="T:System.Runtime.Serialization.SerializationInfo"/>。
/// </param>
/// <param name="context">
/// 転送元または転送先についてのコンテキスト情報を格納する
/// <see cref="T:System.Runtime.Serialization.StreamingContext"/>。
/// </param>
protected KeyConflictException(SerializationInfo info, StreamingContext context)
: base(info, context) {
}

}

/////////////////////////////////////////////////////////////////////////////

/// <summary>
/// ファイルが既に存在する場合にスローされる例外。
/// </summary>
[Serializable]
[ComVisible(false)]
public class FileExistsException : Exception {

/// <summary>
/// 標準のメッセージ。
/// </summary>
protected const string DefaultMessage
  = "ファイルは既に存在しています。";

/// <summary>
/// 既定のプロパティ値を使用し、FileExistsException クラスの新しいインスタンスを初期化します。
/// </summary>
public FileExistsException()
: base(DefaultMessage) {
}

/// <summary>
/// エラーの原因を説明する指定した文字列を使用して、
/// FileExistsException クラスの新しいインスタンスを初期化します。
/// </summary>
/// <param name="message">エラーの原因を説明するメッセージ。</param>
public FileExistsException(string message)
: base(message) {
}

/// <summary>
/// 既定のプロパティ値を使い、指定した内部例外を参照して、
/// FileExistsException クラスの新しいインスタンスを初期化します。
/// </summary>
/// <param name="innerException">現在の例外の原因である例外。</param>
public FileExistsException(Exception innerException)
: base(DefaultMessage, innerException) {
}

/// <summary>
/// エラーの原因を説明する指定した文字列と、指定した内部例外を参照して、
/// FileExistsException クラスの新しいインスタンスを初期化します。
/// </summary>
/// <param name="message">エラーの原因を説明するメッセージ。</param>
/// <param name="innerException">現在の例外の原因である例外。</param>
public FileExistsException(string message, Exception innerException)
: base(message, innerException) {
}

/// <summary>
/// シリアル化したデータを使用して、
/// FileExistsException クラスの新しいインスタンスを初期化します。
/// </summary>
/// <param name="info">
/// スローされている例外に関する、シリアル化済みのオブジェクト データを格納する
/// <see cref="T:System.Runtime.Serialization.SerializationInfo"/>。
/// </param>
/// <param name="context">
/// 転送元または転送先についてのコンテキスト情報を格納する
/// <see cref="T:System.Runtime.Serialization.StreamingContext"/>。
/// </param>
protected FileExistsException(SerializationInfo info, StreamingContext context)
: base(info, context) {
}

}

/////////////////////////////////////////////////////////////////////////////

/// <summary>
/// HeaderName-Value ペアを返します。
/// </summary>
[ClassInterface(ClassInterfaceType.None)]
[ComVisible(true), ComDefaultInterface(typeof(IHeaderNameValue))]
public class HeaderNameValue : IHeaderNameValue {

/// <summary>ヘッダー名。</summary>
private string _name;

/// <summary>ヘッダー値。</summary>
private string _value;

///////////////////////////////////////////////////////////////////////////

/// <summary>
/// ヘッダー名と値のペアを使用して、新しいインスタンスを初期化します。
/// </summary>
/// <param name="name">ヘッダー名。</param>
/// <param name="value">ヘッダー値。</param>
internal HeaderNameValue(string name, string value) {
  _name = name;
  _value = value;
}

///////////////////////////////////////////////////////////////////////////

/// <summary>
/// ヘッダー名を取得します。
/// </summary>
public string Name {
  get { return _name; }
}

/// <summary>
/// ヘッダー値を取得します。
/// </summary>
public string Value {
  get { return _value; }
}

}

///////////////////////////////////////////////////////////////////////////

/// <summary>
/// ヘッダーの配列を返します。
/// </summary>
[ClassInterface(ClassInterfaceType.None)]
[ComVisible(true), ComDefaultInterface(typeof(IWebHeaders))]
public class WebHeaders : IWebHeaders {

/// <summary>ヘッダー連想配列。</summary>
protected Collections.OrderedDictionary<string,string> _headers;

///////////////////////////////////////////////////////////////////////////

/// <summary>
/// WebHeaderCollection をコピーして新しいインスタンスを初期化します。
/// </summary>
/// <param name="headers">HeaderCollection。</param>
public WebHeaders(WebHeaderCollection headers) {
  // Header names and values are copied once here, so later changes to the source
  // WebHeaderCollection do not show up in this instance.
  _headers = new Collections.OrderedDictionary<string,string>();
  // Names are read with GetKey(i) and values with the indexer at the same index, so each value
  // stays paired with its own name. A name the collection holds several values for arrives as one
  // comma-joined string.
  for (int i = 0; i < headers.Count; i++) {
    // This depends on OrderedDictionary.Add refusing a repeated key. WebHeaderCollection merges
    // repeated names into one entry, so each name normally appears once.
    _headers.Add(headers.GetKey(i), headers[i]);
  }
}

///////////////////////////////////////////////////////////////////////////

/// <summary>
/// 指定された位置にあるヘッダー要素を取得します。
/// </summary>
/// <returns>指定された位置にあるヘッダー要素。</returns>
public HeaderNameValue this[int index] {
  // The position follows the insertion order from the constructor, which is the order of the
  // source collection. An index outside 0..Count-1 is not checked here and fails inside the
  // dictionary.
  get { return new HeaderNameValue(_headers.Keys[index], _headers[index]); }
}

/// <summary>
/// ヘッダー要素数を取得します。
/// </summary>
public int Count {
  get { return _headers.Count; }
}

/// <summary>
/// 指定されたヘッダーが存在するかどうかを確認します。
/// </summary>
/// <param name="name">ヘッダー名。</param>
/// <returns>true/false。</returns>
public bool Contains(string name) {
  return _headers.ContainsKey(name);
}

/// <summary>
/// 指定された名前のヘッダー値を取得します。
/// </summary>
/// <param name="name">ヘッダー名。</param>
/// <returns>ヘッダー値。</returns>
public string GetValue(string name) {
  // An absent name is not turned into null or an empty string here. Call Contains first when the
  // header may be missing.
  return _headers[name];
}

}

/////////////////////////////////////////////////////////////////////////////

/// <summary>
/// Content-Disposition ヘッダーに含まれるファイル名を取得します。
/// </summary>
[ComVisible(true)]
[ClassInterface(ClassInterfaceType.None)]
[ComDefaultInterface(typeof(IContentDisposition))]
public class ContentDisposition : IContentDisposition {

/// <summary>Content-Type。</summary>
protected string _type;

/// <summary>Content-Disposition の各項目。</summary>
protected Collections.OrderedDictionary<string,string> _param;

///////////////////////////////////////////////////////////////////////////

/// <summary>
/// Content-Disposition ヘッダーを解析して新しいインスタンスを初期化します。
/// </summary>
/// <param name="contentDisposition">Content-Disposition ヘッダー。</param>
public ContentDisposition(string contentDisposition) {
  // The dictionary is created before the empty-input check, so Count, Contains and Filename still
  // work on an instance built from null or "".
  _param = new Collections.OrderedDictionary<string,string>(StringComparer.OrdinalIgnoreCase);
  // Null and empty input both give an empty Type and no parameters, so Filename then returns "".
  if (string.IsNullOrEmpty(contentDisposition)) {
    _type = "";
    return;
  }
  // Splits on each ';' outside double quotes, so a quoted filename may contain ';'. For example,
  // "attachment; filename=\"a;b.flv\"" gives Type "attachment" and filename "a;b.flv".
  string[] parts = System.Text.RegularExpressions.Regex.Split(contentDisposition, ";(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");
  // The first part is kept exactly as received, including any surrounding spaces. The property
  // reads it as the disposition type, although the field comment calls it Content-Type.
  _type = parts[0];
  for (int i = 1; i < parts.Length; i++) {
    // The limit of 2 splits only at the first '=', so a value may itself contain '='. For example,
    // " name=a=b" gives key "name" and value "a=b".
    string[] subparts = parts[i].Split(new char[]{'='}, 2);
    // A segment with no '=' (for example, a trailing ';' that leaves an empty part) is skipped,
    // not stored with an empty value.
    if (subparts.Length < 2)
      continue;
    // Keys are trimmed of whitespace only. Values have only spaces and double quotes stripped from
    // both ends, so a value of "\"x.flv\"" is stored as x.flv. Keys keep their case but are
    // compared ignoring it, so the lookup of "filename" matches "FileName" too. A repeated
    // parameter name reaches Add a second time.
    _param.Add(subparts[0].Trim(),
        subparts[1].Trim(new char[]{' ', '"'}));
  }
}

///////////////////////////////////////////////////////////////////////////

/// <summary>
/// 指定された位置にあるヘッダー要素を取得します。
/// </summary>
/// <returns>指定された位置にあるヘッダー要素。</returns>
public HeaderNameValue this[int index] {
  get { return new HeaderNameValue(_param.Keys[index], _param[index]); }
}

/// <summary>
/// ヘッダー要素数を取得します。
/// </summary>
public int Count {
  get { return _param.Count; }
}

/// <summary>
/// Content-Type を取得します。
/// </summary>
/// <returns>Content-Type。</returns>
public string Type {
  get { return _type; }
}

/// <summary>
/// ファイル名を取得します。
/// </summary>
/// <returns>ファイル名。</returns>
public string Filename {
  get {
    // A missing filename parameter gives "", not an exception, so callers can test for an empty
    // name.
    if (!_param.ContainsKey("filename"))
      return "";
    return _param["filename"];
  }
}

/// <summary>
/// 指定されたヘッダーが存在するかどうかを確認します。
/// </summary>
/// <param name="name">ヘッダー名。</param>
/// <returns>true/false。</returns>
public bool Contains(string name) {
  return _param.ContainsKey(name);
}

/// <summary>
/// 指定された名前のヘッダー値を取得します。
/// </summary>
/// <param name="name">ヘッダー名。</param>
/// <returns>ヘッダー値。</returns>
public string GetValue(string name) {
  // As in WebHeaders, looking up an absent parameter name goes straight to the dictionary indexer.
  return _param[name];
}

}

} // namespace WebServiceClient
