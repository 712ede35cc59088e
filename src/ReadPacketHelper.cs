/*
 * Reads typed fields from packet bytes using a format string. Set builds a slot array of default
 * typed values from the format. Read asks Connector to fill those slots starting at the current
 * offset, and moves the offset forward. The Data_ accessors then return the slots in format order.
 * A helper built from a previous one continues at that helper's offset, so one packet can be read
 * in successive formats.
 */
using System;
using MiroZa;

public class ReadPacketHelper
{
    byte[] _rPacketData;
    int _offset;
    int _read_index;
    object[] _objs;
    string _format = string.Empty; // b: byte, w: word, s: string, D: int64, d: int32, I: int64

	public ReadPacketHelper()
    {
        _rPacketData = null;
        _offset = 0;
		_format = string.Empty;
        _objs = null;
        _read_index = 0;

    }

    public ReadPacketHelper(byte[] packetData, int offset, string format, bool bRead = false)
    {
        Set(packetData, offset, format);
        if (bRead)
        {
            Read();
        }
    }

    public ReadPacketHelper(ReadPacketHelper read_prev, string format, bool bRead = false)
    {
        Set(read_prev._rPacketData, read_prev._offset, format);
        if (bRead)
        {
            Read();
        }
    }

    public byte[] PacketData { get { return _rPacketData; } }
    public int Offset { get { return _offset; } }
    public object[] Objs { get { return _objs; } }

    /// <summary>
    /// Each accessor unboxes the next slot. It throws if the slot's type differs from the
    /// accessor's, so calls must follow the format's order and letters.
    /// </summary>
    public byte Data_b() { return (byte)_objs[_read_index++]; }
    public ushort Data_w() { return (ushort)_objs[_read_index++]; }
    public string Data_s() { return (string)_objs[_read_index++]; }
    public Int64 Data_D() { return (Int64)_objs[_read_index++]; }
    public Int32 Data_d() { return (Int32)_objs[_read_index++]; }
	public Int64 Data_I(){ return (Int64)_objs[_read_index++];}

    public void Set(byte[] packetData, int offset, string format)
    {
        _rPacketData = packetData;
        _offset = offset;
        _format = format;
        _objs = FormatToObjects(_format);
        _read_index = 0;
    }

    public void Set(ReadPacketHelper read_prev, string format)
    {
        _rPacketData = read_prev._rPacketData;
        _offset = read_prev._offset;
        _format = format;
        _objs = FormatToObjects(_format);
        _read_index = 0;
    }

    /// <summary>
    /// Resets the accessor index, so after Read the values are taken again from the first slot.
    /// </summary>
    public int Read()
    {
        _read_index = 0;
        _offset = Connector.Instance.ReadPacket(_rPacketData, _offset, _format, ref _objs);
        return _offset;
    }

    /// <summary>
    /// Passes when the bytes left after the offset are at least the format's byte size. Each 's'
    /// counts as s_size_add bytes.
    /// </summary>
    public bool IsCorrectSize(int s_size_add)
    {
        int packetSize = _rPacketData.Length - _offset;
        int formatSize = CalcFormatSize(_format, s_size_add);
        return (packetSize >= formatSize);
    }

    public string ToLog(int s_size_add)
    {
        int packetSize = _rPacketData.Length - _offset;
        int formatSize = CalcFormatSize(_format, s_size_add);
        return string.Format("full_{0}  off_{1}  packet_{2}  syms_{3}  [{4}]", _rPacketData.Length, _offset, packetSize, formatSize, (packetSize >= formatSize));
    }


    /// <summary>
    /// The array length equals the format length, and unknown letters fill nothing. "bdX" gives a
    /// zero byte, a zero Int32 and a trailing null. A null or empty format gives null.
    /// </summary>
    public static object[] FormatToObjects(string packetFormat)
    {
        if (string.IsNullOrEmpty(packetFormat))
            return null;

        object[] objs = new object[packetFormat.Length];
        int index = 0;
        foreach(char c in packetFormat)
        {
            switch (c)
            {
                case 'b': { byte value = 0; objs[index++] = value; } break;
                case 'w': { ushort value = 0; objs[index++] = value; } break;
                case 's': { string value = string.Empty; objs[index++] = value; } break;
                case 'D': { Int64 value = 0L; objs[index++] = value; } break;
                case 'd': { Int32 value = 0; objs[index++] = value; } break;
				case 'I': { Int64 value = 0L; objs[index++] = value; } break;
            }
        }
        return objs;
    }


    public static int CalcFormatSize(string packetFormat, int s_size_add)
    {
        if (string.IsNullOrEmpty(packetFormat))
            return 0;

        int formatSize = 0;
        foreach (char c in packetFormat)
        {
            switch (c)
            {
                case 'b': { formatSize += 1; } break;
                case 'w': { formatSize += 2; } break;
                case 's': { formatSize += s_size_add; } break;
                case 'D': { formatSize += 8; } break;
                case 'd': { formatSize += 4; } break;
				case 'I': { formatSize += 8; } break;
            }
        }
        return formatSize;
    }
}
