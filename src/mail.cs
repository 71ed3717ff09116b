/*
 * Holds one row of the "mail" table. The constructor copies the row into fields and touches no
 * scene objects; mail_manager uses it for the entries it pushes onto its stack. create_data reads
 * the row again and writes the title and text into this object's children. For type 1, it also
 * lists which stats the matching player_effect row changes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
/// <summary>
/// A mail read from the "mail" table. create_data also fills this object's title, text and, for
/// type 1, reward labels.
/// </summary>
public class mail : MonoBehaviour
{
    public int id;
    public string name;
    public int type;
    public string mail_title;
    public string mail_text;
    public string reward;
    /// <summary>
    /// Fills only the data fields. The labels are written later by create_data on the instantiated
    /// prefab.
    /// </summary>
    public mail(int id)
    {
        XmlData mydata = ReadXml.GetData("mail", id);
        this.id = id;
        this.name = mydata.GetString("name");
        this.type = mydata.GetInt("type");
        this.mail_title = mydata.GetString("mail_title");
        this.mail_text = mydata.GetString("mail_text");
    }

    // 1-属性值 2-技能 3-纯文本
    public void create_data(int id)
    {
        XmlData mydata = ReadXml.GetData("mail", id);
        this.id = id;
        this.name = mydata.GetString("name");
        this.type = mydata.GetInt("type");
        this.mail_title = mydata.GetString("mail_title");
        this.mail_text = mydata.GetString("mail_text");
        //提取数据，写入邮箱文本；

        this.gameObject.name = id.ToString();
        this.gameObject.transform.Find("title").GetComponent<Text>().text = mail_title;
        this.gameObject.transform.Find("Text").GetComponent<Text>().text = mail_text;
        //属性值类型单独处理
        if (type == 1)
        {
            // The effect id is the first four digits of the mail id: 1003021 gives 1003. Ids with
            // fewer than four digits make Substring throw.
            int effect_id = int.Parse(this.id.ToString().Substring(0, 4));
            //从属性修改表中获取数
            XmlData effect_mydata = ReadXml.GetData("player_effect", effect_id);
            // This array and reward_name use the same order, so index i pairs a stat value with
            // its display name.
            int[] intreward =
            {
                effect_mydata.GetInt("IQ"),
                effect_mydata.GetInt("EQ"),
                effect_mydata.GetInt("imagination"),
                effect_mydata.GetInt("memory"),
                effect_mydata.GetInt("stamination"),
                effect_mydata.GetInt("charm"),
                effect_mydata.GetInt("confidence"),

            };
            string[] reward_name = new[]
            {
                ReadXml.GetString("IQ"),
                ReadXml.GetString("EQ"),
                ReadXml.GetString("Imagination"),
                ReadXml.GetString("Memory"),
                ReadXml.GetString("Stamination"),
                ReadXml.GetString("Charm"),
                ReadXml.GetString("Confidence"),

            };
            for (int i = 0; i < intreward.Length; i++)
            {
                // Only non-zero stats are named, each followed by a space. If IQ is 2 and charm is
                // 1, reward holds those two names. reward is appended to, not reset, across calls.
                if (intreward[i] != 0) this.reward += reward_name[i] + " ";
            }
            this.transform.Find("reward").GetComponent<Text>().text = reward;

        }





    }
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
