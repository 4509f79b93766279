using System;

namespace DalleZo.Avalanche.TimeSeriesSuite.Studies
{
  //ReSharper disable once CheckNamespace
  public delegate bool StudyTemplateCollectionContainsGuid(Guid guid);

}
