/*
 * Delegate type for callbacks that take a single exception argument.
 */
using System;

namespace DalleZo.Utility {
  public delegate void ExceptionListener(Exception e);
}
