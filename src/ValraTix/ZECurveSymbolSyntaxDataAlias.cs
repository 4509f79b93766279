using System.Collections.Generic;

namespace ValraTix
{
    /*
     * This class represents a hidden curve for which only the symbol/name is known, and not the specific product.
     */
    public abstract class ZECurveSymbolSyntaxDataAlias : ZEAttributeBasedAlias, GarnoTo
	{
		private string myCurveName;

		/// <summary>
		/// Only the curve name attribute is kept; every other attribute of the source alias is
		/// dropped.
		/// </summary>
		protected internal ZECurveSymbolSyntaxDataAlias(ZECurveAlias zeAttributeBasedAlias) : base((ZEAttributeBasedAlias)zeAttributeBasedAlias)
		{
			// The name is taken from SymbolName before the attributes are narrowed.
			myCurveName = zeAttributeBasedAlias.SymbolName;
			Dictionary<LabelValue, string> attributeValueMap = new Dictionary<LabelValue, string>();
			attributeValueMap.Add(ZECurveAlias.CURVE_NAME, Attributes[ZECurveAlias.CURVE_NAME]);
			Attributes = attributeValueMap;
		}

		public bool IsInvisible
		{
			get
			{
				// Aliases of this type are always invisible.
				return true;
			}
		}

		public virtual string CurveName
		{
			get
			{
				return myCurveName;
			}
		}
	}
}
