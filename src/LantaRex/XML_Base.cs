// The base of every data table and table row, and how a table is read.
//
// XML form (Assets/Table/XML/<name>.xml), read by DeSerialize into public fields by reflection:
//   - The root element (any name) is the table itself.
//   - A scalar field (string, number, bool or enum) is an attribute of the element, or a child
//     element whose text is the value, named exactly as the field (case counts). An enum value is
//     the member's name.
//   - A List<T> field is a run of child elements named after the field, one T per element, each
//     read by the same rules; an empty list has no element.
//   - Fields that the XML does not name keep the value that the class gives them.
//   Example:
//     <table>
//       <character class_type="0" race="0" path="Assets/Character/Exiless" dmguiheight="2.2"/>
//       <character class_type="1" race="0" path="Assets/Character/Lancer" dmguiheight="2.3"/>
//     </table>
// DeSerialize ends with Complete, which derives each table's lookups; the derived fields are
// written with the rest when a table is saved as bytes (BinaryFormatter, see XML_Convert), so a
// table read back with DeSerializeBinary needs no Complete.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;

/// <summary>
/// The root of the table classes, as the network handlers name a table they get from
/// TableManager.
/// </summary>
[Serializable]
public class LantaRexBase
{
}

namespace LantaRex
{
    /// <summary>
    /// A loaded table, as the screens name what they get from TableManager.GetTable.
    /// </summary>
    [Serializable]
    public class XML_Table : LantaRexBase
    {
    }

    [Serializable]
    public class XML_Base : XML_Table
    {
        /// <summary>
        /// Reads the table's XML into this object's fields, from xmlText when it is given, else
        /// from the file at path, then runs Complete.
        /// </summary>
        public void DeSerialize(string path, string xmlText)
        {
            XmlDocument doc = new XmlDocument();
            if (xmlText != null)
                doc.LoadXml(xmlText);
            else
                doc.Load(path);

            ReadElement(doc.DocumentElement, this);
            Complete();
        }

        /// <summary>
        /// What a table derives from its rows after loading; nothing by default.
        /// </summary>
        public virtual void Complete()
        {
        }

        public static XML_Base DeSerializeBinary(string path)
        {
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                return (XML_Base)formatter.Deserialize(fs);
            }
        }

        public static XML_Base DeSerializeBinary(byte[] bytes)
        {
            using (MemoryStream ms = new MemoryStream(bytes))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                return (XML_Base)formatter.Deserialize(ms);
            }
        }

        static void ReadElement(XmlElement element, object target)
        {
            Type type = target.GetType();

            foreach (XmlAttribute attr in element.Attributes)
            {
                FieldInfo field = type.GetField(attr.Name, BindingFlags.Public | BindingFlags.Instance);
                if (field == null)
                {
                    UnityEngine.Debug.LogWarning(type.Name + " has no field " + attr.Name);
                    continue;
                }
                field.SetValue(target, ParseValue(field.FieldType, attr.Value));
            }

            foreach (XmlNode node in element.ChildNodes)
            {
                XmlElement child = node as XmlElement;
                if (child == null)
                    continue;

                FieldInfo field = type.GetField(child.Name, BindingFlags.Public | BindingFlags.Instance);
                if (field == null)
                {
                    UnityEngine.Debug.LogWarning(type.Name + " has no field " + child.Name);
                    continue;
                }

                if (typeof(IList).IsAssignableFrom(field.FieldType) && field.FieldType.IsGenericType)
                {
                    IList list = (IList)field.GetValue(target);
                    if (list == null)
                    {
                        list = (IList)Activator.CreateInstance(field.FieldType);
                        field.SetValue(target, list);
                    }
                    object item = Activator.CreateInstance(field.FieldType.GetGenericArguments()[0]);
                    ReadElement(child, item);
                    list.Add(item);
                }
                else
                {
                    field.SetValue(target, ParseValue(field.FieldType, child.InnerText));
                }
            }
        }

        static object ParseValue(Type type, string text)
        {
            if (type == typeof(string))
                return text;
            if (type.IsEnum)
                return Enum.Parse(type, text.Trim());
            if (type == typeof(bool))
                return text.Trim() == "1" || string.Equals(text.Trim(), "true", StringComparison.OrdinalIgnoreCase);
            return Convert.ChangeType(text.Trim(), type, CultureInfo.InvariantCulture);
        }
    }
}
