/*
 * Maintains one TCP connection to a lobby or game server and turns its byte stream into framed
 * messages for registered handlers. InitConnector, ConnectLobby and ConnectGame each create the
 * static instance and run Init, which binds the send and receive helpers to it and rebuilds the
 * 256-slot handler table. Socket callbacks run DoRead, which splits frames made of a 2-byte
 * little-endian total length, a type byte and a payload, and queues only types that have a
 * handler. The caller then drains the queues with UpdateRecvProcs followed by ExcuteRecvProcs.
 * WritePacket and ReadPacket encode and decode payloads from a format string, and DoSend writes
 * finished frames. Socket state, queues and the handler table are all guarded by one lock.
 */
using System;
using System.Collections;
using System.Net.Sockets;
using System.Text;
using System.IO;
using System.Collections.Generic;

namespace MiroZa
{
    /// <summary>
    /// Each connector owns its own TcpClient, buffers and queues; the static instance points at
    /// whichever connector was created last.
    /// </summary>
    public class Connector
    {
        /// <summary>
        /// Handlers receive only the payload bytes, because DoRead has already stripped the 3-byte
        /// header.
        /// </summary>
        public delegate void ProcessCommand(byte[] packetData);
        public delegate void ProcessCommandEnd();

        private const int c_Max_String_Size = 512;
        /// <summary>
        /// This is also the largest frame DoRead accepts; a declared length above it disconnects,
        /// since such a frame could never fit in the buffer.
        /// </summary>
        private const int c_Read_Buffer_Size = 8000;
        private const int c_Packet_Queue = 1024;
        /// <summary>
        /// There is one slot per possible type byte, so indexing by any received type byte stays in
        /// range.
        /// </summary>
        private const int c_RecvProcs = 256;
        private TcpClient _tcpClient = null;
        /// <summary>
        /// Monitor locks are reentrant, so code that already holds this lock can call Disconnect,
        /// or a handler that locks it again, on the same thread.
        /// </summary>
        private object thisLock = new object();
        /// <summary>
        /// Counts received bytes not yet parsed; between reads these bytes are always kept at the
        /// front of _readBuffer.
        /// </summary>
        private int _readSize = 0;
        private byte[] _readBuffer = new byte[c_Read_Buffer_Size];
        internal bool _bConnect = false;
        internal bool _bDoRead_Failed = false;
        internal bool _bShow_DoRead_Fail = false;
        /// <summary>
        /// DoRead fills this queue on socket threads and UpdateRecvProcs drains it; the number is
        /// an initial capacity, not a limit.
        /// </summary>
        private Queue _qRecvPacket = new Queue(c_Packet_Queue);
        private ProcessCommand[] _recvProcs = new ProcessCommand[c_RecvProcs];
        private bool[] _isRecvProcs = new bool[c_RecvProcs];
        /// <summary>
        /// Holds the messages UpdateRecvProcs deferred for ExcuteRecvProcs; ClearPacketQueue does
        /// not empty this queue.
        /// </summary>
        private Queue _qRecvExcutePacket = new Queue(c_Packet_Queue);

        internal string _connectMsg = string.Empty;
        internal string _debugMsg = string.Empty;

        static Connector s_this = null;

        public static Connector Instance { get { return s_this; } }

        public static void InitConnector()
        {
            s_this = new Connector();
            Instance.Init();
        }

        public static void ConnectLobby()
        {
            // Instance returns the new lobby connector from here on, and the result of the connect
            // attempt arrives later in OnConnect.
            s_this = new ConnectorLobby();
            Instance.Init();
            Instance._ConnectAsync(ConnectInfo.s_szLobbyServerIP, ConnectInfo.c_LobbyServer_Port);
        }

        public static void ConnectGame()
        {
            // Follows the same sequence as ConnectLobby, but the host and port come from the
            // account manager's current game server.
            s_this = new ConnectorGame();
            Instance.Init();
            Instance._ConnectAsync(SelsaLia.AccountManager.instance.currentGameServer, SelsaLia.AccountManager.instance.currentGameServerPort);
        }

        public Queue QRecvPacket { get { return _qRecvPacket; } }
        public bool[] IsRecvProcs { get { return _isRecvProcs; } }
        public bool IsConnected { get { return _bConnect; } }
        public String ConnectMsg { get { return _connectMsg; } }
        public String DebugMsg { get { return _debugMsg; } }

