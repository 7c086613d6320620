using System;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Small helpers shared by the tech plug-ins.
/// </summary>
public static class OGTechUtil
{
    /// <summary>
    /// PadZero(9, 4) gives "0009".
    /// </summary>
    public static string PadZero(int value, int digits)
    {
        return value.ToString().PadLeft(digits, '0');
    }

    /// <summary>
    /// Reads "{1,2}" or "1,2" as { 1, 2 }; "{}" gives an empty array.
    /// </summary>
    public static int[] ConvertStringtoIntArray(string str)
    {
        string[] parts = str.Trim().TrimStart('{').TrimEnd('}').Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        int[] result = new int[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            result[i] = int.Parse(parts[i].Trim());
        }
        return result;
    }

    /// <summary>
    /// The object as indented XML, under a title line, for the debug logs.
    /// </summary>
    public static string ConvertObjectToXmlString(this object obj, string title)
    {
        if (obj == null)
        {
            return title + ": null";
        }
        using (StringWriter writer = new StringWriter())
        {
            new XmlSerializer(obj.GetType()).Serialize(writer, obj);
            return title + ":\n" + writer.ToString();
        }
    }
}
