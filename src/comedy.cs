using UnityEngine;

public class comedy : MonoBehaviour {

    // 本id
    public int id;
    public int name;
    public int round_min;
    public int round_max;
    public int uncontain_id;
    public int contain_id;
    public int contain_skill;
    public int contain_status;
    // 家族传承条件
    public int generation;
    public int generationMax;
    // 爱情线1001爱情线1002爱情线1003爱情线1004依赖关系，需要男友
    public int love1001;
    public int love1002;
    public int love1003;
    public int love1004;
    // 爱情线1005前置爱情线依赖关系，列表
    public int love1005;
    // 男友阮天心，isWegameDlc==1，表示wegmae平台上的解锁内容
    public int love1006;
    public int love1007;
    public int shadow;
    public int isWegameDlc;
    // 性别，对于男友而言
    public int sex;
    // 左上角聊天panel 的聊天内容
    public int chat_id;
    // 聊天panel的type id。type id决定了背景框样式
    public int chat_type_id;
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
