/*
 * Covers equipment that targets or rewards, level-up body swaps, the two artifacts and three
 * unlock conditions. The tests drive progress by hand: Update for equipment targeting,
 * GiveTeamExperience for levels, stageClearCount for stage gating and BeginGameOver for run
 * endings. They then read state from bodies, inventories, TeamManager and UserProfile.local.
 * Changeling.playerChange is static, and its test sets it back before asserting.
 */
using InsiderItems.Artifact;
using InsiderItems.Items;
using RoR2;
using Xunit;

namespace InsiderItems.Tests
{
    public class ProgressTests : GameTest
    {
        /// <summary>
        /// Body prefabs that a changed body must never use. The Changeling Soul test checks against
        /// them after each swap.
        /// </summary>
        private static readonly string[] RemovedBodies = { "ShopkeeperBody", "BrotherGlassBody", "AffixEarthHealerBody" };

        [Fact]
        public void ClarinetStunsAndSlowsTheTargetedEnemy()
        {
            CharacterBody player = Holding("CLARINET");
            CharacterBody far = Monster(x: 9f);
            CharacterBody near = Monster(x: 3f);
            // Activation fails until Update has run and succeeds afterwards. Only the nearer
            // monster, at x = 3, is stunned for 5 seconds and given Slow60; the one at x = 9 is
            // untouched.
            Assert.False(player.equipmentSlot.ExecuteIfReady());
            player.equipmentSlot.Update();
            Assert.True(player.equipmentSlot.ExecuteIfReady());
            Assert.Equal(5f, near.GetComponent<SetStateOnHurt>().stunDuration);
            Assert.True(near.HasBuff(RoR2Content.Buffs.Slow60));
            Assert.False(far.HasBuff(RoR2Content.Buffs.Slow60));
        }

        [Fact]
        public void FootballKillsTheTargetedEnemyAndIsLost()
        {
            CharacterBody player = Holding("FOOTBALL");
            CharacterBody monster = Monster();
            // Update runs before use, as in the clarinet test. A successful use kills the monster
            // and leaves the equipment slot empty.
            player.equipmentSlot.Update();
            Assert.True(player.equipmentSlot.ExecuteIfReady());
            Assert.False(monster.healthComponent.alive);
            Assert.Equal(EquipmentIndex.None, player.inventory.currentEquipmentIndex);
        }

        [Fact]
        public void LostJournalGivesTeamExperience()
        {
            CharacterBody player = Holding("JOURNAL");
            int levelUps = 0;
            // The handler is removed before the asserts, so only level-ups from this single use
            // are counted. The 35 team experience must produce exactly one level-up.
            System.Action<CharacterBody> count = body => levelUps++;
            GlobalEventManager.onCharacterLevelUp += count;
            player.equipmentSlot.ExecuteIfReady();
            GlobalEventManager.onCharacterLevelUp -= count;
            Assert.Equal(35ul, TeamManager.instance.GetTeamExperience(TeamIndex.Player));
            Assert.Equal(1, levelUps);
        }

        [Fact]
        public void ChangelingSoulChangesTheBodyOnLevelUpNeverToARemovedOne()
        {
            CharacterBody player = Player(ChangelingSoul.instance.ItemDef);
            // Twenty rounds of 20 experience each. Every round must replace the body, make the new
            // one Immune, avoid RemovedBodies and leave stage1PodConVar true.
            for (int i = 0; i < 20; i++)
            {
                CharacterBody old = player;
                TeamManager.instance.GiveTeamExperience(TeamIndex.Player, 20);
                // The body is re-read from the master, because the old reference still points to
                // the previous body.
                player = player.master.GetBody();
                Assert.NotSame(old, player);
                Assert.True(player.HasBuff(RoR2Content.Buffs.Immune));
                Assert.DoesNotContain(player.master.bodyPrefab.name, RemovedBodies);
                Assert.True(Stage.stage1PodConVar.value);
            }
        }

        [Fact]
        public void ArtifactOfTheChangelingChangesEveryLevellingBodyButSparesPlayersWhenSet()
        {
            CharacterBody monster = Monster("LemurianBody");
            // Without the artifact, a levelling monster keeps its body.
            TeamManager.instance.GiveTeamExperience(TeamIndex.Monster, 20);
            Assert.Same(monster, monster.master.GetBody());

            RunArtifactManager.instance.SetArtifactEnabledServer(Changeling.instance.ArtifactDef, true);
            TeamManager.instance.GiveTeamExperience(TeamIndex.Monster, 20);
            Assert.NotSame(monster, monster.master.GetBody());
            Assert.True(monster.master.GetBody().HasBuff(RoR2Content.Buffs.Immune));

            CharacterBody player = Player();
            // playerChange is set back before the assert, so a failed assert cannot leave it false
            // for later tests.
            Changeling.playerChange.Value = false;
            TeamManager.instance.GiveTeamExperience(TeamIndex.Player, 20);
            Changeling.playerChange.Value = true;
            Assert.Same(player, player.master.GetBody());
        }

