/*
 * Reads three XML text assets and a LevelImgAsset from Resources in Awake and exposes them through
 * static fields for other classes. It copies the asset's level sprites and names, parses each XML
 * text with Mono.Xml's SecurityParser into a SecurityElement tree, and keeps only the root's
 * "table" children. Callers read these statics, so this Awake has to run before them.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using System.Security;
using Mono.Xml;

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
        // Resources.Load returns null when the path has no asset, and the ToString call then
        // throws before any list is cleared.
        string colorXml=Resources.Load("XML/TowerColor").ToString();
        string scaleXml = Resources.Load("XML/ScaleXML").ToString();
        string levelXml = Resources.Load("XML/LevelXML").ToString();

        LevelImgAsset imgAsset = Resources.Load<LevelImgAsset>("LevelImgAsset");
        LevelImgArray = imgAsset.LevelImg;
        LevelName = imgAsset.LevelName;
        ColorList.Clear();
        ScaleList.Clear();
        LevelList.Clear();

        SecurityParser colorDoc = new SecurityParser();
        SecurityParser scaleDoc = new SecurityParser();
        SecurityParser levelDoc = new SecurityParser();
        colorDoc.LoadXml(colorXml);
        scaleDoc.LoadXml(scaleXml);
        levelDoc.LoadXml(levelXml);
        // ToXml gives the document's root element, whose Children are iterated below.
        SecurityElement colorRoot = colorDoc.ToXml();
        SecurityElement scaleRoot = scaleDoc.ToXml();
        SecurityElement levelRoot = levelDoc.ToXml();
        // Only direct children tagged "table" are kept; any other element at a root is ignored.
        foreach (SecurityElement item in colorRoot.Children)
        {
            // string.Equals is case-sensitive, so "Table" or "TABLE" would be skipped.
            if (item.Tag.Equals("table"))
            {
                ColorList.Add(item);
            }
        }
        foreach(SecurityElement item in scaleRoot.Children)
        {
            if (item.Tag.Equals("table"))
            {
                ScaleList.Add(item);
            }
        }
        foreach (SecurityElement item in levelRoot.Children)
        {
            if (item.Tag.Equals("table"))
            {
                LevelList.Add(item);
            }
        }
    }

 
}
