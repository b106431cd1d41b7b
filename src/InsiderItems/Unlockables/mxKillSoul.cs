/*
 * Defines the achievement that unlocks the BitterRoot item. When a run ends with the main ending,
 * it is granted if the local user's master holds at least one ChangelingSoul. The handler is added
 * and removed with the achievement and runs on the client at game over, reading the run report.
 */
using RoR2;
using UnityEngine;
using R2API;
using R2API.Utils;
using RoR2.Achievements;

namespace InsiderItems.Unlockable
{
    class mxKillSoul : BaseAchievement, IModdedUnlockableDataProvider
    {
        public string AchievementIdentifier => "INSIDER_MXKILLSOUL_ACHIEVEMENT";

        public string UnlockableIdentifier => "INSIDER_MXKILLSOUL_REWARD";

        public string AchievementNameToken => "INSIDER_MXKILLSOUL_ACHIEVEMENT_NAME";

        public string PrerequisiteUnlockableIdentifier => "";

        public string UnlockableNameToken => Items.BitterRoot.instance.ItemLangTokenName;

        public string AchievementDescToken => "INSIDER_MXKILLSOUL_ACHIEVEMENT_DESCRIPTION";

        public Sprite Sprite => Assets.resources2.LoadAsset<Sprite>("Assets/Import/achieve2.png");

        public System.Func<string> GetHowToUnlock => (() => Language.GetStringFormatted("UNLOCK_VIA_ACHIEVEMENT_FORMAT", new object[]
        {
                    Language.GetString(AchievementNameToken),
                    Language.GetString(AchievementDescToken)
        }));

        public System.Func<string> GetUnlocked => (() => Language.GetStringFormatted("UNLOCKED_FORMAT", new object[]
        {
                    Language.GetString(AchievementNameToken),
                    Language.GetString(AchievementDescToken)
        }));

        public override void OnInstall()
        {
            base.OnInstall();
            Run.onClientGameOverGlobal += OnClientGameOverGlobal;
        }

        public override void OnUninstall()
        {
            base.OnUninstall();
            Run.onClientGameOverGlobal -= OnClientGameOverGlobal;
        }

        public void OnClientGameOverGlobal(Run run, RunReport report)
        {
            // Any other game ending grants nothing.
            if (report.gameEnding == RoR2Content.GameEndings.MainEnding)
            {
                foreach (RunReport.PlayerInfo playerInfo in report.playerInfos)
                { // each player
                    // Only the report entry whose master is the local user's cached master counts;
                    // the master null check comes first, so an entry without a master is skipped
                    // before its inventory is read.
                    if (playerInfo.master && playerInfo.master == localUser.cachedMaster && playerInfo.master.inventory.GetItemCount(Items.ChangelingSoul.instance.ItemDef) > 0)
                    {
                        Grant();
                        // Stops after granting, since one matching local entry is enough.
                        break;
                    }
                }
            }
        }
    }
}
