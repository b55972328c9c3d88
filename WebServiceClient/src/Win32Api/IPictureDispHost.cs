/*
 * Derives from AxHost only to reach its protected static converters between Image and the COM
 * IPictureDisp form; the private constructor prevents instances.
 */
using System.Windows.Forms;
using System.Drawing;
namespace Win32Api {
  public sealed class IPictureDispHost : AxHost {
    #region Constructor
    private IPictureDispHost()
      : base("") {
    }
    #endregion
    #region Public Method
    public static object GetIPictureDispFromPicture(Image image) {
      return AxHost.GetIPictureDispFromPicture(image);
    }
    public static Image GetPictureFromIPicture(object picture) {
      return AxHost.GetPictureFromIPicture(picture);
    }
    #endregion
  }
}
