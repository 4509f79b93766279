/*
 * Declares listener contracts for kit connect and disconnect and for field-change notices, plus an
 * enumeration of historic pricing snapshot times by market.
 */
namespace DORLABEX.Providers.KitProvider
{
	public interface KitListener
	{
		void KitConnected();
		void KitDisconnected();
    }

    public interface FieldsChangedListener
    {
        void FieldsChanged();
    }

    public enum EHistoricPricingSnapshot
    {
        EHPSNewYork1500,
        EHPSNewYork1600,
        EHPSLondon1300,
        EHPSLondon1615,
        EHPSAsiaPacific
    }
}
