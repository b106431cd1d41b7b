/*
 * Exercises the mod's triggered effects end to end. Each test builds bodies with helpers inherited
 * from GameTest, then fires a skill, hit, interaction, equipment use or jump, and checks the
 * resulting buffs, timers, health, drops or inventory counts. Tests do not share state. Each one
 * relies only on the objects it creates, except the chest test, which measures droplets against a
 * count read at its start.
 */
using System.Linq;
using EntityStates;
using InsiderItems.Buffs;
using InsiderItems.Flags;
using InsiderItems.Items;
using RoR2;
using UnityEngine;
using Xunit;

namespace InsiderItems.Tests
{
    public class InteractionTests : GameTest
    {
        [Fact]
        public void CheeseWheelGivesWheelingForItsTimeOnUtilityOnly()
        {
            CharacterBody player = Player(CheeseWheel.instance.ItemDef);
            // Using the primary skill must not grant the buff. Only the utility skill does, and
            // with one stack it lasts 5 seconds.
            player.skillLocator.primary.ExecuteIfReady();
            Assert.False(player.HasBuff(CheeseBuff.instance.Def));
            player.skillLocator.utility.ExecuteIfReady();
            Assert.Equal(5f, TimeOf(player, CheeseBuff.instance.Def));
        }

        [Fact]
        public void NearEmptyDeckGivesArmorOnAnySkill()
        {
            // With two decks, using the secondary skill gives a SmallArmorBoost that lasts 0.5
            // seconds.
            CharacterBody player = Player(Cards.instance.ItemDef, Cards.instance.ItemDef);
            player.skillLocator.secondary.ExecuteIfReady();
            Assert.Equal(0.5f, TimeOf(player, RoR2Content.Buffs.SmallArmorBoost));
        }

        [Fact]
        public void SilentMaskCloaksForHalfTheCooldownOnSpecial()
        {
            CharacterBody player = Player(DemonicMask.instance.ItemDef, DemonicMask.instance.ItemDef);
            // With two masks, the special skill gives both ArmorBoost and Cloak for 5 seconds. The
            // second ExecuteIfReady returns false at once, which shows the skill went on cooldown.
            player.skillLocator.special.ExecuteIfReady();
            Assert.Equal(5f, TimeOf(player, RoR2Content.Buffs.ArmorBoost));
            Assert.Equal(5f, TimeOf(player, RoR2Content.Buffs.Cloak));
            Assert.False(player.skillLocator.special.ExecuteIfReady());
        }

        [Fact]
        public void TinkerersWrenchGivesAWrenchBuffOnEnteringDanger()
        {
            CharacterBody player = Player(Wrench.instance.ItemDef);
            // A hit must grant exactly one of these three buffs, with a 2-second timer. Single
            // fails if none of them is present or if more than one is.
            BuffDef[] wrenchBuffs = { WrenchAttack.instance.Def, WrenchDamage.instance.Def, WrenchMoveSpeed.instance.Def };
            Hit(Monster(), player, 1f);
            Assert.Equal(2f, player.timedBuffs.Single(timed => wrenchBuffs.Contains(timed.buffDef)).timer);

            // 400 FixedUpdate calls are enough for the body to leave danger, as the next assert
            // confirms. After the second hit, exactly one timed buff must be on the player.
            for (int i = 0; i < 400; i++)
            {
                player.FixedUpdate();
            }
            Assert.True(player.outOfDanger);
            Hit(Monster(), player, 1f);
            Assert.Single(player.timedBuffs);
        }

        [Fact]
        public void PocketNrgGivesWarCryWhenABarrelOpens()
        {
            CharacterBody player = Player(InteractionBuff.instance.ItemDef);
            // The barrel is created bare and opened through the player's Interactor. Opening it
            // must set opened and grant WarCry for 6 seconds.
            BarrelInteraction barrel = new GameObject("Barrel").AddComponent<BarrelInteraction>();
            barrel.OnInteractionBegin(player.GetComponent<Interactor>());
            Assert.True(barrel.opened);
            Assert.Equal(6f, TimeOf(player, RoR2Content.Buffs.WarCryBuff));
        }

        [Fact]
        public void EmployeeBadgeMakesAChestDropAnExtraItem()
        {
            ChestBehavior chest = new GameObject("Chest").AddComponent<ChestBehavior>();
            // Droplets are counted against this baseline rather than zero.
            int before = PickupDropletController.instances.Count;
            chest.ItemDrop();
            Assert.Equal(before + 1, PickupDropletController.instances.Count);

            // Once a player holds the badge, ItemDrop on a fresh chest adds two droplets (before +
            // 1 + 2 = before + 3). The chest's dropPickup is left as PickupIndex.none afterwards.
            Player(EmployeeBadge.instance.ItemDef);
            chest = new GameObject("Chest").AddComponent<ChestBehavior>();
            chest.ItemDrop();
            Assert.Equal(before + 3, PickupDropletController.instances.Count);
            Assert.Equal(PickupIndex.none, chest.dropPickup);
        }

