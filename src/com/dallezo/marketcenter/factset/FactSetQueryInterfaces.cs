using System.Collections.Generic;

namespace com.dallezo.marketcenter.factset
{
    /// <summary>
    /// Exposes a compound derivative's derivatives as full, past and future lists of untyped
    /// objects.
    /// </summary>
    public interface FactSet_CompoundDerivative
    {
         List<object> Derivatives { get; }
         List<object> PastDerivatives { get; }
         List<object> FutureDerivatives { get; }

    }

    /// <summary>
    /// An origin field and the derivative fields created from it.
    /// </summary>
    public interface FactSet_CompoundOrigin
    {
        List<object> Derivatives { get; }
    }

    public interface FactSet_CompoundField
    {
        /// <summary>
        /// The parent derivative field this field belongs to.
        /// </summary>
        FactSetDerivativeField Parent { get; }
    }
}
