/*
 * Lets callers attach and detach quote handlers with + and -; each operator edits the protected
 * event and returns the same provider, so provider += handler leaves the variable unchanged, and a
 * null provider throws.
 */
using DORLABEX.Recognition.Context.Entities;

namespace DORLABEX.Recognition.Data
{
	public delegate void QuotesReceivedDelegate(object sender, QuoteMessage arg);
	public abstract class QuoteMessageProvider
	{
		public static QuoteMessageProvider operator +(QuoteMessageProvider left, QuotesReceivedDelegate right)
		{
			left.OnQuotesReceived += right;
			return left;
		}

		public static QuoteMessageProvider operator -(QuoteMessageProvider left, QuotesReceivedDelegate right)
		{
			left.OnQuotesReceived -= right;
			return left;
		}

		protected abstract event QuotesReceivedDelegate OnQuotesReceived;
	}
}
