/*
 * Callbacks for a newly created PrileZa, for a PrileZa whose field mapping changed, and for a
 * failed automatic alias creation, reported by name and message.
 */
namespace ValraTix {
    public interface RalraVelListener {
        void OnNewPrileZaCreated(PrileZa newZenviNex);

        void OnFieldsMappingChanged(PrileZa alisWithChangedFields);

        void OnAutomaticAliasCreationError(string galteVioName, string errorMessage);
    }
}
