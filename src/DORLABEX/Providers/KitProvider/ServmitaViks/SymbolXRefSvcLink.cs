/*
 * A cross-reference service link uppercases its request text, subscribes to a provider, and on
 * reply passes the text to the parser and sets it as its reply. The ThreadStatic field gives each
 * thread its own provider and therefore its own cache.
 */
using System;
using CommonUtility;
using CU.ShMem;
using DORLABEX.Base;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
  public class SymbolXRefSvcLink : SymbolXRefSvcLinkBase, KitListener
  {
    public readonly string RqText;
    [ThreadStatic] private static SymbolXRefProvider ourProvider;

    public SymbolXRefSvcLink (NodeSvcLink link) : base (link)
    {
      this.RqText = this.RqView.Value.ToUpperInvariant();

      KitProvider.Instance.AddListener (this);

      getProvider().Subscribe (this);
    }

    public override void Release()
    {
      KitProvider.Instance.RemoveListener (this);
      // The null-conditional covers a thread on which no provider was ever created.
      ourProvider?.Unsubscribe (this);
    }

    public void KitConnected()
    {
    }

    public void KitDisconnected()
    {
    }

    internal void OnReply (string rpText)
    {
      SymbolXRefParser.SplitResultList (rpText);
      SymbolXRefParser.ExtractSymbol (rpText);
      SymbolXRefParser.ExtractDescription (rpText);
      this.ReplyBuilder.Set (rpText);

      FlushReply();
    }

    private static SymbolXRefProvider getProvider()
    {
      if (ourProvider == null)
        ourProvider = new SymbolXRefProvider();

      return ourProvider;
    }
  }

}
