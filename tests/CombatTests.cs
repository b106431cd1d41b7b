/*
 * Checks item effects in combat. Each test spawns a Commando player holding the items under test
 * and one or more Golem or Lemurian monsters, deals hits through the base class's Hit, and then
 * asserts on health, barrier, buffs, damage over time, money, inventory or notifications. The
 * expected numbers come from the starting health the bodies have here (480 for a Golem, 110 for
 * the player, 80 for a Lemurian), the hit sizes, and the Chance of 100 that GameTest's config file
 * sets for several items. Tests that need another config value wrap their hits in With.
 */
using InsiderItems.Buffs;
using InsiderItems.Items;
using RoR2;
using UnityEngine;
using Xunit;

namespace InsiderItems.Tests
{
    public class CombatTests : GameTest
    {
        [Fact]
        public void ChargedBulletAcceleratorAddsBoostedDamage()
        {
            CharacterBody monster = Monster();
            Hit(Player(Accelerator.instance.ItemDef), monster, 12f);
            // The 12-damage hit lands, and the accelerator adds 120 more, ten times the hit; the
            // config's Chance of 100 makes it act on every hit.
            Assert.Equal(480f - 12f - 120f, monster.healthComponent.health, 3);
        }

        [Fact]
        public void BlankSlateGivesBarrierOnHit()
        {
            CharacterBody player = Player(BlankSlate.instance.ItemDef, BlankSlate.instance.ItemDef);
            Hit(player, Monster(), 1f);
            // Two stacks turn a 1-damage hit into 4 barrier.
            Assert.Equal(4f, player.healthComponent.barrier);
        }

        [Fact]
        public void ChargingBlockCritsStackShockedWhichAddsDamageThenStunsAndClearsAtTen()
        {
            CharacterBody player = Player(Charger.instance.ItemDef);
            CharacterBody monster = Monster();
            Hit(player, monster, 10f, crit: true);
            Hit(player, monster, 10f, crit: true);
            Assert.Equal(2, monster.GetBuffCount(Shocked.instance.Def));
            // Each crit deals its 10 plus one point for each Shocked stack then held: 1 extra on
            // the first crit and 2 on the second, so 480 - 23 = 457.
            Assert.Equal(480f - 10f - 1f - 10f - 2f, monster.healthComponent.health, 3);

            // Eight more crits bring the count to ten, at which point the stacks clear and the
            // Golem is stunned for 3 seconds.
            for (int i = 2; i < 10; i++)
            {
                Hit(player, monster, 10f, crit: true);
            }
            Assert.Equal(0, monster.GetBuffCount(Shocked.instance.Def));
            Assert.Equal(3f, monster.GetComponent<SetStateOnHurt>().stunDuration);
        }

        [Fact]
        public void GrilledHamBurnsAndSnakeCanBleedsAndPoisons()
        {
            CharacterBody player = Player(Ham.instance.ItemDef);
            CharacterBody monster = Monster();
            Hit(player, monster, 1f);
            Assert.True(DotController.FindDotController(monster.gameObject).HasDotActive(DotController.DotIndex.PercentBurn));

            // The second item goes to the same player, so the second hit carries both Ham and
            // Snake Can.
            player.inventory.GiveItem(SnakeCan.instance.ItemDef);
            Hit(player, monster, 1f);
            DotController dots = DotController.FindDotController(monster.gameObject);
            Assert.True(dots.HasDotActive(DotController.DotIndex.Bleed) && dots.HasDotActive(DotController.DotIndex.Poison));
        }

        [Fact]
        public void UnstableDynamiteDamagesOtherEnemiesNearby()
        {
            CharacterBody near = Monster("LemurianBody", 4f);
            CharacterBody far = Monster("LemurianBody", 20f);
            // The struck Lemurian stands at x = 1. The one at x = 4, 3 units away, takes the full
            // 40; the one at x = 20 keeps all 80.
            Hit(Player(VoidBehemoth.instance.ItemDef), Monster("LemurianBody", 1f), 40f);
            Assert.Equal(40f, near.healthComponent.health, 3);
            Assert.Equal(80f, far.healthComponent.health, 3);
        }

        [Fact]
        public void WarpedSproutDrainsTheAttackerAndHealsTheHolder()
        {
            CharacterBody player = Player(VoidLeech.instance.ItemDef);
            CharacterBody monster = Monster();
            Hit(monster, player, 50f);
            // The attacker loses 2% of its 480 health (9.6). The player, left at 60 by the 50 hit,
            // heals back 10.
            Assert.Equal(480f * 0.98f, monster.healthComponent.health, 3);
            Assert.Equal(110f - 50f + 10f, player.healthComponent.health, 3);
        }

