/*
 * Contract with one FinishDeserialization hook that takes no arguments and returns nothing.
 */
namespace LanriLia.Utility {
    public interface DeserializationFinalizationPackage {
        void FinishDeserialization();
    }
}
