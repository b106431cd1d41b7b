/*
 * Defines the achievement that unlocks the Accelerator item. It is granted when the local user's
 * body deals damage in one hit at least equal to an elite enemy's full health. The check hooks
 * HealthComponent.TakeDamage, runs after the damage is applied and runs on the server only.
 */
using R2API;
using RoR2;
using RoR2.Achievements;
using UnityEngine;
using UnityEngine.Networking;

namespace InsiderItems.Unlockable
{
    class OneHitBoss : BaseAchievement, IModdedUnlockableDataProvider
    {
        public string AchievementIdentifier => "INSIDER_ONEHITBOSS_ACHIEVEMENT";

        public string UnlockableIdentifier => "INSIDER_ONEHITBOSS_REWARD";

        public string AchievementNameToken => "INSIDER_ONEHITBOSS_ACHIEVEMENT_NAME";

        public string PrerequisiteUnlockableIdentifier => "";

        public string UnlockableNameToken => Items.Accelerator.instance.ItemLangTokenName;

        public string AchievementDescToken => "INSIDER_ONEHITBOSS_ACHIEVEMENT_DESCRIPTION";

        public Sprite Sprite => Assets.resources2.LoadAsset<Sprite>("Assets/Import/achieve1.png");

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
            On.RoR2.HealthComponent.TakeDamage += OnHit;
        }

        public override void OnUninstall()
        {
            base.OnUninstall();
            On.RoR2.HealthComponent.TakeDamage -= OnHit;
        }

        public void OnHit(On.RoR2.HealthComponent.orig_TakeDamage orig, HealthComponent self, DamageInfo damageInfo)
        {
            // The hit is resolved first; the check afterwards reads only the hit's damage value,
            // not its outcome.
            orig.Invoke(self, damageInfo);
            if (NetworkServer.active)
            {
                if (!self.body)
                {
                    return;
                }

                CharacterBody body = self.body;
                if (body.healthComponent != null)
                {
                    // Only Monster or Neutral team victims count, so hits on players or their
                    // allies never grant it.
                    if (body.teamComponent.teamIndex == TeamIndex.Monster || body.teamComponent.teamIndex == TeamIndex.Neutral)
                    {
                        // Compares the raw damage in the DamageInfo with fullHealth, not with the
                        // health left; an elite with 500 full health needs one hit of 500 or more,
                        // even if already wounded.
                        if (damageInfo.damage >= body.healthComponent.fullHealth && body.isElite && localUser.cachedBody && damageInfo.attacker == localUser.cachedBody.gameObject)
                        {
                            Grant();
                        }
                    }
                }
            }
        }
    }
}
