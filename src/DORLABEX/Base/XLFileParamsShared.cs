/*
 * Declares the request records for file services (read, create, update, delete, exists) as flat
 * records, plus configuration subclasses that differ only in the EUserType number they pass to the
 * base constructor. Each record class has a paired view struct that reads the same fields out of a
 * FlatHandle. The view does this through a static layout record of its record type. Every record
 * class has a constructor taking a userID that calls AutoInit, and each parameterless constructor
 * and subclass chains to it, so fields and defaults are shared while the type tag varies.
 * ConstructView wraps any given handle, while GetView wraps the record's own handle.
 */
using CU;
using CU.ShMem;
using Enums=DORLABEX.Base.Enums;

namespace DORLABEX.Base
{
   public class XLReadFile : TFlatRecordT<XLReadFileView>
   {
      public TString Name;
      public TScalar<int> Count;
      public TString StartsWith;
      public TVarRecord Default;
      public TScalar<bool> IsSnapshot;
      /// <summary>
      /// The parameterless form passes the XLReadFile type number to the userID constructor rather
      /// than calling base directly, so it also picks up AutoInit and the Count and IsSnapshot
      /// defaults.
      /// </summary>
      public XLReadFile() : this((ushort)EUserType.XLReadFile) { }
      /// <summary>
      /// Count -1 and IsSnapshot true are the defaults that every subclass inherits through this
      /// constructor.
      /// </summary>
      public XLReadFile(ushort userID) : base(userID) { AutoInit(); Count.Set(-1); IsSnapshot.Set(true); }

      /// <summary>
      /// ConstructView builds a view over whatever handle it is given, whereas GetView below always
      /// uses this record's own handle from GetHandle.
      /// </summary>
      public override XLReadFileView ConstructView(FlatHandle flatHandle)
      { return new XLReadFileView(flatHandle); }

      public override XLReadFileView GetView()
      { return new XLReadFileView(GetHandle()); }
   }

   /// <summary>
   /// The view holds nothing but a handle, so copying it is cheap. Each property asks the matching
   /// field of the static layout record for an item view over myHandle, so the values read come
   /// from that handle and not from the static record.
   /// </summary>
   public struct XLReadFileView
   {
      FlatHandle myHandle;
      public XLReadFileView(FlatHandle flatHandle) { myHandle = flatHandle; }

      /// <summary>
      /// The shared record describes the layout only; the values come from the buffer behind
      /// myHandle.
      /// </summary>
      static XLReadFile ourRecord;
      /// <summary>
      /// The static constructor runs once, on first use of the view type. Building the layout
      /// record runs the full XLReadFile constructor, so AutoInit and the defaults are applied to
      /// it as well.
      /// </summary>
      static XLReadFileView()
      {
         ourRecord = new XLReadFile();
      }

      public TStringView Name { get { return ourRecord.Name.GetRecordItemView(myHandle); } }
      public TScalarView<int> Count { get { return ourRecord.Count.GetRecordItemView(myHandle); } }
      public TStringView StartsWith { get { return ourRecord.StartsWith.GetRecordItemView(myHandle); } }
      public TVarRecordView Default { get { return ourRecord.Default.GetRecordItemView(myHandle); } }
      public TScalarView<bool> IsSnapshot { get { return ourRecord.IsSnapshot.GetRecordItemView(myHandle); } }
   }

   /// <summary>
   /// Carries a Name and a Content record. Unlike XLReadFile, its constructor sets no values after
   /// AutoInit.
   /// </summary>
   public class XLCreateFile : TFlatRecordT<XLCreateFileView>
   {
      public TString Name;
      public TVarRecord Content;

      public XLCreateFile() : this((ushort)EUserType.XLCreateFile) { }
      public XLCreateFile(ushort userID) : base(userID) { AutoInit(); }

      public override XLCreateFileView ConstructView(FlatHandle flatHandle)
      { return new XLCreateFileView(flatHandle); }

      public override XLCreateFileView GetView()
      { return new XLCreateFileView(GetHandle()); }
   }

   public struct XLCreateFileView
   {
      FlatHandle myHandle;
      public XLCreateFileView(FlatHandle flatHandle) { myHandle = flatHandle; }

      static XLCreateFile ourRecord;
      static XLCreateFileView()
      {
         ourRecord = new XLCreateFile();
      }

      public TStringView Name { get { return ourRecord.Name.GetRecordItemView(myHandle); } }
      public TVarRecordView Content { get { return ourRecord.Content.GetRecordItemView(myHandle); } }
   }

   /// <summary> Alias for the XL Read File request record for reading a configuration file </summary> 
   /// The File name should be acceptable for Windows, and without extension 
   public class XLReadFileConfiguration : XLReadFile
   {
      public XLReadFileConfiguration() : this((ushort)EUserType.XLReadFileConfiguration) { }
      public XLReadFileConfiguration(ushort userID) : base(userID) { }
   }

   /// <summary>
   /// Has the same two fields as XLCreateFile but its own type number and view type.
   /// XLUpdateFavorite derives from it and fills Content item by item.
   /// </summary>
   public class XLUpdateFile : TFlatRecordT<XLUpdateFileView>
   {
      public TString Name;
      public TVarRecord Content;

