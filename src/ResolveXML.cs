using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using System.Security;
using Mono.Xml;

/// <summary>
/// Loads the colour, scale and level tables once at Awake and exposes them as static lists, so any
/// script can read them after this object has woken.
/// </summary>
public class ResolveXml : MonoBehaviour
{


    /// <summary>
    /// The lists are static; each Awake (scene reload or duplicate object) empties them before
    /// reading the tables again.
    /// </summary>
    public static  List<SecurityElement> ColorList = new List<SecurityElement>();
    public static List<SecurityElement> ScaleList = new List<SecurityElement>();
    public static List<SecurityElement> LevelList = new List<SecurityElement>();
    public static Sprite[] LevelImgArray;
    public static string[] LevelName;

    void Awake()
    {
        // Resources.Load returns null if the asset is missing, so ToString here throws rather than
        // yielding an empty document.
        string filePath=Resources.Load("XML/TowerColor").ToString();
        string filePath2 = Resources.Load("XML/ScaleXML").ToString();
        string filePath3 = Resources.Load("XML/LevelXML").ToString();

        // LevelImgAsset must exist under Resources with this exact name, or the next line throws.
        LevelImgAsset imgAsset = Resources.Load<LevelImgAsset>("LevelImgAsset");
        LevelImgArray = imgAsset.LevelImg;
        LevelName = imgAsset.LevelName;
        ColorList.Clear();
        ScaleList.Clear();
        LevelList.Clear();

        SecurityParser xmlDoc = new SecurityParser();
        SecurityParser xmlDoc2 = new SecurityParser();
        SecurityParser xmlDoc3 = new SecurityParser();
        xmlDoc.LoadXml(filePath);
        xmlDoc2.LoadXml(filePath2);
        xmlDoc3.LoadXml(filePath3);
        SecurityElement root = xmlDoc.ToXml();
        SecurityElement root2 = xmlDoc2.ToXml();
        SecurityElement root3 = xmlDoc3.ToXml();
        // Only direct children tagged "table" are kept; any other element at the root is ignored.
        foreach (SecurityElement item in root.Children)
        {
            if (item.Tag.Equals("table"))
            {
                ColorList.Add(item);
            }
        }
        foreach(SecurityElement item2 in root2.Children)
        {
            if (item2.Tag.Equals("table"))
            {
                ScaleList.Add(item2);
            }
        }
        foreach (SecurityElement item3 in root3.Children)
        {
            if (item3.Tag.Equals("table"))
            {
                LevelList.Add(item3);
            }
        }
    }

 
}
