/*
 * Describes one market-data field by its display name, caption, value type, WebICE name and two
 * flags. Each instance takes the next number from a shared static counter when it is constructed,
 * and only that number decides equality and hashing.
 */
using System;
using DORLABEX.WELSALIO.Interfaces;

namespace DORLABEX.WELSALIO.Data
{
  public class WELSALIOField : IITDSField
  {
    #region Constructors

    public WELSALIOField(string name, string caption, Type type, string webIceName = null, bool onlyWebICE = false, bool presentable = true)
    {
      Name     = name;
      Caption  = caption;
      Type     = type;
      WebICEName = webIceName;
      OnlyWebICE = onlyWebICE;
      Presentable = presentable;
    }

    #endregion

    #region Properties

    public String Name { get; private set; }

    public String Caption { get; private set; }

    public Type Type { get; private set; }

    public String WebICEName { get; private set; }

    public bool OnlyWebICE { get; private set; }

    public bool Presentable { get; private set; }

    #endregion

    #region Public Methods

    public override int GetHashCode()
    {
      return myOrdinal.GetHashCode();
    }

    public override bool Equals(object obj)
    {
      // Two instances are equal only if they are the same construction, because each one takes its
      // own number. Two fields built with identical Name, Caption and Type still compare unequal,
      // and their hash codes normally differ.
      return obj is WELSALIOField && myOrdinal == ((WELSALIOField)obj).myOrdinal;
    }

    public override string ToString()
    {
      return Name;
    }

    #endregion

    #region Fields

    //incrementing ordinal
    private static int ourNextOrdinal = 1;

    //IceField number
    private readonly int myOrdinal = ourNextOrdinal++;

    #endregion

  }
}
