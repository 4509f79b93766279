/*
 * Holds one static default IDLProvider; once it is non-null, SetDefault replaces it only when
 * replaceExisting is true.
 */
namespace DORLABEX.Core;
public static class DLProvider {
  public static void SetDefault(IDLProvider dlProvider, bool replaceExisting = false) {
    if(ourDefault != null && !replaceExisting) return;
    ourDefault = dlProvider;
  }
  public static IDLProvider GetDefault(bool ignoreNull = false) {
    return ourDefault;
  }

  static private IDLProvider ourDefault = null;
}
