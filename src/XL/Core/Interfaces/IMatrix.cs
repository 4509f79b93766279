namespace XL.Core.Interfaces
{
    /// <summary>A two-dimensional block of cell values, indexed [row, column] from 0.</summary>
    public interface IMatrix<T>
    {
        T this[int row, int column] { get; }
        int GetLength(int dimension);
    }
}
