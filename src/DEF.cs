/*
 * Holds game-wide settings as public static fields: resource and save-file paths, a display name
 * and a color for each of the eleven NaodongValueType keys, level thresholds with growing id
 * lists, XML table names, selectable screen resolutions and a few fixed ids. None of the fields is
 * readonly, so any code can reassign them at run time. SetMapPath is the only method, and it swaps
 * all four save paths to another folder. NaodongLevel has nine boundaries; NaodongLevelID has
 * eight arrays, and from the third on each array adds one id to the one before.
 */
using UnityEngine;
using System.Collections.Generic;

public class DEF  {
    // Music and Audio Path
	public static string PATH_AUDIO = "audio/";
	public static string PATH_BGM = "audio/BGM/";
	public static string PATH_GROW_IMAGE = "graph/";
    /// <summary>
    /// These four save paths start under a Save folder. SetMapPath overwrites all of them, so a
    /// save read or write uses whichever value is current at that moment.
    /// </summary>
    public static string PATH_SAVE_GAME = "/Save/GameData.sav"; 
	public static string PATH_SAVE_NAODONG_MAP = "/Save/NaodongData.sav";
	public static string PATH_SAVE_NAODONG_TYPE = "/Save/ListType.sav";
    public static string PATH_SAVE_JOB_MAP = "/Save/JobMap.sav"; 
    // 家族纪录最大数量
    public static int FamilyRecordMaxCount=50;
    public static bool ShowOpening=true;
    public static string BuildNumber = "1.0.3.6";
	// naodong text
	public static Dictionary<NaodongValueType,string> NaodongText=new Dictionary<NaodongValueType, string> 
		{ 
			{NaodongValueType.Wisdom,"Wisdom"}, 
			{NaodongValueType.IQ,"IQ"}, 
			{NaodongValueType.EQ,"EQ"}, 
			{NaodongValueType.Imagination,"Imagination"}, 
			{NaodongValueType.Memory,"Memory"}, 
			{NaodongValueType.Stamination,"Stamination"},
            {NaodongValueType.RoundIQ,"RoundIQ"},
            {NaodongValueType.RoundEQ,"RoundEQ"},
            {NaodongValueType.RoundImagination,"RoundImagination"},
            {NaodongValueType.RoundMemory,"RoundMemory"},
            {NaodongValueType.RoundStamination,"RoundStamination"}
		};

	// 百科颜色配置表
	public static Dictionary<NaodongValueType,Color> NaodongTextColor=new Dictionary<NaodongValueType, Color> 
	{ 
		{NaodongValueType.Wisdom,Color.yellow}, 
		{NaodongValueType.IQ,Color.green}, 
		{NaodongValueType.EQ,Color.red}, 
		{NaodongValueType.Imagination,new Color(0.8f,0.2f,1.0f)}, 
		{NaodongValueType.Memory,Color.yellow}, 
        {NaodongValueType.Stamination,new Color(0.1f,0.7f,1.0f)},
        {NaodongValueType.RoundIQ,Color.green}, 
        {NaodongValueType.RoundEQ,Color.red}, 
        {NaodongValueType.RoundImagination,new Color(0.8f,0.2f,1.0f)}, 
        {NaodongValueType.RoundMemory,Color.yellow}, 
        {NaodongValueType.RoundStamination,new Color(0.1f,0.7f,1.0f)},
	};

	// level
	public static int[] NaodongLevel={-1,1, 3, 5, 7, 9,13, 17, 1000 };

    // 百科大类数目列表
    public static List<int[]> NaodongLevelID = new List<int[]>
									{new int[]{ 2, 6 },
									 new int[]{ 1, 2, 3, 4, 5, 6},
                                     new int[]{ 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 },
                                     new int[]{ 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 21 },
                                     new int[]{1,2,3,4,5,6,7,8,9,10,11,21,23},
                                     new int[]{1,2,3,4,5,6,7,8,9,10,11,21,23,24},
                                     new int[]{1,2,3,4,5,6,7,8,9,10,11,21,23,24,25},
                                     new int[]{1,2,3,4,5,6,7,8,9,10,11,21,23,24,25,26},
                                    };

    /// <summary>
    /// The candidate and chat tables that other code reads by name ("candidate", "chat") are on
    /// this list. Entries keep their exact mixed spelling.
    /// </summary>
    public static string[] XmlPath={"answer","blinddate","candidate","chat","comedy","composition_element",
        "composition_title","emotion","end_type","ending","facefight","faceReward","friend","girl","girl_gift",
        "lifeprocess","mail","message","naodong","naodong_type","player_effect","question","RedPacket_monster",
        "RedPacket_talk","review_point","review_question","shop","skill","skill_type","starshow","status","story_event",
        "task","trick","university","week_data","work","annoucement","change_player","boy","boy_status","boy_invite",
        "boy_event","boy_company","boy_effect","activity"};

    /// <summary>
    /// Each label's index is the one used to build Resolutions below. A new size needs both a label
    /// here and a matching entry there.
    /// </summary>
    public static string[] ResolutionNames={"1024x576","1280x720","1360x760","1600x900","1920x1080","2048x1152"};
    /// <summary>
    /// The keys are the label strings themselves, so Resolutions[ResolutionNames[3]] gives width
    /// 1600 and height 900.
    /// </summary>
    public static Dictionary<string,Resolution> Resolutions = new Dictionary<string,Resolution>
    {
        { ResolutionNames[0], new Resolution(1024, 576) },
        { ResolutionNames[1], new Resolution(1280, 720) },
        { ResolutionNames[2], new Resolution(1360, 760) },
        { ResolutionNames[3], new Resolution(1600, 900) },
        { ResolutionNames[4], new Resolution(1920, 1080) },
        { ResolutionNames[5], new Resolution(2048, 1152) },
    };

	// 场景切换的图片索引
	public static int[] BackgroundSort = new int[]{1,3,2,4};
	/// <summary>
	/// Holds the same four values as BackgroundSort, laid out as a 2x2 grid: [0,1] is 2 and [1,0]
	/// is 3.
	/// </summary>
	public static int[,] BackgroundIndex = new int[,]{{1,2},{3,4}};

// 设置好地图对应的路径
    public static void SetMapPath()
    {
        // Moves all four save paths to another folder, and the game file becomes gameData.sav with
        // a lower-case g. Only reads made after this call see the new paths.
        DEF.PATH_SAVE_NAODONG_MAP = "/Wegame/NaodongData.sav";
        DEF.PATH_SAVE_NAODONG_TYPE = "/Wegame/ListType.sav";
        DEF.PATH_SAVE_GAME = "/Wegame/gameData.sav";
        DEF.PATH_SAVE_JOB_MAP = "/Wegame/JobMap.sav";
    }
    public static string[] TrickRank = { "trick_normal", "trick_rare","trick_song","trick_legend"};

    // 男友初始化的技能以及女友的
    public static int BoyStartSkill = 8010001;
    public static int GirlStartSkill = 9010001;

    //临门一脚
    public static int CloseFriendEventId = 8200101;

}
