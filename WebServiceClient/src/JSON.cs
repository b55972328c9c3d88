/*
 * Parses JSON-like text into nested Dictionary<string, object> and List<object> values by
 * recursive descent over a char array. One position index is passed by ref through every helper;
 * each helper leaves it on the last character it consumed, and the enclosing loop's pos++ steps
 * past it. The object and array loops use a skip flag, so only the first non-whitespace character
 * after an opening bracket or a comma starts a new member. Scalars become strings, bools or ints.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
namespace WebServiceClient {
  [ComVisible(false)]
  public static class JSON {
    /// <summary>
    /// Only the very first character decides: '{' gives a dictionary, '[' gives a list, and
    /// anything else, leading whitespace included, gives null; an empty string fails on json[0]
    /// with IndexOutOfRangeException.
    /// </summary>
    public static object Paese(string source) {
      char[] json = source.ToCharArray();
      int pos = 0;
      if (json[0] == '{') {
        return PaeseJsonObject(json, ref pos);
      }
      else if (json[0] == '[') {
        return PaeseJsonArray(json, ref pos);
      }
      else {
        return null;
      }
    }
    private static Dictionary<string, object> PaeseJsonObject(char[] json, ref int pos) {
      Dictionary<string, object> dest = new Dictionary<string, object>();
      bool skip = true;
      // Steps past the opening brace; on return pos rests on the closing brace, or on json.Length
      // when none is found.
      pos++;
      while (pos < json.Length) {
        if (json[pos] == ',') {
          skip = true;
        }
        else if (json[pos] == '}') {
          break;
        }
        else if (skip && json[pos] != ' ' && json[pos] != '\t' && json[pos] != '\r' && json[pos] != '\n') {
          // The name is parsed before the value because both advance the shared pos; a repeated
          // name makes Dictionary.Add throw ArgumentException.
          dest.Add(PaeseJsonFieldName(json, ref pos), PaeseJsonValue(json, ref pos));
          // From here on, everything up to the next comma is ignored, so stray characters after a
          // value cannot start a member.
          skip = false;
        }
        pos++;
      }
      return dest;
    }
    private static List<object> PaeseJsonArray(char[] json, ref int pos) {
      List<object> dest = new List<object>();
      bool skip = true;
      pos++;
      while (pos < json.Length) {
        if (json[pos] == ',') {
          skip = true;
        }
        else if (json[pos] == ']') {
          break;
        }
        else if (skip && json[pos] != ' ' && json[pos] != '\t' && json[pos] != '\r' && json[pos] != '\n') {
          dest.Add(PaeseJsonValue(json, ref pos));
          skip = false;
        }
        pos++;
      }
      return dest;
    }
    /// <summary>
    /// Accepts names in single or double quotes or unquoted; a quoted name ends at its closing quote
    /// and may hold a colon, an unquoted name ends at the colon and keeps any trailing spaces.
    /// </summary>
    private static string PaeseJsonFieldName(char[] json, ref int pos) {
      string name = "";
      char qot = '\0';
      if (json[pos] == '\'' || json[pos] == '"') {
        qot = json[pos++];
      }
      int first = pos;
      while (pos < json.Length) {
        if ((json[pos] == ':' && qot == '\0') || json[pos] == qot) {
          char[] temp = new char[pos - first];
          Array.Copy(json, first, temp, 0, pos - first);
          name = new string(temp);
          // Steps past the closing quote; for an unquoted name pos stays on the colon, which the
          // next loop consumes.
          if (json[pos] == qot) pos++;
          break;
        }
        pos++;
      }
      // Leaves pos on the first character after the colon, where PaeseJsonValue starts skipping
      // whitespace; for "a" : 1 the name is a and pos ends on the space before 1.
      while (pos < json.Length) {
        if (json[pos] == ':') {
          pos++;
          break;
        }
        pos++;
      }
      return name;
    }
    /// <summary>
    /// Skips leading whitespace and dispatches on the first other character; it returns null if
    /// only whitespace remains.
    /// </summary>
    private static object PaeseJsonValue(char[] json, ref int pos) {
      object value = null;
      while (pos < json.Length) {
        if (json[pos] == '[') {
          value = PaeseJsonArray(json, ref pos);
          break;
        }
        if (json[pos] == '{') {
          value = PaeseJsonObject(json, ref pos);
          break;
        }
        if (json[pos] == '\'' || json[pos] == '"') {
          value = PaeseJsonString(json, ref pos);
          break;
        }
        if (json[pos] != ' ' && json[pos] != '\t' && json[pos] != '\r' && json[pos] != '\n') {
          value = PaeseJsonAny(json, ref pos);
          break;
        }
        pos++;
      }
      return value;
    }
    private static string PaeseJsonString(char[] json, ref int pos) {
      string value = "";
      // The opening mark, single or double quote, is the only closing one, so the other quote mark
      // may appear inside unescaped.
      char qot = json[pos++];
      bool esc = false;
      int first = pos;
      while (pos < json.Length) {
        if (esc) {
          esc = false;
        }
        else if (json[pos] == qot) {
          char[] temp = new char[pos - first];
          Array.Copy(json, first, temp, 0, pos - first);
          value = new string(temp);
          // Unicode, hex and octal escapes and the named control escapes are expanded in one
          // pass, so an escaped backslash is never read again as the start of another escape;
          // any other backslash just keeps the next character, so \" becomes ".
          if (value.IndexOf('\\') >= 0) {
            value = Regex.Replace(value, @"\\(?:(?<oct>\\[0-7]{3})|(?<uni>u[0-9a-fA-F]{4})|(?<hex>x[0-9a-fA-F]{2})|(?<char>.))", Unescape, RegexOptions.Singleline);
          }
          return value;
        }
        else {
          // A backslash marks the next character as escaped, so an escaped quote does not end the
          // string; after two backslashes the flag is clear again, so a following quote does end
          // it.
          esc = (json[pos] == '\\');
        }
        pos++;
      }
      // An unterminated string returns empty, with pos at json.Length.
      return "";
    }
    /// <summary>
    /// Receives the whole match, leading backslash included, and hands the numeric escapes to
    /// StringHelper; of the single-character escapes only b, f, n, r and t change meaning, so a
    /// backslash before / gives / and two backslashes give one.
    /// </summary>
    private static string Unescape(Match match) {
      if (match.Groups["oct"].Success) return StringHelper.OctalUnescape(match.Value);
      if (match.Groups["uni"].Success) return StringHelper.UnicodeUnescape(match.Value);
      if (match.Groups["hex"].Success) return StringHelper.HexUnescape(match.Value);
      switch (match.Groups["char"].Value) {
        case "b": return "\b";
        case "f": return "\f";
        case "n": return "\n";
        case "r": return "\r";
        case "t": return "\t";
        default: return match.Groups["char"].Value;
      }
    }
    /// <summary>
    /// Takes the raw token up to the next comma, closing bracket or whitespace and types it: true
    /// or false in any letter case become bool, text that Int32.TryParse accepts becomes int, and
    /// anything else stays a string, so 1.5, 3000000000 and null all come back as strings.
    /// </summary>
    private static object PaeseJsonAny(char[] json, ref int pos) {
      object value;
      string text = "";
      int temp;
      int first = pos;
      while (pos < json.Length) {
        if (json[pos] == ',' || json[pos] == '}' || json[pos] == ']' || json[pos] == ' ' || json[pos] == '\t' || json[pos] == '\r' || json[pos] == '\n') {
          char[] chars = new char[pos - first];
          Array.Copy(json, first, chars, 0, pos - first);
          text = new string(chars);
          break;
        }
        pos++;
      }
      if (text.ToLower() == "true") {
        value = true;
      }
      else if (text.ToLower() == "false") {
        value = false;
      }
      else if (Int32.TryParse(text, out temp)) {
        value = temp;
      }
      else {
        value = text;
      }
      // Backing up onto the token's last character lets the caller's pos++ land on the comma or
      // bracket, so the caller's loop still sees it; after whitespace no backup is needed.
      if (json[pos] == ',' || json[pos] == '}' || json[pos] == ']') {
        pos--;
      }
      return value;
    }
  }
}
