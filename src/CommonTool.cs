/*
 * Thin static helpers: string access through PlayerPrefs, a per-channel difference of two RGB
 * triples, and copying saved level records into GameData.
 */
using UnityEngine;
/// <summary>
/// 基础工具类
/// </summary>
public class CommonTool
{
  
  public struct colorRGB
    {
        public int R, G, B;
    }
    public static string GetStringPlayerPrefs(string key,string defaultValue)
    {
        return PlayerPrefs.GetString(key,defaultValue);
    }
    public static void SetStringPlayerPrefs(string key,string value)
    {
        PlayerPrefs.SetString(key, value);
    }
    /// <summary>
    /// 获取颜色RGB值得到颜色差值
    /// </summary>
    /// <param name="StartRGB">开始RGB</param>
    /// <param name="EndRGB">结束RGB</param>
    /// <returns></returns>
    public static colorRGB GetRGBLerp(colorRGB StartRGB,colorRGB EndRGB)
    {
        // Each channel is end minus start with no clamping, so start (10,20,30) and end (40,20,0)
        // give (30,0,-30).
        return new colorRGB
        {
            R = EndRGB.R - StartRGB.R,
            G = EndRGB.G - StartRGB.G,
            B = EndRGB.B - StartRGB.B
        };
    }
    /// <summary>
    /// 游戏开始进度
    /// </summary>
    public static void GetLevelRecord()
    {
        // Reads the save from disk and replaces the whole GameData list; with no save file the
        // list becomes empty.
        GameData.List_LevelRecord = PlayerDataOperator.GetInstance().LoadPlayerData().list_levelScore;   
    }
}
