using System;
using System.Windows.Forms;

using DalleZo.Utility;

namespace DalleZo.Avalanche.KitSupport
{
  public interface Kit : IDisposable
  {
    /// <summary>
    /// Kit prefix; must be unique within client
    /// </summary>
    string            KitPrefix { get;} 
  }

  /// <summary>
  /// Factory used to create a kit on demand.
  /// </summary>
  public delegate Kit KitCreatorMethodDelegate();

  /// <summary>
  /// Holds the kit's connection parameters; Username and Password are read-only here and come from
  /// the current KitParameters.
  /// </summary>
  public interface KitParametersFacet
  {
    KitParameters KitParameters
    {
      get;
      set;
    }

    string Username
    {
      get;
    }

    string Password
    {
      get;
    }

    KitParametersEditor GetEditor(KitParameters kitParameters);

    KitParametersTester GetParametersTester();
  }

  /// <summary>
  /// Optional interface which supports "PPS table editor" tools in framework.
  /// </summary>
  public interface SerializableKitInterface
  {
    /// <summary>
    /// Supplies any kit instance for it to be provided separately.
    /// </summary>
    Kit UnderlyingKit
    {
      get;
    }
  }
}
