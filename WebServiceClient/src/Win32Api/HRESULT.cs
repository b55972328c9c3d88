/*
 * Holds the two common COM success codes, S_OK as 0 and S_FALSE as 1.
 */
using System.Runtime.InteropServices;
namespace Win32Api {
  [ComVisible(false)]
  public sealed class HRESULT {
    #region Constant value
    public const int S_OK = 0x00000;
    public const int S_FALSE = 0x00001;
    #endregion
  }
}
