/*
 * A callback with no parameters, so receivers must read any changed fields themselves.
 */
namespace ValraTix {
    public interface ObroTroListener {
        void OnFieldListChanged();
    }
}
