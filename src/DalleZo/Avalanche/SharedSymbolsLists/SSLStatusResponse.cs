/*
 * Reads a status element whose first child's text decides the outcome. "success" in any letter
 * case sets Ok; anything else leaves the default Error and collects the inner text of each child
 * of a following errors element.
 */
namespace DalleZo.Avalanche.SharedSymbolsLists
{
  using System;
  using System.Collections;
  using System.Xml;

  public class SSLStatusResponse : SharedSymbolsListResponse
  {
    public ESSLRType Type { get { return ESSLRType.ESSLRstatus; } }

    private volatile StatusCode myStatusCode = StatusCode.Error;
    /// <summary>
    /// Starts empty so Errors is never null, even when no errors element follows the status text.
    /// </summary>
    private string[] myErrors = new string[] {};

    public SSLStatusResponse(XmlNode statusNode)
    {
      XmlNode textNode = statusNode.FirstChild;
      if (textNode.InnerText.ToLower() == "success")
      {
        myStatusCode = StatusCode.Ok;
        return;
      }

      XmlNode errorsNode = textNode.NextSibling;
      ArrayList errors = new ArrayList();
      if ((errorsNode != null) && (errorsNode.Name.ToLower() == "errors"))
      {
        foreach (XmlNode error in errorsNode.ChildNodes)
        {
          errors.Add(error.InnerText);
        }
        myErrors = (string[]) errors.ToArray(typeof(string));
      }
    }

    public StatusCode StatusCode { get { return myStatusCode; } }
    public string[] Errors { get { return myErrors; } }
  }
}
