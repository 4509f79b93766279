/*
 * A Recognition fixed to RecognitionType.Ask, built from a quote message.
 */
namespace DORLABEX.Recognition.Context.Entities {
    public class Ask : Recognition {
        public Ask(QuoteMessage message) :
            base(RecognitionType.Ask, message) {
        }
    }
}
