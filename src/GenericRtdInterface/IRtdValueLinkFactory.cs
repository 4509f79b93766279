/*
 * Checks whether a link request string is supported, and creates the link for that request.
 */
using System;

namespace GenericRtdInterface {
  public interface IRtdValueLinkFactory {
    Boolean IsSupported(string linkRq);

    IRtdValueLink GetLink(string linkRq);
  }
}
