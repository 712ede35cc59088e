/*
 * Pairs one packet type byte with its payload; the constructor keeps both references unchanged.
 */
namespace MiroZa
{
    public class NetMessage
    {
        public byte packetType;
        public byte[] packetData;
		
        public NetMessage(byte packetType, byte[] packetData)
        {
            this.packetType = packetType;
            this.packetData = packetData;
        }
    }
}
