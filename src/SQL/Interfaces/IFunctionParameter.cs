/*
 * A named parameter whose value can be read and replaced; IParameter builds on it.
 */
namespace SQL.Interfaces
{
    public interface IFunctionParameter
    {
        string Name { get; }

        object Value { get; set; }
    }
}