      public XLUpdateFile() : this((ushort)EUserType.XLUpdateFile) { }
      public XLUpdateFile(ushort userID) : base(userID) { AutoInit(); }

      public override XLUpdateFileView ConstructView(FlatHandle flatHandle)
      { return new XLUpdateFileView(flatHandle); }

      public override XLUpdateFileView GetView()
      { return new XLUpdateFileView(GetHandle()); }
   }

   public struct XLUpdateFileView
   {
      FlatHandle myHandle;
      public XLUpdateFileView(FlatHandle flatHandle) { myHandle = flatHandle; }

      static XLUpdateFile ourRecord;
      static XLUpdateFileView()
      {
         ourRecord = new XLUpdateFile();
      }

      public TStringView Name { get { return ourRecord.Name.GetRecordItemView(myHandle); } }
      public TVarRecordView Content { get { return ourRecord.Content.GetRecordItemView(myHandle); } }
   }

   /// <summary>
   /// Only the type number changes here, so ConstructView and GetView are inherited and still
   /// return an XLCreateFileView.
   /// </summary>
   public class XLCreateFileConfiguration : XLCreateFile
   {
      public XLCreateFileConfiguration() : this((ushort)EUserType.XLCreateFileConfiguration) { }
      public XLCreateFileConfiguration(ushort userID) : base(userID) { }
   }
   

   public class XLDeleteFile : TFlatRecordT<XLDeleteFileView>
   {
      public TString Name;

      /// <summary>
      /// These two are properties, not fields like Name; AutoInit must still handle them, because
      /// XLDeleteFavorite.Remove writes to Delete.
      /// </summary>
      public TScalar<bool> DeleteAll { get; set; }
      public TStringArray Delete { get; set; }

      public XLDeleteFile() : this((ushort)EUserType.XLDeleteFile) { }
      /// <summary>
      /// AutoInit runs for every subclass, because each one chains to this constructor.
      /// </summary>
      public XLDeleteFile(ushort userID) : base(userID) { AutoInit(); }

      public override XLDeleteFileView ConstructView(FlatHandle flatHandle)
      { return new XLDeleteFileView(flatHandle); }

      public override XLDeleteFileView GetView()
      { return new XLDeleteFileView(GetHandle()); }
   }

   public struct XLDeleteFileView
   {
      FlatHandle myHandle;
      public XLDeleteFileView(FlatHandle flatHandle) { myHandle = flatHandle; }

      static XLDeleteFile ourRecord;
      static XLDeleteFileView()
      {
         ourRecord = new XLDeleteFile();
      }

      public TStringView Name { get { return ourRecord.Name.GetRecordItemView(myHandle); } }
      /// <summary>
      /// DeleteAll and Delete are read through the static record's property getters, in the same
      /// way as the Name field.
      /// </summary>
      public TScalarView<bool> DeleteAll { get { return ourRecord.DeleteAll.GetRecordItemView(myHandle); } }
      public TStringArrayView Delete { get { return ourRecord.Delete.GetRecordItemView(myHandle); } }
   }

   /// <summary>
   /// Carries only a Name, so its view exposes a single property.
   /// </summary>
   public class XLExistsFile : TFlatRecordT<XLExistsFileView>
   {
      public TString Name;
      public XLExistsFile() : this((ushort)EUserType.XLExistsFile) { }
      /// <summary>
      /// As in the other records, this is the constructor that calls AutoInit, so
      /// XLExistsFileConfiguration gets its Name field set up by chaining to it.
      /// </summary>
      public XLExistsFile(ushort userID) : base(userID) { AutoInit(); }

      public override XLExistsFileView ConstructView(FlatHandle flatHandle)
      { return new XLExistsFileView(flatHandle); }

      public override XLExistsFileView GetView()
      { return new XLExistsFileView(GetHandle()); }
   }

   public struct XLExistsFileView
   {
      FlatHandle myHandle;
      public XLExistsFileView(FlatHandle flatHandle) { myHandle = flatHandle; }

      static XLExistsFile ourRecord;
      static XLExistsFileView()
      {
         ourRecord = new XLExistsFile();
      }

      public TStringView Name { get { return ourRecord.Name.GetRecordItemView(myHandle); } }
   }

   /// <summary>
   /// Like the other configuration subclasses, this passes its own type number down and reuses the
   /// parent's fields and XLUpdateFileView.
   /// </summary>
   public class XLUpdateFileConfiguration : XLUpdateFile
   {
      public XLUpdateFileConfiguration() : this((ushort)EUserType.XLUpdateFileConfiguration) { }
      public XLUpdateFileConfiguration(ushort userID) : base(userID) { }
   }

   /// <summary>
   /// Adds nothing but the type number, so an exists request for a configuration has the same
   /// single Name field.
   /// </summary>
   public class XLExistsFileConfiguration : XLExistsFile
   {
      public XLExistsFileConfiguration() : this((ushort)EUserType.XLExistsFileConfiguration) { }
      public XLExistsFileConfiguration(ushort userID) : base(userID) { }
   }
}
