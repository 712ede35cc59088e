/*
 * Plain record of one mail entry's fields, including message text and item index, count, enchant
 * and level, with no behavior.
 */
namespace VelveVio
{
    public class MailData
    {
        public int MID;
        public byte Bit;
        public int SPID;
        public string SName;
        public string Msg;
        public int ItemIndex;
        public int ItemNum;
        public byte ItemEnchant;
        public byte ItemLevel;
        public long ExpTime;
    }
}
