/*
 * Read access to one record's fields by index or by name, returning value views, names and flat
 * types, with a HeaderCount kept apart from Count.
 */
namespace CU.ShMem
{
    public interface IRecordReader
    {
        int Count { get; }
        int HeaderCount { get; }

        TVarView GetValueAt(int i);

        TVarView GetValue(string name);
        string GetNameAt(int i);
        int GetNameIndex(string name);
        FlatType GetTypeAt(int i);
    }
}
