/*
 * Record cursor where GoNext advances and Current exposes the record at the cursor.
 */
namespace CU.ShMem
{
    public interface IRecordSetReader
    {
        IRecordReader Current { get; }
        bool GoNext();
    }
}
