using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace LantaRex
{
    /// <summary>
    /// Turns a table's XML into the bytes that TableManager reads.
    /// </summary>
    public static class XML_Convert
    {
        /// <summary>
        /// Reads Assets/Table/XML/name.xml into a new T and writes it with BinaryFormatter to
        /// Assets/Table/Byte/name.bytes, replacing the file that is there. The bytes are written
        /// beside it first and then moved in, so a reader never sees half a file.
        /// </summary>
        public static void XmlToByte<T>(string name) where T : XML_Base, new()
        {
            T table = new T();
            table.DeSerialize(Application.dataPath + "/Table/XML/" + name + ".xml", null);

            string path = Application.dataPath + "/Table/Byte/" + name + ".bytes";
            string temp = path + "." + Path.GetRandomFileName();
            Directory.CreateDirectory(Application.dataPath + "/Table/Byte");
            BinaryFormatter formatter = new BinaryFormatter();
            using (FileStream fs = new FileStream(temp, FileMode.Create))
            {
                formatter.Serialize(fs, table);
            }
            File.Move(temp, path, true);
        }
    }
}
