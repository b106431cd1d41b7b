/*
 * Checks stat hooks by building bodies with items or buffs and comparing the computed stats with
 * the base values they imply: 110 max health, 12 damage, 7 move speed and attack speed 1. Several
 * tests repeat RecalculateStats under AsClient, so the expected values must also hold there.
 */
using InsiderItems.Buffs;
using InsiderItems.Flags;
using InsiderItems.Items;
using RoR2;
using UnityEngine;
using Xunit;

namespace InsiderItems.Tests
{
    public class StatTests : GameTest
    {
        [Fact]
        public void AppleJuiceGivesHealthAndShield()
        {
            CharacterBody body = Player(AppleJuice.instance.ItemDef);
            // One juice gives 110 × 1.04 = 114.4 health and 0.04 × 110 = 4.4 shield.
            Assert.Equal(110f * 1.04f, body.maxHealth, 3);
            Assert.Equal(0.04f * 110f, body.maxShield, 3);
        }

        [Fact]
        public void OddEggGivesHealth()
        {
            // One egg gives 110 × 1.08 = 118.8 health.
            Assert.Equal(110f * 1.08f, Player(BitterRoot.instance.ItemDef).maxHealth, 3);
        }

        [Fact]
        public void OmmoranChunkAddsBaseDamageScaledByDifficulty()
        {
            // At difficulty 3, one chunk adds 2 × 3 = 6 to the base damage of 12, giving 18.
            Run.instance.difficultyCoefficient = 3f;
            Assert.Equal(12f + 2f * 3f, Player(Ommoran.instance.ItemDef).damage, 3);
        }

        [Fact]
        public void YellowCapBoostsByItsRollWhichARunRollsAgain()
        {
            YellowCap cap = YellowCap.instance;
            // The roll is set out of range, so the assert shows that creating a Run rolls a new
            // value within 0 to 99.
            cap.damageMultAdd = -1f;
            new GameObject("Run").AddComponent<Run>();
            Assert.InRange(cap.damageMultAdd, 0f, 99f);

            CharacterBody body = Player(YellowCap.instance.ItemDef, YellowCap.instance.ItemDef);
            // Two caps divide the roll by 75 and six divide it by 25, so each stack adds roll/150.
            // With a roll of 30, two stacks give 12 × 1.4 = 16.8 damage.
            Assert.Equal(12f * (1f + cap.damageMultAdd / 75f), body.damage, 3);
            Assert.Equal(7f * (1f + cap.moveSpeedMultAdd / 75f), body.moveSpeed, 3);
            Assert.Equal(1f + cap.attackSpeedMultAdd / 75f, body.attackSpeed, 3);

            body.inventory.GiveItem(YellowCap.instance.ItemDef, 4);
            Assert.Equal(12f * (1f + cap.damageMultAdd / 25f), body.damage, 3);
        }

        [Fact]
        public void CheapDrumstickAddsAttackSpeed()
        {
            // Each stick adds 0.28: two give 1.56 on the server, and one gives 1.28 under
            // AsClient.
            Assert.Equal(1.56f, Player(Drumstick.instance.ItemDef, Drumstick.instance.ItemDef).attackSpeed, 3);
            AsClient(() => Assert.Equal(1.28f, Player(Drumstick.instance.ItemDef).attackSpeed, 3));
        }

        [Fact]
        public void WheelingAddsMoveSpeed()
        {
            CharacterBody body = Player();
            body.AddBuff(CheeseBuff.instance.Def);
            // Wheeling raises move speed from 7 to 11, and the value holds after a client-side
            // recalculation.
            Assert.Equal(11f, body.moveSpeed, 3);
            AsClient(body.RecalculateStats);
            Assert.Equal(11f, body.moveSpeed, 3);
        }

        [Fact]
        public void WrenchBuffsBoostStatsForEachStack()
        {
            CharacterBody body = Player();
            body.AddBuff(WrenchAttack.instance.Def);
            body.AddBuff(WrenchAttack.instance.Def);
            body.AddBuff(WrenchDamage.instance.Def);
            body.AddBuff(WrenchMoveSpeed.instance.Def);
            // Two attack stacks take attack speed from 1 to 2. One damage stack gives 12 × 1.1 =
            // 13.2, and one move stack gives 7 × 1.3 = 9.1.
            Assert.Equal(2f, body.attackSpeed, 3);
            Assert.Equal(13.2f, body.damage, 3);
            Assert.Equal(9.1f, body.moveSpeed, 3);
        }

        [Fact]
        public void CurseOfTheJeraLowersMaxHealth()
        {
            CharacterBody body = Player(JeraHealthModifier.instance.ItemDef);
            // Max health halves from 110 to 55, and current health matches it.
            Assert.Equal(55f, body.maxHealth, 3);
            Assert.Equal(55f, body.healthComponent.health, 3);
        }

        [Fact]
        public void ChangelingSoulCutsCooldownsForEachStackPastTheFirst()
        {
            CharacterBody body = Player(ChangelingSoul.instance.ItemDef);
            // One soul leaves the utility recharge at 6. Three bring it to 4 while the special
            // stays at 6, and the value must hold after a client-side recalculation.
            Assert.Equal(6f, body.skillLocator.utility.finalRechargeInterval);
            body.inventory.GiveItem(ChangelingSoul.instance.ItemDef, 2);
            Assert.Equal(4f, body.skillLocator.utility.finalRechargeInterval);
            Assert.Equal(6f, body.skillLocator.special.finalRechargeInterval);
            AsClient(body.RecalculateStats);
            Assert.Equal(4f, body.skillLocator.utility.finalRechargeInterval);
        }
    }
}
