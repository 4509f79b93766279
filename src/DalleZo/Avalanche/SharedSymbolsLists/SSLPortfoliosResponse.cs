/*
 * Turns a portfolios element, or a single portfolio element, into an array of SharedSymbolsList
 * objects. The constructor sends each portfolio element through ProcessPortfolioNode and keeps
 * only the lists it returns, so a malformed portfolio is dropped instead of failing the whole
 * response. Within a portfolio, positions are gathered as SSLSymbol pairs, sorted by position id
 * with SSLSymbolsComparer, and only the symbol text is stored on the list.
 */
namespace DalleZo.Avalanche.SharedSymbolsLists
{
  using System.Collections;
  using System.Xml;

  public class SSLPortfoliosResponse : SharedSymbolsListResponse
  {
    private SharedSymbolsList[] myLists;

    public ESSLRType Type { get { return ESSLRType.ESSLRPortfolios; } }


    /// <summary>
    /// Element names are compared case-insensitively. The portfolio's first child must be name and
    /// the next one positions, in that order; any other layout, or a missing id attribute, yields
    /// null.
    /// </summary>
    private SharedSymbolsList ProcessPortfolioNode(XmlNode pnode)
    {
      if (pnode.Name.ToLower() == "portfolio")
      {
        XmlNode node = pnode.Attributes.GetNamedItem("id");
        if (node == null)
          return null;
        node = pnode.FirstChild;
        if (node.Name.ToLower() != "name")
          return null;
        XmlNode nameNode = node;

        node = node.NextSibling;
        if (node.Name.ToLower() != "positions")
          return null;

        SharedSymbolsList list = new SharedSymbolsList(pnode.Attributes.GetNamedItem("id").Value, nameNode.InnerText);

        ArrayList symbols = new ArrayList();
        // The node variable is reused for each position's id attribute. Positions without an id,
        // or whose first child is not symbol, are skipped.
        foreach (XmlNode position in node)
        {
          node = position.Attributes.GetNamedItem("id");
          if (node == null)
            continue;

          XmlNode symbolNode = position.FirstChild;
          if (symbolNode.Name.ToLower() != "symbol")
            continue;

          symbols.Add(new SSLSymbol(symbolNode.InnerText, node.Value));
        }

        // Symbol order follows the id strings, not document order. For example, ids "10" and "9"
        // sort as "10" then "9" under string comparison.
        symbols.Sort(new SSLSymbolsComparer());

        string[] symbolsArray = new string[symbols.Count];
        for (int i = 0; i < symbols.Count; i++)
          symbolsArray[i] = symbols[i].ToString();

        list.Symbols = symbolsArray;

        return list;
      }

      return null;
    }

    public SSLPortfoliosResponse(XmlNode portfolios)
    {
      ArrayList lists = new ArrayList();
      if (portfolios.Name.ToLower() == "portfolios")
      {
        foreach (XmlNode node in portfolios)
        {
          SharedSymbolsList list = ProcessPortfolioNode(node);
          if (list != null)
            lists.Add(list);
        }
      }
      else if (portfolios.Name.ToLower() == "portfolio")
      {
        SharedSymbolsList list = ProcessPortfolioNode(portfolios);
        if (list != null)
          lists.Add(list);
      }

      // An unrecognised root leaves lists empty, so Lists becomes an empty array rather than null.
      myLists = (SharedSymbolsList[]) lists.ToArray(typeof(SharedSymbolsList));
    }

    public SharedSymbolsList[]  Lists
    {
      get { return myLists; }
    }
  }
}
