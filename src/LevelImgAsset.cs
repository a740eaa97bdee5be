/*
 * Asset that holds arrays of level sprites and level names.
 */
using UnityEngine;

[SerializeField]
public class LevelImgAsset : ScriptableObject
{
    public Sprite[] LevelImg;
    public string[] LevelName;

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
