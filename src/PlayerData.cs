/*
 * Serializable root of the save file, holding the list of level records; loading yields new
 * objects rather than the GetInstance one.
 */
using System.Collections.Generic;
using UnityEngine;
//玩家数据接口
[System.Serializable]
public class PlayerData 
{
    //接口实例化
    private static PlayerData _Instance;
    public static PlayerData GetInstance() {
        if(_Instance==null) {
            _Instance = new PlayerData();
        }
        return _Instance;
    }
    //玩家存档记录
    public List<PlayerLevelRecord> list_levelScore=new List<PlayerLevelRecord>();  
}
