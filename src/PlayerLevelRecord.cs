/// <summary>
/// 关卡记录：关卡序号与星星数
/// </summary>
[System.Serializable]
public struct PlayerLevelRecord
{
    public int LevelIndex;
    public int starCount;
}
