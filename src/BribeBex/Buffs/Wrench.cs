/*
 * Three stackable buffs each add a per-stack bonus to one stat multiplier: attack speed, damage or
 * movement speed. Each class subscribes a handler to RecalculateStatsAPI.GetStatCoefficients in
 * Hooks. During a stat recalculation, that handler looks up its own buff on the body through the
 * static instance's Def and scales the bonus by the stack count. The three classes share no state
 * beyond that event, so their bonuses add together independently.
 */
using R2API;
using RoR2;

namespace InsiderItems.Buffs
{
    class WrenchAttack : BuffBase<WrenchAttack>
    {
        public override string BuffName => "Wrench Attack Speed Boost";
        public override string BuffLangTokenName => "WRENCHATTACK";
        /// <summary>
        /// Because stacking is allowed, GetBuffCount can exceed one and every bonus below grows
        /// linearly with stacks.
        /// </summary>
        public override bool CanStack => true;

        public override UnityEngine.Sprite BuffIcon => Assets.resources.LoadAsset<UnityEngine.Sprite>("Assets/Import/wrench/Buffs/attack.png");

        public override void Hooks()
        {
            RecalculateStatsAPI.GetStatCoefficients += RecalculateStatsAPI_GetStatCoefficients;
        }

        private void RecalculateStatsAPI_GetStatCoefficients(CharacterBody body, RecalculateStatsAPI.StatHookEventArgs args)
        {
            // Bodies without this buff are skipped, so the handler leaves their stats untouched.
            if(body.HasBuff(instance.Def))
            {
                int buffCount = body.GetBuffCount(instance.Def);
                // The value is added to the attack speed multiplier, not multiplied into it: 3
                // stacks add 0.5 × 3 = 1.5, or +150% attack speed on top of other additive
                // bonuses.
                args.attackSpeedMultAdd += 0.5f * buffCount;
            }
        }
    }

    class WrenchDamage : BuffBase<WrenchDamage>
    {
        public override string BuffName => "Wrench Damage Boost";
        public override string BuffLangTokenName => "WRENCHDAMAGE";
        public override bool CanStack => true;

        public override UnityEngine.Sprite BuffIcon => Assets.resources.LoadAsset<UnityEngine.Sprite>("Assets/Import/wrench/Buffs/damage.png");

        public override void Hooks()
        {
            RecalculateStatsAPI.GetStatCoefficients += RecalculateStatsAPI_GetStatCoefficients;
        }

        private void RecalculateStatsAPI_GetStatCoefficients(CharacterBody body, RecalculateStatsAPI.StatHookEventArgs args)
        {
            if (body.HasBuff(instance.Def))
            {
                int buffCount = body.GetBuffCount(instance.Def);
                // Each stack adds 0.1 to the damage multiplier: 4 stacks add 0.4, or +40% damage.
                args.damageMultAdd += 0.1f * buffCount;
            }
        }
    }

    class WrenchMoveSpeed : BuffBase<WrenchMoveSpeed>
    {
        public override string BuffName => "Wrench Move Speed Boost";
        public override string BuffLangTokenName => "WRENCHMOVE";
        public override bool CanStack => true;

        public override UnityEngine.Sprite BuffIcon => Assets.resources.LoadAsset<UnityEngine.Sprite>("Assets/Import/wrench/Buffs/move.png");

        public override void Hooks()
        {
            RecalculateStatsAPI.GetStatCoefficients += RecalculateStatsAPI_GetStatCoefficients;
        }

        private void RecalculateStatsAPI_GetStatCoefficients(CharacterBody body, RecalculateStatsAPI.StatHookEventArgs args)
        {
            if (body.HasBuff(instance.Def))
            {
                int buffCount = body.GetBuffCount(instance.Def);
                // Each stack adds 0.3 to the movement speed multiplier: 2 stacks add 0.6, or +60%
                // movement speed.
                args.moveSpeedMultAdd += 0.3f * buffCount;
            }
        }
    }
}
