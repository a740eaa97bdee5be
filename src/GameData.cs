/*
 * Static game state shared by all code for the session; none of it is written to disk here.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 游戏数据类
/// </summary>
public class GameData
{
    //游戏速度
    public static float speed=5f;
    
    public static int NowScore;
    public static bool IsRetard=false; 
    public static int NowFloor;
    public static bool IsLevelMode=false;
    public static int NowLevelStarNum;
    public static int ReviveTimes=0;
    public static bool ADswitch=true;  
    public static int NowSelectLevel;
    /// <summary>
    /// Replaced wholesale by CommonTool.GetLevelRecord, so a reference kept to the old list will
    /// not see loaded records.
    /// </summary>
    public static List<PlayerLevelRecord> List_LevelRecord=new List<PlayerLevelRecord>();
    public static List<List<int>> LevelList=new List<List<int>>();
    public static bool GuideSteps;
    public static bool AdIsReady;
    public static int PropBtnID;
}
