/*
 * A security identifier's value paired with its type name, both settable.
 */
namespace DORLABEX.IDAPI.Data
{
  public interface IIdentifierData
  {
    string securityIdentifierValue { get; set; }
    string securityIdentifierType { get; set; }
  }
}
