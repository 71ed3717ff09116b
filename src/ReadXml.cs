/*
 * Loads XML data tables from Resources into static dictionaries and answers lookups by table name,
 * row id and column name. Loading fills the general tables named in DEF.XmlPath, then the UI
 * string table and the achievement table, and it does the work only once; GetData and GetList call
 * it on demand. Rows come back as XmlData, which parses a column's text into an int, float or
 * string and can switch to a "_girl" column for female players. GetString and GetAchievement read
 * tables that only Loading fills.
 */
using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Wraps one table row, mapping each column element's name to its inner text. A lookup for a
/// missing column throws KeyNotFoundException.
/// </summary>
public struct XmlData
{
    public XmlData(Dictionary<string, string> nodes)
    {
        value = nodes;
    }

    public Dictionary<string, string> value { get; private set; }
    //List is a reference  var,so just pass List.value
    public int GetInt(string name)
    {
        // int.Parse throws on empty or non-numeric text, so numeric columns must hold plain
        // integers.
        return int.Parse(value[name]);
    }

    public string GetString(string name)
    {
        // Turns the two characters backslash and n, as stored in the table, into a real line
        // break.
        return value[name].Replace("\\n", "\n");
    }

    public float GetFloat(string name)
    {
        return float.Parse(value[name]);
    }
    /// <summary>
    /// 当sex为true时，如果是女孩，将name赋值为name_girl，取得女孩的性别相关参数
    /// </summary>
    /// <param name="name"></param>
    /// <param name="sex"></param>
    /// <returns></returns>
    public int GetInt(string name, bool sex)
    {
        // The suffix is added only when sex is true and the current record is not a boy, e.g.
        // "desc" becomes "desc_girl"; the table then needs that extra column.
        if (sex)
        {
            if (!record_manager.InstanceManagerRecord.IsBoy())
            {
                name += "_girl";
            }
        };
        return int.Parse(value[name]);
    }
    /// <summary>
    /// 当sex为true时，如果是女孩，将name赋值为name_girl，取得女孩的性别相关参数
    /// </summary>
    /// <param name="name"></param>
    /// <param name="sex"></param>
    /// <returns></returns>
    public string GetString(string name, bool sex)
    {
        if (sex)
        {
            if (!record_manager.InstanceManagerRecord.IsBoy())
            {
                name += "_girl";
            }
        };
        return value[name].Replace("\\n", "\n");
    }

    /// <summary>
    /// Uses the same column switch as the other sex overloads, then float.Parse.
    /// </summary>
    public float GetFloat(string name, bool sex)
    {
        if (sex)
        {
            if (!record_manager.InstanceManagerRecord.IsBoy())
            {
                name += "_girl";
            }
        };
        return float.Parse(value[name]);
    }

}

/// <summary>
/// Holds one whole table, keyed by each row's id attribute.
/// </summary>
public struct XmlList
{
    //List is a reference  var,so just pass List.value

    public XmlList(Dictionary<int, XmlData> list)
    {
        value = list;
    }	
    public Dictionary<int, XmlData> value { get; private set; }

    public XmlData Get(int id)
    {
        return value[id];
    }
}
public class ReadXml : MonoBehaviour
{
    /// <summary>
    /// Maps a table file name to its rows; filled by Loading.
    /// </summary>
    private static Dictionary<string, XmlList> AllXml;

    /// <summary>
    /// Maps a UI string name to its variants: key 1 comes from string1, key 2 from string2.
    /// </summary>
    private static Dictionary<string, Dictionary<int, string>> StringXml;

    /// <summary>
    /// Maps an achievement key_name to its integer value.
    /// </summary>
    private static Dictionary<string, int> AchievementXml;

    /// <summary>
    /// 加载数据表
    /// </summary>
    public static void Loading()
    {
        // A non-null dictionary means the tables are already loaded, so repeat calls return at
        // once.
        if (AllXml != null)
		{
            return;
        }
		
        AllXml = new Dictionary<string, XmlList>();

        // Each name in DEF.XmlPath is both the key in AllXml and the resource that is loaded; a
        // repeated name makes Add throw ArgumentException.
        for (int i = 0; i < DEF.XmlPath.Length; i++)
        {
            AllXml.Add(DEF.XmlPath[i], LoadOne(DEF.XmlPath[i]));
		}
        LoadString();
        LoadAchievement();
	}

    private static XmlList LoadOne(string str)
    {
        // Expects a root element whose child elements are rows, each with an id attribute and one
        // child element per column.
        XmlDocument doc = LoadXmlList("/" + str);
        
        XmlNode mainNode = doc.SelectSingleNode("root");

        XmlList list = new XmlList(new Dictionary<int, XmlData>());

        foreach (XmlElement xmlNode in mainNode)
        {
            XmlData row = new XmlData(new Dictionary<string, string>());

            foreach (XmlNode item in xmlNode)
            {
                // Dictionary.Add throws if a row repeats a column name.
                row.value.Add(item.Name, item.InnerText);
            }

            // A row whose id is missing, non-numeric or repeated makes int.Parse or Add throw,
            // which stops the load.
            list.value.Add(int.Parse(xmlNode.GetAttribute("id")), row);
        }

      
        return list;
    }
	
	/// <summary>
	/// Each row's name child becomes the key; string1 and string2 become variants 1 and 2, with
	/// their line breaks already converted.
	/// </summary>
	private static void LoadString()
	{
		XmlDocument doc = LoadXmlList("/StringUI");
        
        XmlNode mainNode = doc.SelectSingleNode("root");

       StringXml = new Dictionary<string, Dictionary<int, string>>();

        foreach (XmlElement xmlNode in mainNode)
        {
            string tempKey= string.Empty;
            Dictionary<int, string> temp = new Dictionary<int, string>();
            foreach (XmlNode item in xmlNode)
            {
                if (item.Name== "name")
                {
                    tempKey = item.InnerText;
                }
                else  if (item.Name == "string1")
                {
                    temp[1] = item.InnerText.Replace("\\n", "\n");
                }
                else if (item.Name == "string2")
                {
                    temp[2] = item.InnerText.Replace("\\n", "\n");
                }
            }

            // Two rows with the same name make Add throw.
            StringXml.Add(tempKey, temp);
        }
	}

