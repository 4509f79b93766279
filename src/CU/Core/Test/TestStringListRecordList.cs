/*
 * Keeps one shared, observable list of string-list records loaded from the test data folder,
 * holding only those whose ReadFromFile succeeds.
 */
namespace CU.Core.Test
{
    using System.Collections.ObjectModel;

    public class TestStringListRecordList
    {
        public static ObservableCollection<TestStringListRecord> Master { get { return GetMaster(); } }

        private static ObservableCollection<TestStringListRecord> GetMaster()
        {
            // An empty list is reloaded as well, so a folder without lists is rescanned on every
            // access.
            if (ourMaster == null || ourMaster.Count == 0) {
                TestStringList.MakeSureDirectoryExists();
                ourMaster = LoadAll();
            }
            return ourMaster;
        }

        /// <summary>
        /// Refills the existing collection instead of replacing it, so anything bound to Master
        /// sees the change.
        /// </summary>
        public static void ReloadMaster()
        {
            ourMaster.Clear();
            foreach (TestStringListRecord rec in LoadAll()) {
                ourMaster.Add(rec);
            }
        }

        private static ObservableCollection<TestStringListRecord> LoadAll()
        {
            ObservableCollection<TestStringListRecord> ret = new ObservableCollection<TestStringListRecord>();
            foreach (string name in TestStringList.GetStringListNames()) {
                TestStringListRecord rec = new TestStringListRecord(name);
                if(rec.ReadFromFile()) {
                    ret.Add(rec);
                }
            }
            return ret;
        }

        // data
        private static ObservableCollection<TestStringListRecord> ourMaster;
    }
}
