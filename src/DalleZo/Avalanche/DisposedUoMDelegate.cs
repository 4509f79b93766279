/*
 * Declares a callback signature that takes one RecordUoM record.
 */
namespace DalleZo.Avalanche
{
    public delegate void DisposedUoMDelegate(RecordUoM record);
}
