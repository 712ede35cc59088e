/*
 * Decodes a chat packet into channel, sender and message, read in that order, and passes them to
 * the chat manager.
 */
namespace MiroZa
{
    public partial class Network_Recv
    {
        public void G2C_R_Chat_Packet(byte[] packetData)
        {
            Reset();
            byte channel = ReadByte(packetData);
            string sender = ReadString(packetData);
            string message = ReadString(packetData);
            MonoSingleton<ChatManager>.instance.RecvChat(channel, sender, message, false);
        }
    }
}