        /// <summary>
        /// static class constructor
        /// 
        /// 객체(인스턴스) 생성
        /// </summary>
        public static void Create_Instance()
        {
            // Unlike InitConnector, keeps an existing instance, so repeated calls create nothing
            // new.
            if (null != s_this) return;

            s_this = new Connector();
            s_this.Init();
        }

        /// <summary>
        /// static class destructor
        /// 
        /// 객체(인스턴스) 해제
        /// </summary>
        public static void Release_Instance()
        {
            if (null == s_this) return;

            // Only drops the static reference; no socket is closed here, so call Disconnect first
            // if a connection is open.
            s_this = null;
        }

        /// <summary>
        /// 패킷(Queue)에 적재된 데이터를 모두 지운다
        /// </summary>
        public void ClearPacketQueue()
        {
            lock (thisLock) {
                if (0 < _qRecvPacket.Count)
                    _qRecvPacket.Clear();
            }
        }

        // 초기화
        public void Init()
        {
            // Runs under the lock so that no DoRead callback can queue a message while the helpers
            // are rebound and the handler table is reset.
            lock (thisLock)
            {
                // send
                Network_Send.Instance.Init(this);

                // recv
                Network_Recv.Instance.Init(this);

                InitRecvProcs();

                _qRecvPacket.Clear();
            }
        }

        /// <summary>
        /// 프로토콜(서버) 데이터를 수신후 처리할 Handler(function pointer) 초기화
        /// </summary>
        internal void InitRecvProcs()
        {
            lock (thisLock)
            {
                // With both arrays cleared, DoRead drops every type until a handler is registered
                // again through AssignRecvProc.
                for (int i = 0; i < c_RecvProcs; i++)
                {
                    _isRecvProcs[i] = false;
                    _recvProcs[i] = null;
                }
            }

            // Runs after the table is emptied, so anything it registers is not wiped by the loop
            // above.
            Network_Recv.Instance.InitRecvProcs();
        }

        /// <summary>
        /// 프로토콜(서버) 데이터를 수신후 처리할 Handler(function pointer)를 등록
        /// </summary>
        /// <param name="eProtocol">프로토콜</param>
        /// <param name="recvProc">함수 포인터</param>
        internal void AssignRecvProc(G2C_PROTOCOL eProtocol, ProcessCommand recvProc)
        {
            lock (thisLock)
            {
                // The protocol value is cast to byte to pick one of the 256 slots; registering the
                // same protocol twice keeps only the last handler.
                _recvProcs[(byte)eProtocol] = recvProc;
                _isRecvProcs[(byte)eProtocol] = true;
            }
        }

        internal void _ConnectAsync(string ip, int portNum)
        {
            try
            {
                lock (thisLock)
                {
                    // Creates a fresh client for each attempt. NoDelay turns off Nagle batching so
                    // small frames go out at once, and the connect result is delivered to
                    // OnConnect on a callback thread.
                    _tcpClient = new TcpClient();
                    _tcpClient.NoDelay = true;
                    _tcpClient.BeginConnect(ip, portNum, OnConnect, null);
                }
            }
            catch (SocketException)
            {
            }
            finally {}
        }

        // 게임 서버 연결 (online)
        internal void _Connect(string ip, int portNum)
        {
            try {
                lock (thisLock)
                {
                    // This constructor connects synchronously and blocks the caller until it
                    // succeeds or throws; the receive loop starts right after.
                    _tcpClient = new TcpClient(ip, portNum);
                    _tcpClient.NoDelay = true;
                    _tcpClient.GetStream().BeginRead(_readBuffer, _readSize, c_Read_Buffer_Size, DoRead, null);

                    _bConnect = true;
                    _connectMsg = "Connected";
                }
            }
            catch (SocketException)
            {
            }
            finally { }
        }

        public virtual void OnConnect(IAsyncResult ar)
        {
            try {
                lock (thisLock) {
                    // EndConnect throws if the connection failed, which jumps to the catch block
                    // and leaves _bConnect false for the subclass checks.
                    _tcpClient.EndConnect(ar);
                    // Starts the receive loop at offset _readSize, which is 0 on a fresh
                    // connector; DoRead re-arms the read after each completion.
                    _tcpClient.GetStream().BeginRead(_readBuffer, _readSize, c_Read_Buffer_Size, DoRead, null);
                    _bConnect = true;
                    _connectMsg = "Connected";
                }
            }
            catch (Exception e)
            {
                _bConnect = false;
                _connectMsg = "Connect Failed";
                _debugMsg = String.Format("## OnConnect [{0}] : {1}", e.GetType().Name, e.Message);
                _G_Connect_Socket_Fail();
            }
        }

