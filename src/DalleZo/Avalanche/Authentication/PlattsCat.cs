/*
 * Read-only pair of a code and a description, set once through the constructor.
 */
using DalleZo.Utility;

namespace DalleZo.Avalanche.Authentication
{
    public struct PlattsCat
    {
        public readonly string Code;
        public readonly string Description;

        public PlattsCat(string code, string description)
        {
            Code = code;
            Description = description;
        }
    }
}
