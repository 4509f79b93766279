/*
 * Holds a string list test record. Construction names both the record and its TestStringList after
 * the file name, and ReadFromFile delegates loading to that list, passing the record itself.
 */
using System.ComponentModel;

namespace CU.Core.Test {
  public class TestStringListRecord : TestRecord, INotifyPropertyChanged {
    public TestStringListRecord(string fileName) : base(fileName){
      AutoAddItems();
      this.TestStringList = new TestStringList(){Name=fileName};
      Name = fileName;
    }
    public string Name { get; set; }
    public string? FilePath { get; set; }

    public TestStringList TestStringList { get; set; }


    public bool ReadFromFile() {
      return this.TestStringList.Load(this);
    }

  }//cls
}//ns
