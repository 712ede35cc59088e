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
        /// Assets/Table/Byte/name.bytes, replacing the file that is there.
        /// </summary>
        public static void XmlToByte<T>(string name) where T : XML_Base, new()
        {
            T table = new T();
            table.DeSerialize(Application.dataPath + "/Table/XML/" + name + ".xml", null);

            Directory.CreateDirectory(Application.dataPath + "/Table/Byte");
            BinaryFormatter formatter = new BinaryFormatter();
            using (FileStream fs = new FileStream(Application.dataPath + "/Table/Byte/" + name + ".bytes", FileMode.Create))
            {
                formatter.Serialize(fs, table);
            }
        }
    }
}