        void _G_Connect_Socket_Fail()
        {
        }

        /// <summary>
        /// 서버 접속 종료
        /// </summary>
        public void Disconnect()
        {
            // _tcpClient must already exist, so a connect call has to have run first. _bConnect is
            // cleared before closing so that pending read and write callbacks return without
            // touching the closed stream.
            lock (thisLock)
            {
                _bConnect = false;

                if (_tcpClient.Connected)
                    _tcpClient.GetStream().Close();
                _tcpClient.Close();

                _connectMsg = "Disconnected";
            }
        }

        public virtual void OnDisconnect()
        {
            lock (thisLock)
            {
                // The base version only disconnects; the lobby and game subclasses override it to
                // also notify Network_Recv.
                Disconnect();
            }
        }

        /// <summary>
        /// 패킷(서버) 데이터를 분석한다
        /// </summary>
        /// <param name="ar">IAsyncResult</param>
        private void DoRead(IAsyncResult ar)
        {
            lock (thisLock)
            {
                // A read that completes after Disconnect is ignored here rather than passed to
                // EndRead.
                if (!_bConnect)
                    return;

                //Monitoring
                _bDoRead_Failed = false;
                try
                {
                    // EndRead returns how many new bytes landed after the unparsed ones. A result
                    // of 0 means the peer closed, and that goes through virtual OnDisconnect so
                    // subclasses are notified.
                    int bytes = _tcpClient.GetStream().EndRead(ar);

                    // Test for zero bytes. If zero bytes available, then the connection has been closed by the other side.
                    if (bytes < 1)
                    {
                        // The connection has been closed.
                        OnDisconnect();
                        return;
                    }

                    _readSize += bytes;

                    // The reader walks the buffer from the front, where the unparsed bytes start;
                    // nPacketOffset keeps the total so the leftover bytes can be located
                    // afterwards.
                    MemoryStream ms = new MemoryStream(_readBuffer);
                    BinaryReader br = new BinaryReader(ms);

                    ushort nPacketSize = 0;
                    byte bPacketType = 0;
                    byte[] bPacketData;
                    int nPacketOffset = _readSize;

                    while (true)
                    {
                        // Fewer than 3 bytes cannot yet hold a length and a type, so the loop
                        // waits for more.
                        if (_readSize < 3) break; // Exception: Protocol Size >= 3;

                        // The length counts the whole frame, header included.
                        nPacketSize = br.ReadUInt16();
                        // On a partial frame, stops and keeps the bytes; if the declared length
                        // could never fit in the buffer, drops the connection instead.
                        if (_readSize < nPacketSize)
                        {
                            if (nPacketSize > c_Read_Buffer_Size)
                            {
                                Disconnect();
                                return;
                            }
                            break; // packet not full...
                        }

                        // A length below 3 does not cover its own header and is treated as a
                        // broken stream.
                        if (nPacketSize < 3)
                        {
                            Disconnect();
                            return;
                        }
                        bPacketType = br.ReadByte();
                        bPacketData = br.ReadBytes(nPacketSize - 3);

                        // A frame whose type has no registered handler is consumed but not queued.
                        if (_isRecvProcs[bPacketType])
                        {
                            NetMessage message = new NetMessage(bPacketType, bPacketData);
                            _qRecvPacket.Enqueue(message);
                        }

                        // Example: 10 bytes holding a 6-byte frame plus 4 bytes of the next frame
                        // leave _readSize at 4 and exit the loop.
                        _readSize -= nPacketSize;
                    }

                    // Copies the unparsed tail, which starts at total minus leftover, to the
                    // front; in the example the 4 bytes at index 6 move to index 0.
                    ms.Seek(0, SeekOrigin.Begin);
                    ms.Write(_readBuffer, nPacketOffset - _readSize, _readSize);

                    br.Close();
                    ms.Close();

                    // The next read appends after the leftover bytes and may only fill the
                    // remaining space.
                    _tcpClient.GetStream().BeginRead(_readBuffer, _readSize, c_Read_Buffer_Size - _readSize, DoRead, null);
                }
                catch (System.IO.IOException e)
                {
                    String error = String.Format("## DoRead [{0}] : {1}", e.GetType().Name, e.ToString());
                    // Every read or parse error sets the flag that OnUpdate_DoRead_Fail reports
                    // and drops the connection.
                    _bDoRead_Failed = true;
                    Disconnect();
                }
                catch (System.ObjectDisposedException e)
                {
                    //Monitoring
                    _debugMsg = String.Format("## DoRead [{0}] : {1}", "1", e.Message);
                    _bDoRead_Failed = true;
                    Disconnect();
                }
                catch (System.ArgumentOutOfRangeException e)
                {
                    //Monitoring
                    _debugMsg = String.Format("## DoRead [{0}] : {1}", "2", e.Message);
                    _bDoRead_Failed = true;
                    Disconnect();
                }
                catch (System.ArgumentNullException e)
                {
                    //Monitoring
                    _debugMsg = String.Format("## DoRead [{0}] : {1}", "3", e.Message);
                    _bDoRead_Failed = true;
                    Disconnect();
                }
                catch (System.ArgumentException e)
                {
                    //Monitoring
                    _debugMsg = String.Format("## DoRead [{0}] : {1}", "4", e.Message);
                    _bDoRead_Failed = true;
                    Disconnect();
                }
                catch
                {
                    //Monitoring
                    _debugMsg = String.Format("## DoRead [{0}] : {1}", "99", string.Empty);
                    _bDoRead_Failed = true;
                    Disconnect();
                }
            }
        }

