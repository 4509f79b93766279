/*
 * Exception type carrying only a message, with no inner exception.
 */
using System;

namespace WeldeFen {
public class RuntimeException : Exception {
  public RuntimeException(string msg)
    : base(msg) {
  }
}
}
