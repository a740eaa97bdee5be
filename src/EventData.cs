/*
 * Lazily created shared holder of delegate fields that other code subscribes to and raises;
 * nothing here invokes them.
 */
using System;
using UnityEngine;
/// <summary>
/// 事件订阅
/// </summary>
public class EventData 
{
    
    public System.Action StartGame;
    public System.Action StartRestart;
    public System.Action StartRevive;
    public System.Action StartTower;
    public System.Action StartReset;
    public System.Action<int,bool,int> StartSetScore;
    public System.Action<int,int,float,bool> StartSetStar;
    public System.Action<bool> StartSetTowerParPos;
    public System.Action<int> StartSetPropStatus;
    public System.Action StartSetRevive;
    private static EventData _Instance;
    public static EventData GetInstance() {
        if (_Instance==null) {
            // Created on first request and reused afterwards, so handlers added through any caller
            // stay attached.
            _Instance = new EventData();
        }
        return _Instance;
    }
}
