/*
 * Carries a prepared request packet as request output, handing back the byte array it was given
 * through Packet.
 */
namespace com.dallezo.jmafkit.marketcenter.seriesrequestor
{
    public class BytesRequestOutputData : IRequestOutputData
    {
        private readonly byte[] myPacket;


        public BytesRequestOutputData(byte[] packet)
        {
            myPacket = packet;
        }

        public virtual byte[] Packet
        {
            get { return myPacket; }
        }
    }
}
