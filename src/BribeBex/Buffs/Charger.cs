/*
 * Defines a stackable Shocked debuff whose stacks turn hits into bonus damage. After every normal
 * enemy hit, the server checks whether the victim carries stacks and, if so, deals extra non-crit
 * damage scaled by the hit's damage, the attacker's count of the Charger item and the stack count.
 * At ten or more stacks it also clears every stack and stuns the victim.
 */
using RoR2;
using UnityEngine;
using UnityEngine.Networking;

namespace InsiderItems.Buffs
{
    class Shocked : BuffBase<Shocked>
    {
        public override string BuffName => "Shocked";
        public override string BuffLangTokenName => "SHOCKED";
        public override bool CanStack => true;

        public override Sprite BuffIcon => Assets.resources2.LoadAsset<Sprite>("Assets/Import/charger/electric.png");

        public override void Hooks()
        {
            On.RoR2.GlobalEventManager.OnHitEnemy += Charge;
        }

        public static void Charge(On.RoR2.GlobalEventManager.orig_OnHitEnemy orig, GlobalEventManager self, DamageInfo info, GameObject victim)
        {
            // The original hit logic runs first, so all the usual on-hit effects happen before the
            // bonus damage is added.
            orig.Invoke(self, info, victim);
            if (NetworkServer.active)
            {
                // Both sides need a CharacterBody, because the stacks, health component and
                // Charger count are read from them below.
                if (victim != null && victim.GetComponent<CharacterBody>())
                {
                    if (info.attacker != null && info.attacker.GetComponent<CharacterBody>())
                    {
                        CharacterBody cbVictim = victim.GetComponent<CharacterBody>();
                        CharacterBody cbAtk = info.attacker.GetComponent<CharacterBody>();
                        if (cbVictim.HasBuff(instance.Def) && cbVictim.healthComponent != null && cbAtk.inventory != null)
                        {
                            // Read before the stacks are cleared, so a ten-stack burst still
                            // scales by the full count.
                            int count = cbVictim.GetBuffCount(instance.Def);
                            if (count >= 10)
                            {
                                // Removes one stack per pass, so it takes as many calls as there
                                // are stacks to empty the buff.
                                for (int i = 0; i < count; i++)
                                {
                                    cbVictim.RemoveBuff(instance.Def);
                                }
                                SetStateOnHurt.SetStunOnObject(victim, 3);
                            }
                            DamageInfo dam = new DamageInfo { attacker = info.attacker, inflictor = info.inflictor, position = info.position, procChainMask = info.procChainMask, procCoefficient = info.procCoefficient, damageType = info.damageType };
                            // 10% of the hit per Charger item per stack: a 100-damage hit with 2
                            // Charger items on 10 stacks deals 100 × 0.1 × 2 × 10 = 200; with no
                            // Charger items the bonus is 0.
                            dam.damage = info.damage * (0.1f * cbAtk.inventory.GetItemCount(Items.Charger.instance.ItemDef) * count);
                            dam.damageColorIndex = DamageColorIndex.Bleed;
                            dam.crit = false;
                            dam.force = Vector3.zero;
                            cbVictim.healthComponent.TakeDamage(dam);
                        }
                    }
                }
            }
        }
    }
}
