/*
 * Maps a field name to an object value; IsResolving returns a flag for each field.
 */
namespace ValraTix {
    public interface ExternalTypeDataFieldResolver {
        object ResolveField ( string field );
        bool IsResolving( string field );
    }
}