        /// <summary>
        /// Polled to learn whether the last read ended in an error; the flag stays set until
        /// _Goto_Title_Scene or the next DoRead clears it.
        /// </summary>
        internal bool OnUpdate_DoRead_Fail()
        {
            if (_bDoRead_Failed == false)
                return false;

            return true;
        }

        void _Goto_Title_Scene(bool bYesNo)
        {
            _bDoRead_Failed = false;
            _bShow_DoRead_Fail = false;
        }
        
        /// <summary>
        /// 패킷(클라이언트) 데이터를 서버로 전송한다
        /// </summary>
        /// <param name="packet">패킷 데이터</param>
        /// <param name="count">패킷 용량</param>
        internal void DoSend(byte[] packet, int count)
        {
            lock(thisLock) {
                // A frame sent while disconnected is dropped silently, with no error returned to
                // the caller.
                if (!_bConnect) return;
                if (!_tcpClient.Connected) return;
            
                // Only the first count bytes of packet are written; DoSend_Callback completes the
                // write.
                _tcpClient.GetStream().BeginWrite(packet, 0, count, DoSend_Callback, null);
            }
        }

        private void DoSend_Callback(IAsyncResult rt)
        {
            lock (thisLock) {
                if (!_bConnect) return;
                // Skips EndWrite once the connection has been torn down.
                if (!_tcpClient.Connected) return;

                _tcpClient.GetStream().EndWrite(rt);
            }
        }

