/*
 * Pairs a fixed name with a value that Set or a direct field write can replace; unset values hold
 * the type's default.
 */
namespace DradaVo.UsageTracking.Data
{
    public class UTValue<TValue>
    {
        public readonly string Name;
        public TValue Value;

        public UTValue(string name, TValue value = default(TValue))
        {
            Name = name;
            Value = value;
        }

        public void Set(TValue value)
        {
            Value = value;
        }
    }
}
