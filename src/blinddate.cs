/*
 * Holds the data of one blind date, read from a row of the "blinddate" table.
 */
using UnityEngine;

using LitJson;


public class blinddate:MonoBehaviour
{
	public int id;
	public string name;
	public int type; //约会类型
	public string desc; //描述
	public int need_status; //约会需要的状态
	public int need_money;  //需要的钱
	public int IQ_round; //约会对象智商轮次
	public int EQ_round; //约会对象E商轮次
	public int imagination_round; //约会对象想象力轮次
	public int memory_round; //约会对象记忆力轮次
	public int stamination_round; //约会对象体能轮次
	public int base_winrate; //约会基础成功率

	/// <summary>
	/// Creates the object with `new` and copies each column of row `id` into the matching field,
	/// converting numbers with `GetInt`. The row is fetched once and read for every field.
	/// </summary>
	public static blinddate create(int id)
	{
		blinddate date = new blinddate();
		date.id = id;
		XmlData data = ReadXml.GetData ("blinddate", id);
		date.name = data.GetString ("name");
		date.desc = data.GetString ("desc");
		date.type = data.GetInt ("type");
		date.need_status = data.GetInt ("need_status");
		date.need_money = data.GetInt ("need_money");
		date.IQ_round = data.GetInt ("IQ_round");
		date.EQ_round = data.GetInt ("EQ_round");
		date.imagination_round = data.GetInt ("imagination_round");
		date.memory_round = data.GetInt ("memory_round");
		date.stamination_round = data.GetInt ("stamination_round");
		date.base_winrate = data.GetInt("base_winrate");
		return date;
	}

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
