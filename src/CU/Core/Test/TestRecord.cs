/*
 * Wraps a single test file object, made either from a record type, service name and optional user
 * name or from an existing file name, and forwards the record's identity and file details to it.
 * Reading and writing go through that file object, which receives this record; only a successful
 * call clears the dirty flag. Value changes reported by the base record mark the record dirty and
 * raise PropertyChanged under the value's name. AsString round-trips the record through Save and
 * Load.
 */
using System;
using System.ComponentModel;

namespace CU.Core.Test {
  public class TestRecord: CoreRecord, ITestRecord, IStrLoadSaveExt
  , INotifyPropertyChanged // ICoreRecord etc.
  {// contructor
    public TestRecord(TestRecordType fileType, string svcName, string userName = null) {
      myFile = new TestFile(fileType, svcName, userName);
    }
    public TestRecord(string fileName) {
      myFile = new TestFile(fileName);
    }

    /// <summary>
    /// Both constructors assign this and nothing shown reassigns it, so the forwarding properties
    /// can dereference it without a null check.
    /// </summary>
    protected ITestFile myFile; // invariant
    // current file or newly created w/o file

    //------------INotifyPropertyChanged Implementation-----------------------------..
    public event PropertyChangedEventHandler PropertyChanged;
    // event declaration

    protected void FirePropertyChanged(string name) {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }

    //------------ITestRecord Implementation-----------------------------..

    public string Key { get { return myFile.Key; } }

    public ITestFile File { get{ return myFile; } }
    public string SvcName { get { return myFile.SvcName; } }

    public TestRecordType FileType { get { return myFile.FileType; } }

    public string FileTypeStr { get { return myFile.FileTypeStr; } } 

    public string UserName { get { return myFile.UserName; } }

    public string FileName { get { return myFile.FileName; } }

    public string FilePath { get { return myFile.FilePath; } }

    public DateTime DateModified { get { return myFile.LastWriteTime; } }

    public bool FileExists { get { return myFile.Exists; } }

    /// <summary>
    /// On failure the method returns false and leaves IsDirty unchanged, so unsaved edits stay
    /// flagged.
    /// </summary>
    public virtual bool ReadFromFile() {
      if (!myFile.Read(this)) return false;
      IsDirty = false;
      return true;
    }

    public bool WriteToFile() {
      if (!myFile.Write(this)) return false;
      IsDirty = false;
      return true;
    }

    public bool IsDirty { get; private set; }

    //---------------------------------------------------------..
    public override string ToString() { StrWriter wr = new StrWriter();  Save(wr);  return wr.ToString(); }

    /// <summary>
    /// Getting this calls Save into a fresh writer; setting it calls Load with the given text.
    /// </summary>
    public string AsString { get { return ToString(); } set{ Load(value);}}

    bool ITestRecord.ReadExtra(string extra) { return readExtra(extra); }

    /// <summary>
    /// IsDirty is set before the base handler and the event run, so any listener already sees the
    /// record as dirty.
    /// </summary>
    protected override void OnValueChanged(ICoreNamedValue namedValue) {
      IsDirty = true;
      base.OnValueChanged(namedValue);
      FirePropertyChanged(namedValue.Name);
    }
  }// cl:TestRecord
} // end namespace