    private static void LoadAchievement()
    {
        XmlDocument doc = LoadXmlList("/Achievement");

        XmlNode mainNode = doc.SelectSingleNode("root");

        AchievementXml = new Dictionary<string, int>();

        foreach (XmlElement xmlNode in mainNode)
        {
            string key = string.Empty;
            // Stays 0 for a row that has no value element.
            int value=0;
            foreach (XmlNode item in xmlNode)
            {
                if (item.Name == "key_name")
                {
                    key = item.InnerText;
                }
                else  if (item.Name == "value")
                {
                    // Only the last key_name and value children of a row are kept if either
                    // repeats.
                    value = int.Parse(item.InnerText);
                }

            }

            AchievementXml.Add(key, value);
        }
    }
	
	
    /// <summary>
    /// 通过表名和ID查数据
    /// </summary>
    /// <param name="fileName">表名</param>
    /// <param name="id">ID</param>
    /// <returns></returns>
    public static XmlData GetData(string fileName, int id)
    {
	    // The lazy load lets callers read tables without calling Loading first.
	    if (AllXml == null)
            Loading();
	
		// An unknown table name or id throws KeyNotFoundException.
		return AllXml[fileName].value[id];
    }

    /// <summary>
    /// 通过表名查整张表
    /// </summary>
    /// <param name="fileName">表名</param>
    /// <returns></returns>
    public static XmlList GetList(string fileName)
    {
	    if (AllXml == null)
            Loading();

        return AllXml[fileName];
    }

    /// <summary>
    /// 读取的路径是配置的路径
    /// </summary>
    /// <param name="xmlpath"></param>
    /// <returns></returns>
	public static XmlDocument LoadXmlList(string xmlpath)
	{
		// The name arrives with a leading slash, e.g. "/shop", and is appended to the config path.
		// Resources.Load takes paths without an extension, so any ".xml" is removed.
		string path = PathUtil.configPath + xmlpath;
        path = path.Replace(".xml",string.Empty);
        // Resources.Load returns null for a missing asset, so a wrong path throws here.
        string value = Resources.Load<TextAsset>(path).ToString();
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver set, external DTDs and entities in the text are not fetched.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(value);
        return xmlDoc;
	}


    /// <summary>
    /// 查找一个表数据内有哪些符合条件的ID
    /// </summary>
    /// <param name="fileName">表名</param>
    /// <param name="nodeName">参数名</param>
    /// <param name="Type">参数是什么</param>
    /// <returns></returns>
    public static List<int> GetIDList(string fileName,string nodeName=null,string value = null)
    {
        List<int> ids = new List<int>();

        XmlList list = GetList(fileName);
        // When both filters are null, every id in the table is returned. Otherwise a row matches
        // when its nodeName column text equals value exactly, e.g. "level" and "1" match only the
        // text "1", not "01".
        if (nodeName == null && value == null)
        {
            foreach (var item in list.value)
            {
                ids.Add(item.Key);
            }
        }
        else
        {
            foreach (var item in list.value)
            {
                foreach (var node in item.Value.value)
                {
                    if (node.Key == nodeName && node.Value == value)
                    {
                        ids.Add(item.Key);
                        // Adds a row at most once and skips the rest of its columns.
                        break;
                    }
                }
            }
        }
        return ids;
    }
    /// <summary>
    /// 根据参数查询到一个id
    /// </summary>
    /// <param name="fileName">文件名</param>
    /// <param name="nodeName">参数名</param>
    /// <param name="value">参数值</param>
    /// <returns></returns>
    public static int GetID( string fileName, string nodeName, string value)
    {


        XmlList list = GetList(fileName);

        // Returns the first matching row in the dictionary's enumeration order, or -1 when no row
        // matches.
        foreach (var item in list.value)
        {
            foreach (var node in item.Value.value)
            {
                if (node.Key == nodeName && node.Value == value)
                {
                    return item.Key;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// 从数据表多个数据中抽取1个符合要求的数据
    /// </summary>
    /// <param name="name">数据表名</param>
    /// <param name="type">需要查询的参数名</param>
    /// <param name="para">参数值</param>
    /// <returns>返回一个符合要求的数据集</returns>
    public static int GetRandomID( string name, string type=null, string para=null)
    {
        List<int> ids = ReadXml.GetIDList( name, type,para);
        // The int overload of Random.Range excludes its maximum, so index runs from 0 to Count-1.
        // With no matching ids, Count is 0 and ids[0] throws.
        int index = UnityEngine.Random.Range(0, ids.Count);
		
        return ids[index];
    }

    public static string GetString(string name)
    {
        // A nonzero playerSex picks the variant directly, e.g. 2 reads the string2 text, and 0
        // falls back to variant 1. Loading must have run first, because only it fills StringXml.
        if (record_manager.InstanceManagerRecord.CurrentRecord.playerSex!=0)//玩家没有选择性别时
        {
            return StringXml[name][record_manager.InstanceManagerRecord.CurrentRecord.playerSex];
        }
        else
        {
            return StringXml[name][1];
        }
        
    }

    public static int GetAchievement(string name)
    {
       // Loading must also have run before this; an unknown name throws KeyNotFoundException.
       return AchievementXml[name];
    }

}
