using System;

using GUID = System.Guid;
using MenuForm = System.Windows.Forms.Menu;
using MenuItem = System.Windows.Forms.MenuItem;
using FormIdentifier = System.String;


namespace DalleZo.Avalanche.PlugIn
{
  /// <summary>
  /// form context menu handler interface
  /// </summary>
  public interface IMenuFormMultiHandler : IMenuMultiHandlerBase, IMenuHandlerBase
  {
    /// <summary>
    /// query if menu item items are to be added to the form's
    /// context menu
    /// </summary>
    /// <returns>menu items to be added to the form</returns>
    MenuItem[] QueryMenuMulti(object QueryingTemplate, string[] Symbols);
  }

  /// <summary>
  /// form context menu handler interface
  /// </summary>
  public interface IMenuFormSingleChartSourceWithDefaultFieldWithAggregationHandler : IMenuSingleChartSourceWithDefaultFieldHandlerBase, IMenuHandlerBase
  {
    /// <summary>
    /// query if menu item items are to be added to the form's
    /// context menu
    /// </summary>
    /// <returns>menu items to be added to the form</returns>
    MenuItem[] QueryMenuSingleChartSourceWithDefaultField(object QueryingTemplate, string Expression, Avalanche.TimeSeriesSuite.Aggregation preferredIntradayAggregation);
  }

  /// <summary>
  /// form context menu handler interface
  /// </summary>
  public interface IMenuFormSingleChartSourceWithoutDefaultFieldWithAggregationHandler : IMenuSingleChartSourceWithoutDefaultFieldHandlerBase, IMenuHandlerBase
  {
    /// <summary>
    /// query if menu item items are to be added to the form's
    /// context menu
    /// </summary>
    /// <returns>menu items to be added to the form</returns>
    MenuItem[] QueryMenuSingleChartSourceWithoutDefaultField(object QueryingTemplate, string Expression, Avalanche.TimeSeriesSuite.Aggregation preferredIntradayAggregation);
  }

  public interface IMenuFormSingleFutureSymbolHandler : IMenuSingleFutureSymbolHandlerBase, IMenuHandlerBase
  {
    /// <summary>
    /// query if menu item items are to be added to the form's
    /// context menu
    /// </summary>
    /// <param name="Symbol">the symbol</param>
    /// <returns>menu items to be added to the form</returns>
    MenuItem[] QueryMenuSingle(object QueryingTemplate, string Symbol);
  }

  public interface IMenuFormSingleRecordSourceHandler : IMenuSingleRecordSourceHandlerBase, IMenuHandlerBase
  {
    /// <summary>
    /// query if menu item items are to be added to the form's context menu
    /// </summary>
    /// <returns>menu items to be added to the form</returns>
    MenuItem[] QueryMenuSingleRecordSource(object QueryingTemplate, string Expression);
  }

  public interface IMenuFormSingleRecordSourceWithAggregationHandler : IMenuSingleRecordSourceHandlerBase, IMenuHandlerBase
  {
    /// <summary>
    /// query if menu item items are to be added to the form's context menu
    /// </summary>
    /// <returns>menu items to be added to the form</returns>
    MenuItem[] QueryMenuSingleRecordSource(object QueryingTemplate, string Expression, Avalanche.TimeSeriesSuite.Aggregation preferredIntradayAggregation);
  }

  public interface IMenuFormSingleSymbolHandler : IMenuSingleSymbolHandlerBase, IMenuHandlerBase
  {
    /// <summary>
    /// query if menu item items are to be added to the form's
    /// context menu
    /// </summary>
    /// <param name="Symbol">the symbol</param>
    /// <returns>menu items to be added to the form</returns>
    MenuItem[] QueryMenuSingle(object QueryingTemplate, string Symbol);
  }

  public interface IMenuFormSingleSymbolWithAggregationHandler : IMenuSingleSymbolHandlerBase, IMenuHandlerBase
  {
    /// <summary>
    /// query if menu item items are to be added to the form's
    /// context menu
    /// </summary>
    /// <param name="Symbol">the symbol</param>
    /// <returns>menu items to be added to the form</returns>
    MenuItem[] QueryMenuSingle(object QueryingTemplate, string Symbol, Avalanche.TimeSeriesSuite.Aggregation preferredIntradayAggregation);
  }

  /// <summary>
  /// form context menu handler interface
  /// </summary>
  public interface IMenuHandlerBase
  {
    /// <summary>
    /// Groups this handler's menu items into the top, middle or bottom of the context menu.
    /// </summary>
    MenuSymbolHandlerPosition MenuPosition
    {
      get;
    }
  }

  /// <summary>
  /// Order of sections in the context menu.
  /// </summary>
  public enum MenuSymbolHandlerPosition
  {
    PositionTop,
    PositionMiddle,
    PositionBottom
  }

  public delegate void MultiSymbolsHandler(string[] symbols);

  /// <summary>
  /// Undoable action; Reduce allows merging a following action into this one, with true meaning it
  /// was absorbed.
  /// </summary>
  public interface ReversibleAction
  {
    void Do();
    void Undo();
    void Redo();
    bool Reduce(ReversibleAction action);
  }

  /// <summary>
  /// Wherever we have a member of type SymbolAndAggregationHandler, we can patch in whatever methods we want that take a string in the parens and return void.
  /// </summary>
  public delegate void SymbolAndAggregationHandler(string symbol, string aggregation);

  /// <summary>
  /// Wherever we have a member of type SymbolHandler, we can patch in whatever methods we want that take a string in the parens and return void.
  /// </summary>
  public delegate void SymbolHandler(string symbol);
}
