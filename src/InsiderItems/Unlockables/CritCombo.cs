/*
 * Defines the achievement that unlocks the Charger item, granted after the local user's body lands
 * ten critical hits. OnInstall and OnUninstall add and remove the hit hook, so the counter only
 * advances while the achievement is installed.
 */
using R2API;
using RoR2;
using RoR2.Achievements;
using UnityEngine;
using UnityEngine.Networking;

namespace InsiderItems.Unlockable
{
    class CritCombo : BaseAchievement, IModdedUnlockableDataProvider
    {
        /// <summary>
        /// Counts crits across all hits since install; the only reset is after a grant, so non-crit
        /// hits, deaths and stage changes leave it as is.
        /// </summary>
        private int countCrit = 0;

        public string AchievementIdentifier => "INSIDER_CRITCOMBO_ACHIEVEMENT";

        public string UnlockableIdentifier => "INSIDER_CRITCOMBO_REWARD";

        public string AchievementNameToken => "INSIDER_CRITCOMBO_ACHIEVEMENT_NAME";

        public string PrerequisiteUnlockableIdentifier => "";

        public string UnlockableNameToken => Items.Charger.instance.ItemLangTokenName;

        public string AchievementDescToken => "INSIDER_CRITCOMBO_ACHIEVEMENT_DESCRIPTION";

        public Sprite Sprite => Assets.resources2.LoadAsset<Sprite>("Assets/Import/charger/achieve.png");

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
            On.RoR2.GlobalEventManager.OnHitEnemy += OnHit;
        }

        public override void OnUninstall()
        {
            base.OnUninstall();
            On.RoR2.GlobalEventManager.OnHitEnemy -= OnHit;
        }
        public void OnHit(On.RoR2.GlobalEventManager.orig_OnHitEnemy orig, GlobalEventManager self, DamageInfo info, UnityEngine.GameObject victim)
        {
            // The game's hit logic runs first and unchanged, before anything is counted.
            orig.Invoke(self, info, victim);
            if (NetworkServer.active)
            {
                // Only crits whose attacker is the local user's current body count, and only where
                // the server is active, so a client that is not the host never counts.
                if (info.crit && localUser.cachedBody && info.attacker == localUser.cachedBody.gameObject)
                {
                    countCrit += 1;
                    if (countCrit >= 10)
                    {
                        Grant();
                        // Reset after granting, so a further ten crits would call Grant again.
                        countCrit = 0;
                    }

                }

            }
        }
    }
}
