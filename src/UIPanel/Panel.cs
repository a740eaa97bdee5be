namespace UIPanel
{
    /// <summary>
    /// Panel types in UIPanelConfig's order
    /// </summary>
    public enum Panel
    {
        MainUIPanel,
        ModelSelectPanel,
        GamePlayPanel,
        GameSettlementPanel,
        LevelSekectPanel
    }
}
