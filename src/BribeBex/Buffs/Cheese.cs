/*
 * Adds a stackable buff that, while present, raises the holder's move speed by a flat 4 every time
 * stats are recalculated.
 */
using UnityEngine;
using RoR2;

namespace InsiderItems.Buffs
{

    class CheeseBuff : BuffBase<CheeseBuff>
    {
        public override string BuffName => "Wheeling";
        public override string BuffLangTokenName => "CHEESEWHEEL";
        public override bool CanStack => true;

        public override Sprite BuffIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/cheese/buff.png");

        public override void Hooks()
        {
            On.RoR2.CharacterBody.RecalculateStats += Activate;
        }

        private void Activate(On.RoR2.CharacterBody.orig_RecalculateStats orig, CharacterBody self)
        {
            orig(self);
            if (self.HasBuff(instance.Def))
            {
                // Added after the original recalculation so it isn't overwritten; the bonus is the
                // same for one stack or many.
                self.moveSpeed += 4f;
            }
        }
    }
}