        /// <summary>
        /// 클라이언트에서 서버로부터 수신받은 패킷들을 처리한다
        /// </summary>
        public void UpdateRecvProcs(ref List<byte> waitProtocol)
        {
            lock (thisLock)
            {
                if (0 >= _qRecvPacket.Count) {
                    return;
                }

                // The count is taken once, so the loop handles exactly the messages that were
                // queued when it started.
                int count = _qRecvPacket.Count;
                for (int i = 0; i < count; i++)
                {
                    NetMessage message = (NetMessage)_qRecvPacket.Dequeue();

                    // Types 12 and 26 run their handlers immediately; every other type moves to
                    // the second queue in arrival order for ExcuteRecvProcs.
                    if ((int)message.packetType == 12 ||
                        (int)message.packetType == 26)
                    {
                        if (null != _recvProcs[(int)message.packetType])
                        {
                            // Handlers run while the lock is held, so a handler that blocks also
                            // blocks DoRead and DoSend.
                            _recvProcs[(int)message.packetType](message.packetData);
                            // List.Remove drops only the first matching entry, so a type listed
                            // twice needs two messages before it is cleared.
                            if (waitProtocol.Contains(message.packetType) == true)
                                waitProtocol.Remove(message.packetType);
                        }
                    }
                    else {
                        _qRecvExcutePacket.Enqueue(message);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the messages that UpdateRecvProcs deferred; a message whose handler was cleared
        /// after it was queued is discarded.
        /// </summary>
        public void ExcuteRecvProcs(ref List<byte> waitProtocol)
        {
            lock (thisLock) {
                if (0 >= _qRecvExcutePacket.Count)
                    return;
                int count = _qRecvExcutePacket.Count;
                for (int i = 0; i < count; i++)
                {
                    NetMessage message = (NetMessage)_qRecvExcutePacket.Dequeue();

                    if (null != _recvProcs[(int)message.packetType])
                    {
                        _recvProcs[(int)message.packetType](message.packetData);
                        if (waitProtocol.Contains(message.packetType) == true)
                            waitProtocol.Remove(message.packetType);
                    }
                }
            }
        }

        // 메모리 스트림에 패킷 데이터를 적재시킨다
        internal int WritePacket(byte[] packet, int offset, byte type, string format, params object[] args)
        {
            // Writes straight into the caller's array; the stream cannot grow, so writing past the
            // end of the array throws.
            MemoryStream ms = new MemoryStream(packet);
            BinaryWriter bw = new BinaryWriter(ms);

            ushort size = 0;

            // Offset 0 starts a new frame: bytes 0 and 1 reserve the length, byte 2 takes the
            // type, and data begins at 3. Any other offset appends to a frame whose last written
            // byte is at offset.
            if (0 == offset)
            {
                size = 3;
                bw.Seek(2, SeekOrigin.Begin);
                bw.Write(type);
            }
            else
            {
                size = (ushort)(offset + 1); //data (no header!)
                bw.Seek(offset + 1, SeekOrigin.Begin);
            }

            byte[] str_buf = new byte[c_Max_String_Size];
            string str = string.Empty;

            int argCount = 0;
            // Format codes are b byte, w UInt16, d Int32, D and I Int64, s UTF-16 string with a
            // 2-byte zero terminator, and m raw bytes. Each code consumes the next arg, which must
            // be boxed as exactly that type or the unboxing cast throws.
            foreach (char x in format)
            {
                if (x.Equals('b') || x.Equals('B'))
                {
                    bw.Write((byte)args[argCount++]);
                    size++;
                }
                else if (x.Equals('w') || x.Equals('W'))
                {
                    bw.Write((UInt16)args[argCount++]);
                    size += 2;
                }
                else if (x.Equals('D'))
                {
                    bw.Write((Int64)args[argCount++]);
                    size += 8;
                }
                else if (x.Equals('d'))
                {
                    bw.Write((Int32)args[argCount++]);
                    size += 4;
                }
                else if (x.Equals('I'))
                {
                    bw.Write((Int64)args[argCount++]);
                    size += 8;
                }
                else if (x.Equals('s') || x.Equals('S')) //char array
                {
                    str = (string)args[argCount++];
                    // A string longer than 255 characters plus its terminator does not fit in the
                    // 512-byte scratch buffer.
                    Encoding.Unicode.GetBytes(str, 0, str.Length, str_buf, 0);
                    str_buf[(str.Length * 2)] = 0; str_buf[(str.Length * 2) + 1] = 0; // null
                    bw.Write(str_buf, 0, (str.Length * 2 + 2));
                    size += (UInt16)(str.Length * 2 + 2);
                }
                else if (x.Equals('m') || x.Equals('M'))
                {
                    byte[] bytes = (byte[])args[argCount++];
                    bw.Write(bytes);
                    size += (UInt16)bytes.Length;
                }
                else if (x.Equals(' '))
                {
                    continue;
                }
                else if (x.Equals('\0'))
                {
                    break;
                }
                else
                {
                    // An unknown code returns 0 without updating the length field, leaving
                    // whatever was already written in the array.
                    bw.Close();
                    ms.Close();
                    return 0;
                }
            }

            // The length is rewritten on every call, so after appends it covers the whole frame.
            bw.Seek(0, SeekOrigin.Begin);
            bw.Write(size);

            bw.Close();
            ms.Close();

            // Returns the index of the last byte written. Example: a new frame with one byte ends
            // at size 4 and returns 3; passing 3 as offset with a UInt16 writes at index 4, sets
            // the length to 6 and returns 5.
            return size - 1;
        }

        // 메모리 스트림으로부터 패킷 데이터를 추출한다
        internal int ReadPacket(byte[] packet, int offset, string format, ref object[] args)
        {
            MemoryStream ms = new MemoryStream(packet);
            // Unicode encoding makes ReadChar take one 2-byte UTF-16 unit, matching the strings
            // WritePacket emits.
            BinaryReader br = new BinaryReader(ms, Encoding.Unicode);

            // offset starts at the caller's position and advances with each field, so it can be
            // returned as the position after the last field.
            if (offset != 0)
                br.BaseStream.Seek((long)offset, SeekOrigin.Begin);

            int size = 0;
            char[] char_buf = new char[c_Max_String_Size];
            string str = null;

            int argCount = 0;
            foreach (char x in format)
            {
                if (x.Equals('b') || x.Equals('B'))
                {
                    args[argCount++] = br.ReadByte();
                    offset++;
                }
                else if (x.Equals('w') || x.Equals('W'))
                {
                    args[argCount++] = br.ReadUInt16();
                    offset += 2;
                }
                else if (x.Equals('D'))
                {
                    args[argCount++] = br.ReadInt64();
                    offset += 8;
                }
                else if (x.Equals('d'))
                {
                    args[argCount++] = br.ReadInt32();
                    offset += 4;
                }
                else if (x.Equals('I'))
                {
                    args[argCount++] = br.ReadInt64();
                    offset += 8;
                }
                else if (x.Equals('s') || x.Equals('S'))
                {
                    size = 0;
                    while (true)
                    {
                        // The buffer doubles when full, so strings longer than 512 characters are
                        // still read.
                        if (size >= char_buf.Length)
                            Array.Resize(ref char_buf, char_buf.Length * 2);

                        char_buf[size] = br.ReadChar();
                        
                        if (char_buf[size].Equals('\0'))
                        {
                            str = new string(char_buf, 0, size);
                            args[argCount++] = str;
                            str = null;
                            char_buf = new char[c_Max_String_Size];
                            break;
                        }

                        size++;
                    }
                    // Skips the characters plus their 2-byte terminator and re-seeks, keeping the
                    // stream position equal to offset.
                    offset += size * 2 + 2;
                    br.BaseStream.Seek((long)offset, SeekOrigin.Begin);
                }
                else if (x.Equals('m') || x.Equals('M'))
                {
                    // The left index is evaluated before the right side, so args[n] receives the
                    // bytes and args[n+1] must already hold the length; argCount ends past both.
                    // Example: args {null, 16} with format m reads 16 bytes into args[0].
                    args[argCount++] = br.ReadBytes(Convert.ToInt32(args[argCount++]));
                    // Advances by the number of bytes actually read, which can be fewer than
                    // requested at the end of the array.
                    offset += ((byte[])args[argCount-2]).Length;
                }
                else if (x.Equals(' '))
                {
                    continue;
                }
                else if (x.Equals('\0'))
                {
                    break;
                }
                else
                {
                    br.Close();
                    ms.Close();
                    return 0;
                }
            }

            br.Close();
            ms.Close();

            return offset;
        }

        public static string ToIPString(int nIP)
        {
            int temp1 = (nIP >> 24) & 0x000000FF;
            int temp2 = (nIP >> 16) & 0x000000FF;
            int temp3 = (nIP >> 8 ) & 0x000000FF;
            int temp4 = (nIP      ) & 0x000000FF;
            
            return String.Format("{0}.{1}.{2}.{3}", temp4, temp3, temp2, temp1);
        }
    }

    public class ConnectorLobby : Connector
    {
        public ConnectorLobby() { }
        /// <summary>
        /// Runs on the connect callback thread; the lobby notification goes out only when the base
        /// call left _bConnect true.
        /// </summary>
        public override void OnConnect(IAsyncResult ar)
        {
            base.OnConnect(ar);
            // 연결 성공시 바로 접속 패킷 보냄
            if (_bConnect)
            {
                Network_Recv.Instance.OnConnectLobbyServer();
            }
        }

        /// <summary>
        /// Closes the socket before notifying Network_Recv, so the notification sees IsConnected
        /// already false.
        /// </summary>
        public override void OnDisconnect()
        {
            Disconnect();

            Network_Recv.Instance.OnDisconnectLobbyServer();
        }
    }
    public class ConnectorGame : Connector
    {
        public ConnectorGame() { }
        /// <summary>
        /// Follows the same pattern as the lobby connector but notifies the game-server handlers.
        /// </summary>
        public override void OnConnect(IAsyncResult ar)
        {
            base.OnConnect(ar);
            // 연결 성공시 바로 접속 패킷 보냄
            if (_bConnect)
            {
                Network_Recv.Instance.OnConnectGameServer();
            }
        }

        /// <summary>
        /// The socket is closed before the game-server disconnect notification, matching the lobby
        /// order.
        /// </summary>
        public override void OnDisconnect()
        {
            Disconnect();
            Network_Recv.Instance.OnDisconnectGameServer();
        }
    }
}