        [Fact]
        public void ArtifactOfDissolutionTurnsItemsIntoDustFromStageThree()
        {
            CharacterBody player = Player();
            // The second player holds one Feather and must stay untouched: no conversion and no
            // notification queue on its master.
            CharacterBody other = Player(RoR2Content.Items.Feather);
            player.inventory.GiveItem(RoR2Content.Items.Feather, 10);
            // Stage count 10 with the artifact off yields no dust.
            Run.instance.stageClearCount = 10;
            player.inventory.GiveItem(RoR2Content.Items.Seed);
            Assert.Equal(0, player.inventory.GetItemCount(DissolutionDust.instance.ItemDef));

            RunArtifactManager.instance.SetArtifactEnabledServer(Dissolution.instance.ArtifactDef, true);
            // Artifact on, but with stageClearCount at 1 there is still no dust.
            Run.instance.stageClearCount = 1;
            player.inventory.GiveItem(RoR2Content.Items.Seed);
            Assert.Equal(0, player.inventory.GetItemCount(DissolutionDust.instance.ItemDef));

            Run.instance.stageClearCount = 10;
            // At stage count 10, the new item turns 9 items into dust. The player held 10 Feathers
            // and 2 Seeds, so 12 − 9 = 3 remain and the Clover stays. One notification is queued
            // per dusted item.
            player.inventory.GiveItem(RoR2Content.Items.Clover);
            Assert.Equal(9, player.inventory.GetItemCount(DissolutionDust.instance.ItemDef));
            Assert.Equal(1, player.inventory.GetItemCount(RoR2Content.Items.Clover));
            Assert.Equal(3, player.inventory.GetItemCount(RoR2Content.Items.Feather) + player.inventory.GetItemCount(RoR2Content.Items.Seed));
            Assert.Equal(9, player.master.GetComponent<CharacterMasterNotificationQueue>().notifications.Count);
            Assert.Equal(1, other.inventory.GetItemCount(RoR2Content.Items.Feather));
            Assert.Null(other.master.GetComponent<CharacterMasterNotificationQueue>());

            // After the body's game object is destroyed, a further item still converts, taking
            // dust from 9 to 13.
            UnityEngine.Object.Destroy(player.gameObject);
            player.inventory.GiveItem(RoR2Content.Items.Clover);
            Assert.Equal(13, player.inventory.GetItemCount(DissolutionDust.instance.ItemDef));
        }

        [Fact]
        public void TenCritsInARowUnlockChargingBlock()
        {
            CharacterBody player = Player();
            CharacterBody monster = Monster();
            // The monster's crits on the player come first and must not count toward the player's
            // streak. The player's ninth crit is not enough; the tenth unlocks.
            for (int i = 0; i < 10; i++)
            {
                Hit(monster, player, 1f, crit: true);
            }
            for (int i = 0; i < 9; i++)
            {
                Hit(player, monster, 1f, crit: true);
            }
            Assert.False(UserProfile.local.HasUnlockable(Charger.instance.UnlockableDef));
            Hit(player, monster, 1f, crit: true);
            Assert.True(UserProfile.local.HasUnlockable(Charger.instance.UnlockableDef));
        }

        [Fact]
        public void OneShotEliteUnlocksChargedBulletAccelerator()
        {
            CharacterBody player = Player();
            // First come an 80-damage hit on a non-elite and an elite hit by a second player;
            // neither unlocks. Only the first player's 80-damage hit on an elite does.
            Hit(player, Monster("LemurianBody"), 80f);
            CharacterBody elite = Monster("LemurianBody");
            elite.isElite = true;
            Hit(Player(), elite, 80f);
            Assert.False(UserProfile.local.HasUnlockable(Accelerator.instance.UnlockableDef));
            elite = Monster("LemurianBody");
            elite.isElite = true;
            Hit(player, elite, 80f);
            Assert.True(UserProfile.local.HasUnlockable(Accelerator.instance.UnlockableDef));
        }

        [Fact]
        public void MainEndingWithChangelingSoulUnlocksOddEgg()
        {
            CharacterBody player = Player(ChangelingSoul.instance.ItemDef);
            // A generic ending does not count, even with the soul held.
            Run.instance.BeginGameOver(new GameEndingDef());
            Assert.False(UserProfile.local.HasUnlockable(BitterRoot.instance.UnlockableDef));

            // With the first player stripped of the soul, and another player holding one, the main
            // ending still grants nothing.
            player.inventory.RemoveItem(ChangelingSoul.instance.ItemDef);
            new UnityEngine.GameObject("Gone").AddComponent<PlayerCharacterMasterController>();
            Player(ChangelingSoul.instance.ItemDef);
            new UnityEngine.GameObject("Run").AddComponent<Run>();
            Run.instance.BeginGameOver(RoR2Content.GameEndings.MainEnding);
            Assert.False(UserProfile.local.HasUnlockable(BitterRoot.instance.UnlockableDef));

            // Once the first player holds the soul again, a main ending run as client unlocks it.
            // Each further game over uses a newly added Run.
            player.inventory.GiveItem(ChangelingSoul.instance.ItemDef);
            new UnityEngine.GameObject("Run").AddComponent<Run>();
            AsClient(() => Run.instance.BeginGameOver(RoR2Content.GameEndings.MainEnding));
            Assert.True(UserProfile.local.HasUnlockable(BitterRoot.instance.UnlockableDef));
        }
    }
}