        [Fact]
        public void CandyBraceletHealsOnEquipmentUse()
        {
            CharacterBody player = Holding("JOURNAL", CandyBracelet.instance.ItemDef);
            // 50 damage against 110 max health leaves 60. The bracelet's heal on equipment use
            // then adds 5.5, which is 5% of 110.
            Hit(Monster(), player, 50f);
            Assert.True(player.equipmentSlot.ExecuteIfReady());
            Assert.Equal(60f + 5.5f, player.healthComponent.health, 3);

            // With the equipment removed, activation fails and health stays at 65.5, so the heal
            // depends on a successful use.
            player.inventory.SetEquipmentIndex(EquipmentIndex.None);
            Assert.False(player.equipmentSlot.ExecuteIfReady());
            Assert.Equal(65.5f, player.healthComponent.health, 3);
        }

        [Fact]
        public void BrassTrumpetGivesBarrierAndWithStacksWarCry()
        {
            CharacterBody player = Holding("JOURNAL", Trumpet.instance.ItemDef);
            Hit(Monster(), player, 50f);
            player.equipmentSlot.ExecuteIfReady();
            // One trumpet gives a barrier of 110, equal to max health, and no WarCry. A second
            // stack adds a 6-second WarCry.
            Assert.Equal(110f, player.healthComponent.barrier);
            Assert.False(player.HasBuff(RoR2Content.Buffs.WarCryBuff));
            player.inventory.GiveItem(Trumpet.instance.ItemDef);
            player.equipmentSlot.ExecuteIfReady();
            Assert.Equal(6f, TimeOf(player, RoR2Content.Buffs.WarCryBuff));
        }

        [Fact]
        public void SteveRaisesJumpVelocity()
        {
            CharacterBody player = Player(Steve.instance.ItemDef);
            CharacterMotor motor = player.GetComponent<CharacterMotor>();
            GenericCharacterMain.ApplyJumpVelocity(motor, player, 1f, 1f);
            // With both jump multipliers at 1, one Steve raises the jump velocity to 15 × 1.2 =
            // 18.
            Assert.Equal(15f * 1.2f, motor.velocity.y, 3);
        }

        [Fact]
        public void RuneOfJeraMakesACloneWhoseDeathKillsJeraHolders()
        {
            CharacterBody player = Player(Ommoran.instance.ItemDef, Jera.instance.ItemDef);
            // Single holds only if exactly one other body exists, and that body is taken as the
            // clone.
            CharacterBody clone = CharacterBody.readOnlyInstancesList.Single(body => body != player);
            // The clone copies the Ommoran chunk but not Jera. It carries one health modifier and
            // one clone indicator and is on the player team, while the holder's max health drops
            // from 110 to 55.
            Assert.Equal(1, clone.inventory.GetItemCount(Ommoran.instance.ItemDef));
            Assert.Equal(0, clone.inventory.GetItemCount(Jera.instance.ItemDef));
            Assert.Equal(1, clone.inventory.GetItemCount(JeraHealthModifier.instance.ItemDef));
            Assert.Equal(1, clone.inventory.GetItemCount(JeraCloneIndicator.instance.ItemDef));
            Assert.Equal(TeamIndex.Player, clone.teamComponent.teamIndex);
            Assert.Equal(55f, player.maxHealth, 3);

            // Killing the clone must also kill the Jera holder.
            clone.healthComponent.Suicide();
            Assert.False(player.healthComponent.alive);
        }

        [Fact]
        public void VoidItemsCorruptTheirVanillaItems()
        {
            CharacterBody player = Player();
            foreach (ItemBase item in new ItemBase[] { BlankSlate.instance, VoidLeech.instance, VoidAegis.instance, VoidBehemoth.instance, Steve.instance })
            {
                // For each item, two void replacements given before it and one given after are all
                // converted. That leaves 2 + 1 + 1 = 4 of the item and no replacements. Each pass
                // uses a different item pair, so the counts stay independent.
                player.inventory.GiveItem(item.VoidReplacementDef, 2);
                player.inventory.GiveItem(item.ItemDef);
                player.inventory.GiveItem(item.VoidReplacementDef);
                Assert.Equal(0, player.inventory.GetItemCount(item.VoidReplacementDef));
                Assert.Equal(4, player.inventory.GetItemCount(item.ItemDef));
            }
        }
    }
}
