/*
 * Defines two serializable exception types with default messages: IOSeekException, derived
 * directly from Exception, and ArgumentInvalidTypeException, an ArgumentException whose default
 * message can embed a parameter name.
 */
namespace WebServiceClient {
  using System;
  using System.Runtime.InteropServices;
  using System.Runtime.Serialization;
  [Serializable]
  [ComVisible(false)]
  public class IOSeekException : Exception {
    protected const string DefaultMessage = "ストリームはシークをサポートしていません。";
    #region Constructor
    public IOSeekException()
      : base(IOSeekException.DefaultMessage) {
    }
    public IOSeekException(string message)
      : base(message) {
    }
    public IOSeekException(Exception innerException)
      : base(IOSeekException.DefaultMessage, innerException) {
    }
    public IOSeekException(string message, Exception innerException)
      : base(message, innerException) {
    }
    /// <summary>
    /// Lets a formatter rebuild this serializable type during deserialization.
    /// </summary>
    protected IOSeekException(SerializationInfo info, StreamingContext context)
      : base(info, context) {
    }
    #endregion
  }
  [Serializable]
  [ComVisible(false)]
  public class ArgumentInvalidTypeException : ArgumentException {
    protected const string DefaultMessage = "指定された引数{0}のデータ型はサポートされていません。";
    #region Constructor
    public ArgumentInvalidTypeException()
      : base(string.Format(ArgumentInvalidTypeException.DefaultMessage, "")) {
    }
    /// <summary>
    /// Puts the name only into the message, with one space on each side, so key becomes " key " in
    /// place of {0}, while ParamName stays unset. An empty name leaves {0} empty, and the name must
    /// not be null, since its Length is read.
    /// </summary>
    public ArgumentInvalidTypeException(string paramName)
      : base(string.Format(ArgumentInvalidTypeException.DefaultMessage, paramName.Length > 0 ? " " + paramName + " " : "")) {
    }
    public ArgumentInvalidTypeException(string message, string paramName)
      : base(message, paramName) {
    }
    public ArgumentInvalidTypeException(string message, string paramName, Exception innerException)
      : base(message, paramName, innerException) {
    }
    /// <summary>
    /// Serialization constructor, required for the type to be rebuilt from SerializationInfo.
    /// </summary>
    protected ArgumentInvalidTypeException(SerializationInfo info, StreamingContext context)
      : base(info, context) {
    }
    #endregion
  }
}
