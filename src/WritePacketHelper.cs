/*
 * Builds an outgoing packet in a fixed 1024-byte buffer. Each Add passes the buffer, the current
 * offset, the protocol byte, a format and values to Connector.WritePacket, then stores the
 * returned offset. Later Adds therefore append, and Send hands the buffer to Connector.
 */
using MiroZa;

public class WritePacketHelper
{
    public const int c_Send_Buffer_Size = 1024; 

    int _offset;
    byte _sendProtocol;
    byte[] _sendBuffer = new byte[ c_Send_Buffer_Size ];
    string _format = string.Empty;

    
    public WritePacketHelper(byte sendProtocol, string format)
    {
        _offset = 0;
        _sendProtocol = sendProtocol;
        _format = format;
    }

    public WritePacketHelper(byte sendProtocol)
    {
        _offset = 0;
        _sendProtocol = sendProtocol;
        _format = string.Empty;
    }

    public WritePacketHelper()
    {
        _offset = 0;
        _sendProtocol = 0;
        _format = string.Empty;
    }

    public byte[] SendBuffer { get { return _sendBuffer; } }
    public int Offset { get { return _offset; } }

    public void Protocol(byte sendProtocol, string format)
    {
        _sendProtocol = sendProtocol;
        _format = format;
    }

    public void Protocol(byte sendProtocol)
    {
        _sendProtocol = sendProtocol;
    }

    public int Add(byte sendProtocol, string format, params object[] args)
    {
        _sendProtocol = sendProtocol;
        _format = format;

        _offset = Connector.Instance.WritePacket(_sendBuffer, _offset, _sendProtocol, _format, args);

        return _offset;
    }

    /// <summary>
    /// The format set here is kept, so later Add calls with only values reuse it.
    /// </summary>
    public int Add(string format, params object[] args)
    {
        _format = format;
        _offset = Connector.Instance.WritePacket(_sendBuffer, _offset, _sendProtocol, _format, args);
        return _offset;
    }

    public int Add(params object[] args)
    {
        _offset = Connector.Instance.WritePacket(_sendBuffer, _offset, _sendProtocol, _format, args);
        return _offset;
    }

    public void Send()
    {
        // The length passed is _offset + 1, cast to ushort.
        Connector.Instance.DoSend(_sendBuffer, (ushort)(_offset + 1));
    }
}
