/*
 * Holds quote fields and field categories together with the links between them, and answers which
 * fields fall in a category or in none. TQuoteFieldTree owns a field list and a category list. It
 * also owns two integer multimaps, one from field ID to category IDs and one back, and each link
 * writes to both. TQuoteFieldTreeView reads the same four parts by position and looks them up by
 * name or ID. TQuoteFieldTreeUnitTest fills a tree, checks each category's field names against the
 * expected lists, clears the tree and repeats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CU.Core;
using CU.ShMem;

namespace DORLABEX.Base.Quotes {
  public class TQuoteFieldTree : TFlatObjectProxyT<TQuoteFieldTreeView> {
    public readonly TQuoteFieldList Fields;
    public readonly TQuoteFieldCategoryList Categories;
    public readonly TIntIntMultiMap FieldsToCategories; // fieldsID to categoryIDs
    public readonly TIntIntMultiMap CategoriesToFields; // categoryID to fieldIDs
    /// <summary>
    /// Child order is fields, categories, the field-to-category map and the category-to-field map;
    /// the view reads them back at positions 0 to 3.
    /// </summary>
    TFlatParent myResult;

    public TQuoteFieldTree() : base(null, false) {
      this.Fields = new TQuoteFieldList();
      this.Categories = new TQuoteFieldCategoryList();
      this.FieldsToCategories = new TIntIntMultiMap();
      this.CategoriesToFields = new TIntIntMultiMap();

      this.myResult = new TFlatParent(0, true);
      this.myResult.AppendList(this.Fields, this.Categories, this.FieldsToCategories, this.CategoriesToFields);

      base.SetInner(this.myResult, true);
    }

    /// <summary>
    /// Both IDs must already exist; otherwise nothing is linked and false is returned.
    /// </summary>
    public bool Link(int categoryID, int fieldID) {
      var cfExist = this.CategoriesView.ContainsID(categoryID);
      var flExist = this.FieldsView.ContainsID(fieldID);
      if (!cfExist || !flExist)
        return false;
      return this.LinkExisting(categoryID, fieldID);
    }

    /// <summary>
    /// Adds the category when its name is absent; the field is only looked up by name and is not
    /// added.
    /// </summary>
    public bool Link(string categoryName, string fieldName) {
      var catID = this.GetCategoryID(categoryName, true);
      var fldID = this.GetFieldID(fieldName, false);
      return this.LinkExisting(catID, fldID);
    }

    /// <summary>
    /// Writes both maps so each stays the mirror of the other; this method does not check the IDs,
    /// which Link(int, int) does.
    /// </summary>
    public bool LinkExisting(int categoryID, int fieldID) {
      this.FieldsToCategories.Add(fieldID, categoryID);
      this.CategoriesToFields.Add(categoryID, fieldID);
      return true;
    }

    public bool LinkList(string categoryName, IEnumerable<string> fldNames, Func<bool, string> cbInclude) {
      var cfID = this.GetCategoryID(categoryName, false);
      foreach (var name in fldNames) {
        var fldID = this.GetFieldID(name, false);
        this.LinkExisting(cfID, fldID);
      }
      return true;
    }

    /// <summary>
    /// After adding a missing name, the view is fetched again before the name is looked up a second
    /// time. For example, on an empty tree the name Z is added with ID 0, and 0 is returned.
    /// </summary>
    public int GetCategoryID(string categoryName, bool createIfMissing) {
      var catView = this.Categories.GetView();
      catView.ContainsName(categoryName);
      var rx = catView.IndexOfName(categoryName);
      if (rx < 0) {
        this.Categories.AddNew().SetName(categoryName);
        catView = this.Categories.GetView();
        rx = catView.IndexOfName(categoryName);
        DebugUtil.Verify(rx >= 0, "Error adding category name");
      }
      return catView.GetIDAt(rx);
    }
    /// <summary>
    /// With createIfMissing the field is added only when its name is absent. With it false, a
    /// missing name makes IndexOfName return -1, and GetIDAt(-1) then returns -1.
    /// </summary>
    public int GetFieldID(string fieldName, bool createIfMissing) {
      if (createIfMissing) {
        if (!this.Fields.GetView().ContainsName(fieldName))
          this.Fields.AddNew().SetName(fieldName);
      }
      var fldView = this.Fields.GetView();
      return fldView.GetIDAt(fldView.IndexOfName(fieldName));
    }

    public TQuoteFieldListView FieldsView { get { return this.Fields.GetView(); } }
    public TQuoteFieldCategoryListView CategoriesView { get { return this.Categories.GetView(); } }

    /// <summary>
    /// Clears all four parts, so both ID counters restart at 0.
    /// </summary>
    public void RemoveAll() {
      this.Fields.RemoveAll();
      this.Categories.RemoveAll();
      this.FieldsToCategories.RemoveAll();
      this.CategoriesToFields.RemoveAll();
    }
  }

  public struct TQuoteFieldTreeView {
    TVarArrayView myResult;

    public TQuoteFieldTreeView(FlatPtr ptr) {
      this.myResult = new TVarArrayView(ptr);
    }

    public TQuoteFieldTreeView(FlatHandle h) {
      this.myResult = new TVarArrayView(h);
    }

    public bool IsNull { get { return myResult.IsNull; } }
    public bool NotNull { get { return myResult.NotNull; } }
    public FlatPtr FlatPtr { get { return myResult.FlatPtr; } }
    public FlatHandle FlatHandle { get { return myResult.FlatHandle; } }

    /// <summary>
    /// A missing name gives -1 from IndexOfName and then -1 from GetIDAt.
    /// </summary>
    public int GetCategoryID(string categoryName) {
      var ix = this.Categories.IndexOfName(categoryName);
      return this.Categories.GetIDAt(ix);
    }
    public string GetCategoryName(int categoryID) {
      return this.Categories.GetName(categoryID);
    }

    public int GetFieldID(string fieldName) {
      var ix = this.Fields.IndexOfName(fieldName);
      return this.Fields.GetIDAt(ix);
    }
    public string GetFieldName(int fieldID) {
      return this.Fields.GetName(fieldID);
    }

    public int[] GetFieldsInCategory(string categoryName) {
      int cfID = this.GetCategoryID(categoryName);
      return this.GetFieldsInCategory(cfID);
    }

    /// <summary>
    /// Collects every value stored under the category key in the category-to-field map, in the
    /// reader's order; an unknown category gives an empty array.
    /// </summary>
    public int[] GetFieldsInCategory(int categoryID) {
      var result = new List<int>();
      using (var reader = this.CategoriesToFields.GetReader()) {
        if (reader.FindFirst(categoryID))
          do { result.Add(reader.CurrentValue); } while (reader.FindNext(categoryID));
      }
      return result.ToArray();
    }

    /// <summary>
    /// A field counts as uncategorised when the field-to-category map holds no entry under its ID.
    /// </summary>
    public int[] GetFieldsInNoCategory() {
      var result = new List<int>();
      foreach (var field in this.Fields) {
        var count = this.FieldsToCategories.GetKeyCount(field.ID);
        if (count == 0)
          result.Add(field.ID);
      }
      return result.ToArray();
    }

    public string[] GetFieldNamesInCategory(string categoryName) {
      var id = this.GetCategoryID(categoryName);
      return this.GetFieldNamesInCategory(id);
    }
    public string[] GetFieldNamesInCategory(int categoryID) {
      var result = new List<string>();
      foreach (var fieldID in this.GetFieldsInCategory(categoryID)) {
        result.Add(this.Fields.GetName(fieldID));
      }
      return result.ToArray();
    }

    public string[] GetFieldNamesInNoCategory() {
      var result = new List<string>();
      foreach (var fieldID in this.GetFieldsInNoCategory()) {
        result.Add(this.Fields.GetName(fieldID));
      }
      return result.ToArray();
    }

    /// <summary>
    /// These positions must match the append order in TQuoteFieldTree's constructor.
    /// </summary>
    public TQuoteFieldListView Fields { get { return new TQuoteFieldListView(this.myResult.GetHandleAt(0)); } }
    public TQuoteFieldCategoryListView Categories { get { return new TQuoteFieldCategoryListView(this.myResult.GetHandleAt(1)); } }
    public TIntIntMultiMapView FieldsToCategories { get { return new TIntIntMultiMapView(this.myResult.GetHandleAt(2)); } }
    public TIntIntMultiMapView CategoriesToFields { get { return new TIntIntMultiMapView(this.myResult.GetHandleAt(3)); } }
  }

  public class TQuoteFieldTreeUnitTest {
    const string cat1 = "Z", cat2 = "Y", cat3 = "X";
    static readonly string[] fldList1 = { "C", "B", "A" };
    static readonly string[] fldList2 = { "F", "E", "D" };
    static readonly string[] fldList3 = { "I", "H", "G" };
    static readonly string[] catList = { cat1, cat2, cat3 };
    static readonly string[][] catFldLists = { fldList1, fldList2, fldList3 };

    static void SetCategories(TQuoteFieldTree fTree, params string[] categories) {
      foreach (var item in categories)
        fTree.Categories.AddNew().SetName(item);
    }
    static void SetFields(TQuoteFieldTree fTree, IEnumerable<string> fields) {
      foreach (var item in fields)
        fTree.Fields.AddNew().SetName(item);
    }
    static void Link(TQuoteFieldTree fTree, string catName, IEnumerable<string> fldNames) {
      foreach (var fldName in fldNames)
        fTree.Link(catName, fldName);
    }
    /// <summary>
    /// Adds the three categories first, then all fields, then the links.
    /// </summary>
    static void fill_v1(TQuoteFieldTree fTree) {
      SetCategories(fTree, catList);
      foreach (var item in catFldLists) {
        SetFields(fTree, item);
      }
      for (int ix = 0; ix < catList.Length; ix++) {
        Link(fTree, catList[ix], catFldLists[ix]);
      }
    }
    /// <summary>
    /// Categories are not added first here: Link(string, string) creates each on first use, so Z, Y
    /// and X get IDs 0, 1 and 2 in that order.
    /// </summary>
    static void fill_v2(TQuoteFieldTree fTree) {
      foreach (var item in catFldLists) {
        SetFields(fTree, item);
      }
      for (int ix = 0; ix < catList.Length; ix++) {
        Link(fTree, catList[ix], catFldLists[ix]);
      }
    }
    static void Fill(TQuoteFieldTree fTree) {
      fill_v2(fTree);
    }
    /// <summary>
    /// Order matters: the names must come back in the same order as the expected list.
    /// </summary>
    static bool isEqual(string[] sa1, string[] sa2) {
      if (sa1.Length != sa2.Length)
        return false;
      for (int ix = 0; ix < sa1.Length; ix++) {
        if (sa1[ix] != sa2[ix])
          return false;
      }
      return true;
    }
    /// <summary>
    /// Finds the category by name, then compares its field names with the expected list.
    /// </summary>
    static void Verify(TQuoteFieldTreeView fTree, string category, string[] fldList) {
      var ix = fTree.Categories.IndexOfName(category);
      if (ix < 0)
        DebugUtil.Failed("Category not found");
      var catID = fTree.Categories.GetIDAt(ix);
      var fldNames = fTree.GetFieldNamesInCategory(catID);
      if (!isEqual(fldList, fldNames))
        DebugUtil.Failed("Fields in category not the same");
    }
    static void Verify(TQuoteFieldTreeView fTree, string[] categories, string[][] fldLists) {
      for (int ix = 0; ix < categories.Length; ix++) {
        Verify(fTree, categories[ix], fldLists[ix]);
      }
    }
    static void Verify(TQuoteFieldTreeView fTree) {
      string[] cList = { cat1, cat2, cat3 };
      string[][] fList = { fldList1, fldList2, fldList3 };
      Verify(fTree, cList, fList);
    }
    /// <summary>
    /// Runs the category list test first, then fills and checks the tree twice around a RemoveAll,
    /// so the second round tests reuse after clearing.
    /// </summary>
    public static void Execute() {
      TQuoteFieldCategoryList.UnitTest();
      var tree = new TQuoteFieldTree();
      Fill(tree);
      Verify(tree.GetView());
      tree.RemoveAll();
      Fill(tree);
      Verify(tree.GetView());
    }


  }
}