        [Fact]
        public void ElectromagneticVaultSendsGoldOnCrit()
        {
            // At difficulty 2, a crit pays 4 money and a plain hit pays nothing.
            Run.instance.difficultyCoefficient = 2f;
            CharacterBody player = Player(GoldOnCritical.instance.ItemDef);
            Hit(player, Monster(), 1f);
            Assert.Equal(0u, player.master.money);
            Hit(player, Monster(), 1f, crit: true);
            Assert.Equal(4u, player.master.money);
        }

        [Fact]
        public void ExperimentalJetsGiveWarCryOnALargeHit()
        {
            CharacterBody player = Player(Jet.instance.ItemDef);
            // A 50 hit on the 110-health player does not trigger War Cry; a 55 hit, half that
            // health, gives 8 seconds of it.
            Hit(Monster(), player, 50f);
            Assert.False(player.HasBuff(RoR2Content.Buffs.WarCryBuff));
            Hit(Monster(), player, 55f);
            Assert.Equal(8f, TimeOf(player, RoR2Content.Buffs.WarCryBuff));
        }

        [Fact]
        public void CheapDrumstickBreaksAtLowHealth()
        {
            CharacterBody player = Player(Drumstick.instance.ItemDef, Drumstick.instance.ItemDef);
            // The 70 hit leaves 40 of 110 health and both stacks stay. The next 20 leaves 20
            // health, both stacks turn into consumed drumsticks, and a single notification is
            // queued.
            Hit(Monster(), player, 70f);
            Assert.Equal(2, player.inventory.GetItemCount(Drumstick.instance.ItemDef));
            Hit(Monster(), player, 20f);
            Assert.Equal(0, player.inventory.GetItemCount(Drumstick.instance.ItemDef));
            Assert.Equal(2, player.inventory.GetItemCount(DrumstickConsumed.instance.ItemDef));
            Assert.Single(player.master.GetComponent<CharacterMasterNotificationQueue>().notifications);
        }

        [Fact]
        public void KenosViRaisesBaseShieldOnKillForEachStack()
        {
            CharacterBody player = Player(VoidAegis.instance.ItemDef, VoidAegis.instance.ItemDef, VoidAegis.instance.ItemDef);
            // The 100 hit kills the 80-health Lemurian, and three stacks give 3 base shield.
            Hit(player, Monster("LemurianBody"), 100f);
            Assert.Equal(3f, player.baseMaxShield);
        }

        [Fact]
        public void QuantumScrapperGivesScrapAfterTheKillCount()
        {
            // Kills count per holder. After three kills (the player's, a plain player's and the
            // other holder's), the player still has no scrap, so neither of the other two kills
            // counted toward it. The player's second kill then gives 2 white scrap, 1 green scrap
            // and three notifications.
            With("Item: Quantum Scrapper", "Kill Requirement", 2, () =>
            {
                CharacterBody player = Player(ScrapGenerator.instance.ItemDef);
                CharacterBody other = Player(ScrapGenerator.instance.ItemDef);
                Hit(player, Monster("LemurianBody"), 100f);
                Hit(Player(), Monster("LemurianBody"), 100f);
                Hit(other, Monster("LemurianBody"), 100f);
                Assert.Equal(0, player.inventory.GetItemCount(RoR2Content.Items.ScrapWhite));
                Hit(player, Monster("LemurianBody"), 100f);
                Assert.Equal(2, player.inventory.GetItemCount(RoR2Content.Items.ScrapWhite));
                Assert.Equal(1, player.inventory.GetItemCount(RoR2Content.Items.ScrapGreen));
                Assert.Equal(3, player.master.GetComponent<CharacterMasterNotificationQueue>().notifications.Count);
            });
        }

        [Fact]
        public void NoItemActsOnAMissedRollOrForAnAttackerWithoutInventory()
        {
            CharacterBody monster = Monster();
            // A Chance of 0 leaves only the hit itself: 480 - 12 = 468.
            With("Item: Charged Bullet Accelerator", "Chance", 0, () => Hit(Player(Accelerator.instance.ItemDef), monster, 12f));
            Assert.Equal(468f, monster.healthComponent.health, 3);

            // The beetle is instantiated straight from its prefab rather than spawned by a master.
            // Its crit therefore deals just 12 (468 - 12 = 456), with no damage over time and no
            // Shocked.
            CharacterBody stray = Object.Instantiate(BodyCatalog.FindBodyPrefab("BeetleBody")).GetComponent<CharacterBody>();
            Hit(stray, monster, 12f, crit: true);
            Assert.Equal(456f, monster.healthComponent.health, 3);
            Assert.Null(DotController.FindDotController(monster.gameObject));
            Assert.False(monster.HasBuff(Shocked.instance.Def));
        }
    }
}
