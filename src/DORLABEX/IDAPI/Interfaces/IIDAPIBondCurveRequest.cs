using System.Collections.Generic;
using DalleZo.Avalanche;
using DalleZo.Utility;

namespace DORLABEX.IDAPI.Interfaces
{
    /// <summary>
    /// A bond curve request: per curve a header of single values and a list of points.
    /// </summary>
    public interface IIDAPIBondCurveRequest : StatusSource, RefCounted
    {
        object ReadHeaderField(string curve, IIDAPIField field);
        List<Dictionary<IIDAPIField, object>> GetValues(string curve);
    }
}
