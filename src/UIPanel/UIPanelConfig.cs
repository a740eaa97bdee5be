/*
 * Maps a Panel value to its asset path under "UIPanel/", where each path repeats the enum member's
 * name; any other value yields an empty string.
 */
namespace UIPanel
{
    public class UIPanelConfig
    {
        public static string UIPanelPath(Panel panel)
        {
            string UIpath = string.Empty;
            switch (panel)
            {
                case Panel.MainUIPanel:
                    UIpath = "UIPanel/MainUIPanel";
                    break;
                case Panel.ModelSelectPanel:
                    UIpath = "UIPanel/ModelSelectPanel";
                    break;
                case Panel.GamePlayPanel:
                    UIpath = "UIPanel/GamePlayPanel";
                    break;
                case Panel.GameSettlementPanel:
                    UIpath = "UIPanel/GameSettlementPanel";
                    break;
                case Panel.LevelSekectPanel:
                    UIpath = "UIPanel/LevelSekectPanel";
                    break;
                // Any Panel value without a case here, such as a newly added member, returns an
                // empty path rather than throwing.
                default:
                    UIpath = string.Empty;
                    break;
            }

            return UIpath;
        }
    }
}
