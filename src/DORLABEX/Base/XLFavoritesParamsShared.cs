using CU;
using CU.ShMem;
using Enums=DORLABEX.Base.Enums;

// The content of the "Favorites List" file is defined by MTS service
// the administartive functions are read, create and delete this file.
// Other file access services are also available -- see XLFileParamsShared.cs

namespace DORLABEX.Base
{
   /// <summary> Alias for the XL Read File request record for reading the "Favorite List" definition file </summary> 
   public class XLReadFavorite : XLReadFile
   {
      public XLReadFavorite() : base((ushort)EUserType.XLReadFavorite) { }
   }

   public class XLUpdateFavorite : XLUpdateFile
   {
      public XLUpdateFavorite() : base((ushort)EUserType.XLUpdateFavorite) { }
      /// <summary>
      /// Each item is passed to Content.Set in turn, so the effect of several items depends on how
      /// Set treats repeated calls.
      /// </summary>
      public void Add(params string[] items)
      {
         foreach (var i in items)
            Content.Set(i);
      }
   }

   public class XLDeleteFavorite : XLDeleteFile
   {
      public XLDeleteFavorite() : base((ushort)EUserType.XLDeleteFavorite) { }
      public void Remove(params string[] items)
      {
         // The names to remove are appended to any already queued, and duplicates are kept.
         Delete.AppendRange(items);
      }
   }
}
