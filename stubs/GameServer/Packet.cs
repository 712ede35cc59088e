// Stand-in for the game's servers: the client's frame format (u16 size with the 3-byte header,
// u8 id, then the fields back to back, little-endian; strings in UTF-16LE ending in 00 00).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace GameServer
{
    /// <summary>One frame to send, written field by field as the client's format letters read them.</summary>
    sealed class Packet
    {
        readonly List<byte> m_Bytes = new List<byte> { 0, 0, 0 };
        public Packet(int id) { m_Bytes[2] = (byte)id; }

        public Packet b(int v) { m_Bytes.Add((byte)v); return this; }
        public Packet w(int v) { m_Bytes.AddRange(BitConverter.GetBytes((ushort)v)); return this; }
        public Packet d(int v) { m_Bytes.AddRange(BitConverter.GetBytes(v)); return this; }
        public Packet I(long v) { m_Bytes.AddRange(BitConverter.GetBytes(v)); return this; }
        public Packet s(string v) { m_Bytes.AddRange(Encoding.Unicode.GetBytes(v ?? "")); m_Bytes.Add(0); m_Bytes.Add(0); return this; }

        public byte[] ToArray()
        {
            var a = m_Bytes.ToArray();
            BitConverter.GetBytes((ushort)a.Length).CopyTo(a, 0);
            return a;
        }
    }

    /// <summary>The fields of one received frame, read in order.</summary>
    sealed class Reader
    {
        readonly byte[] m_Data;
        int m_Offset;
        public Reader(byte[] payload) { m_Data = payload; }

        public byte b() => m_Data[m_Offset++];
        public ushort w() { var v = BitConverter.ToUInt16(m_Data, m_Offset); m_Offset += 2; return v; }
        public int d() { var v = BitConverter.ToInt32(m_Data, m_Offset); m_Offset += 4; return v; }
        public long I() { var v = BitConverter.ToInt64(m_Data, m_Offset); m_Offset += 8; return v; }
        public string s()
        {
            int start = m_Offset;
            while (m_Offset + 1 < m_Data.Length && (m_Data[m_Offset] != 0 || m_Data[m_Offset + 1] != 0)) m_Offset += 2;
            string v = Encoding.Unicode.GetString(m_Data, start, m_Offset - start);
            m_Offset = Math.Min(m_Offset + 2, m_Data.Length);
            return v;
        }
    }

    /// <summary>A client's TCP connection: reads whole frames, writes frames.</summary>
    sealed class Connection
    {
        readonly TcpClient m_Client;
        readonly NetworkStream m_Stream;
        readonly object m_Lock = new object();
        public Connection(TcpClient client) { m_Client = client; m_Stream = client.GetStream(); }

        public string remote => m_Client.Client.RemoteEndPoint?.ToString();

        /// <summary>The next frame's id and payload; null when the client has gone.</summary>
        public (int id, byte[] payload)? Read()
        {
            var header = new byte[3];
            if (!Fill(header)) return null;
            int size = BitConverter.ToUInt16(header, 0);
            if (size < 3) return null;
            var payload = new byte[size - 3];
            if (!Fill(payload)) return null;
            Admin.Hold();   // a pause (Admin.cs): the frame waits until it ends
            return (header[2], payload);
        }

        bool Fill(byte[] buffer)
        {
            int got = 0;
            try
            {
                while (got < buffer.Length)
                {
                    int n = m_Stream.Read(buffer, got, buffer.Length - got);
                    if (n == 0) return false;
                    got += n;
                }
                return true;
            }
            catch (IOException) { return false; }
            catch (ObjectDisposedException) { return false; }
        }

        public void Send(Packet p)
        {
            var bytes = p.ToArray();
            lock (m_Lock)
            {
                try { m_Stream.Write(bytes, 0, bytes.Length); }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
            }
        }

        public void Close() => m_Client.Close();
    }
}
