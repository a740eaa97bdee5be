/*
 * Parses the TowerColor XML from Resources in Awake and appends each "table" child of its root to
 * a static list.
 */
using Mono.Xml;
using System.Collections.Generic;
using System.Security;
using UnityEngine;

public class TowerColor : MonoBehaviour
{


    /// <summary>
    /// Nothing here clears this list, so every Awake adds the tables again.
    /// </summary>
    public static List<SecurityElement> ColorList = new List<SecurityElement>();
    void Awake()
    {
        string colorXml = Resources.Load("XML/TowerColor").ToString();
       SecurityParser xmlDoc = new SecurityParser();
       xmlDoc.LoadXml(colorXml);
       SecurityElement root = xmlDoc.ToXml();
        foreach(SecurityElement item in root.Children)
        {
            if (item.Tag.Equals("table"))
            {
                ColorList.Add(item);
            }
        }

    }

 
}
