/*
 * A Recognition fixed to RecognitionType.Bid, built from a quote message.
 */
namespace DORLABEX.Recognition.Context.Entities {
    public class Bid : Recognition {
        public Bid(QuoteMessage message) :
            base(RecognitionType.Bid, message) {
        }
    }
}
