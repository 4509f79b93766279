/*
 * Pairs the identifier inputs with the output spec for one request.
 */
namespace DORLABEX.IDAPI.Data {

  public class RequestMessage {

    public IIDAPIIdentifier [] inputList {get; set;}
    public OutputFields outputSpec {get; set;}
  }
}
