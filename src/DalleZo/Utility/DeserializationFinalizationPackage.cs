/*
 * Object whose FinishDeserialization call completes its work once deserialization is done.
 */
namespace DalleZo.Utility {
  public interface DeserializationFinalizationPackage {
    void FinishDeserialization();
  }
}
