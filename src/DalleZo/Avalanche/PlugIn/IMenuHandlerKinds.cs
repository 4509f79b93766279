namespace DalleZo.Avalanche.PlugIn
{
  // The kinds of context-menu handlers, by what the menu is asked about: several symbols, one chart
  // source with or without a default field, one futures symbol, one record source, one symbol.
  // Plug-ins are looked up by these interfaces; the query methods stand in the IMenuForm* interfaces.

  public interface IMenuMultiHandlerBase { }

  public interface IMenuSingleChartSourceWithDefaultFieldHandlerBase { }

  public interface IMenuSingleChartSourceWithoutDefaultFieldHandlerBase { }

  public interface IMenuSingleFutureSymbolHandlerBase { }

  public interface IMenuSingleRecordSourceHandlerBase { }

  public interface IMenuSingleSymbolHandlerBase { }
}
