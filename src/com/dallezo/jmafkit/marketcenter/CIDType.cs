/*
 * Defines integer codes for correction, cancel and insert records, each in an automatic and a
 * manual form (2 to 7).
 */
namespace com.dallezo.jmafkit.marketcenter {
	internal class CIDType {
		public const int LRT_CIDR_CORRECTION = 2;
		public const int LRT_CIDR_CANCEL = 3;
		public const int LRT_CIDR_INSERT = 4;
		public const int LRT_CIDR_MANUALCORRECTION = 5;
		public const int LRT_CIDR_MANUALCANCEL = 6;
		public const int LRT_CIDR_MANUALINSERT = 7;
	}
}
