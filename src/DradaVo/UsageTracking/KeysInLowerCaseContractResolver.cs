using Newtonsoft.Json.Serialization;

namespace DradaVo.UsageTracking
{
  /// <summary>
  /// Make the Keys to be in lower case when serialize 
  /// </summary>
  public class KeysInLowerCaseContractResolver : DefaultContractResolver
  {
    /// <summary>
    /// Lower-cases every serialized property name, so "EntryType" is written as "entrytype".
    /// </summary>
    protected override string ResolvePropertyName(string propertyName)
    {
      return propertyName.ToLower();
    }
  }

}
