/*
 * Turns a QuoteMessage into recognition field/value pairs by walking two parallel sequences in
 * lockstep. One yields field descriptors whose keys carry the message's Field as a side suffix,
 * and the other yields the message's values in the same order. GetRecognitionValues zips them into
 * a dictionary, and GetRecognitionValue walks the same pairs to find one by display name. Both
 * iterators are lazy, so registry lookups run only as items are pulled.
 */
using System;
using System.Collections.Generic;
using DORLABEX.Recognition.Context.Entities;

namespace DORLABEX.Recognition.Data
{
	public static class Extensions
	{
		internal static IEnumerable<RecognitionRecordField> ToRecognitionRecordFields(
			this QuoteMessage message)
		{
			// Field supplies the side suffix, so with Field "Bid" the keys become "Size.Bid",
			// "SentDate.Bid" and so on. Any key absent from the registry makes the indexer throw
			// KeyNotFoundException when that item is enumerated.
			var field = message.Field;

			yield return RecognitionRecordFieldCollection.GetRecordField($"Value.{field}");
			// MarketID and Symbol are shared keys without a suffix; MarketID pairs with
			// message.Id, the second value yielded below.
			yield return RecognitionRecordFieldCollection.GetRecordField($"MarketID");
			var suffix = $".{field}";
			yield return RecognitionRecordFieldCollection.GetRecordField($"Size{suffix}");
			yield return RecognitionRecordFieldCollection.GetRecordField($"SenderDisplayName{suffix}");
			yield return RecognitionRecordFieldCollection.GetRecordField($"SenderUserName{suffix}");
			yield return RecognitionRecordFieldCollection.GetRecordField($"SenderType{suffix}");
			yield return RecognitionRecordFieldCollection.GetRecordField($"IsIncoming{suffix}");
			yield return RecognitionRecordFieldCollection.GetRecordField($"IsDesk{suffix}");
			yield return RecognitionRecordFieldCollection.GetRecordField($"IsIntercom{suffix}");
			yield return RecognitionRecordFieldCollection.GetRecordField($"ByUser{suffix}");
			yield return RecognitionRecordFieldCollection.GetRecordField($"ByCoworker{suffix}");
			yield return RecognitionRecordFieldCollection.GetRecordField($"Counterparties{suffix}");
			yield return RecognitionRecordFieldCollection.GetRecordField($"SentDate{suffix}");
			yield return RecognitionRecordFieldCollection.GetRecordField($"Symbol");
		}

		/// <summary>
		/// The order here must match ToRecognitionRecordFields item for item; inserting or moving a
		/// value shifts every later pairing.
		/// </summary>
		internal static IEnumerable<object> ToFieldValues(this QuoteMessage message)
		{
			yield return message.Value;
			yield return message.Id;
			yield return message.Size;
			yield return message.SenderDisplayName;
			yield return message.SenderUserName;
			yield return message.SenderType;
			yield return message.IsIncoming;
			yield return message.IsDesk;
			yield return message.IsIntercom;
			yield return message.ByUser;
			yield return message.ByCoworker;
			yield return message.Counterparties;
			yield return message.SentDate;
			yield return message.Symbol;
		}

		public static IDictionary<RecognitionRecordField, object> GetRecognitionValues(
			this QuoteMessage message)
		{
			IDictionary<RecognitionRecordField, object> recognitionRecord = new Dictionary<RecognitionRecordField, object>();
			var fields = message.ToRecognitionRecordFields();

			var vaues = message.ToFieldValues().GetEnumerator();

			foreach (var field in fields)
			{
				// Stops at the shorter sequence, so surplus fields are left out of the record.
				if (!vaues.MoveNext())
				{
					break;
				}

				recognitionRecord[field] = vaues.Current;
			}
			
			return recognitionRecord;
		}

		public static object GetRecognitionValue(
			this QuoteMessage message, string field)
		{
			var fields = message.ToRecognitionRecordFields();

			var vaues = message.ToFieldValues().GetEnumerator();

			foreach (var it in fields)
			{
				if (!vaues.MoveNext())
				{
					break;
				}

				// Matches against the display Name, such as "IM Bid Size", not the registry key,
				// and ignores case; null is returned both when nothing matches and when the
				// matched value is null.
				if(string.Equals(field, it.Name, StringComparison.OrdinalIgnoreCase))
				{
					return vaues.Current;
				}
			}

			return null;
		}
	}
}
