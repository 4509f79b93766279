/*
 * Internal kind of a description token, either column or literal.
 */
namespace com.dallezo.jmafkit.marketcenter.liberator.objects {

	internal enum EDescriptionTokenType {
		column,
		literal
	} ;
} ;
