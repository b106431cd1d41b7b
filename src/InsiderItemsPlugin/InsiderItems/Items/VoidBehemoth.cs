/*
 * Implements a void item that turns large single hits into an area explosion. After each enemy hit
 * on the server, it compares the hit's damage to a share of the victim's full health, and more
 * stacks lower that share. When the threshold is met, it shows an explosion effect and fires a
 * blast attack at the hit point. The blast's radius grows with stacks and is scaled by the hit's
 * proc coefficient. The blast has a proc coefficient of zero, so it can never trigger itself
 * again. The item takes the place of Brilliant Behemoth.
 */
using BepInEx.Configuration;
using InsiderItems.Buffs;
using R2API;
using RoR2;
using RoR2.Orbs;
using R2API.Utils;
using UnityEngine.Networking;
using UnityEngine;

namespace InsiderItems.Items
{
    class VoidBehemoth : ItemBase<VoidBehemoth>
    {
        public override string ItemName => "Unstable Dynamite";

        public override string ItemLangTokenName => "VOIDBEHEMOTH";

        public override string ItemPickupDesc => "Large attacks damage nearby enemies for the same amount. <style=cIsVoid>Corrupts all Brilliant Behemoths</style>.";

        public override string ItemFullDescription => "Attacks that deal <style=cIsDamage>50% or more damage</style> <style=cStack>(-5% required per stack)</style> of the attacked's health creates an explosion that deals full damage to nearby enemies. <style=cIsVoid>Corrupts all Brilliant Behemoths</style>.";

        public override string ItemLore => "\"It's alive, do we keep it?\"" +
                                                        "\n\r\n\r\"It does display power, it killed 3 of our men when we weren't looking.\"" +
                                                        "\n\r\n\r\"It has it's uses, we should keep it.\"" +
                                                        "\n\r\n\r<style=cEvent>The crew was dead 5 days later, with the Court deeming their captain guilty of murder.</style>";

        public override ItemTier Tier => ItemTier.VoidTier3;

        public override GameObject ItemModel => Assets.resources.LoadAsset<GameObject>("Assets/Import/dynamite/dynamite.prefab");

        public override Sprite ItemIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/dynamite_icon/finish.png");

        public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Damage };

        public override bool IsVoid => true;

        public override ItemDef VoidReplacementDef { get => RoR2Content.Items.Behemoth; }

        private ConfigEntry<float> boost;

        public override void Init(ConfigFile config)
        {
            CreateConfig(config);
            CreateLang();
            CreateItem();
            Hooks();
        }

        public override void CreateConfig(ConfigFile config)
        {
            // The value is the fraction of the victim's full health that a single hit must reach.
            // Each stack after the first lowers it by 0.05.
            boost = config.Bind<float>("Item: " + ItemName, "Damage Requirement", 0.5f, "How much damage of total health is required to cause an explosion (by percent)?");
        }

        public override ItemDisplayRuleDict CreateItemDisplayRules()
        {
            var rules = new ItemDisplayRuleDict();

            return rules;
        }

        public override void Hooks()
        {
            On.RoR2.GlobalEventManager.OnHitEnemy += OnHit;
        }

        public void OnHit(On.RoR2.GlobalEventManager.orig_OnHitEnemy orig, GlobalEventManager self, DamageInfo info, GameObject hitObject)
        {
            // The original hit handling runs first, so the explosion comes after the hit's normal
            // effects.
            orig(self, info, hitObject);
            if (NetworkServer.active)
            {
                if (info.attacker != null && hitObject != null)
                {
                    // A hit from something that is not a character body has no damage stat to
                    // scale the blast, so it is ignored.
                    if (!info.attacker.GetComponent<CharacterBody>())
                    {
                        return;
                    }

                    if (!hitObject.GetComponent<CharacterBody>())
                    {
                        return;
                    }

                    CharacterBody atkBody = info.attacker.GetComponent<CharacterBody>();
                    CharacterBody vicBody = hitObject.GetComponent<CharacterBody>();

                    // The threshold is measured against the victim's full health, so a victim
                    // without a health component cannot trigger the blast.
                    if (vicBody.healthComponent != null)
                    {
                        int itemCount = VoidBehemoth.instance.GetCount(atkBody);
                        // With the default of 0.5 and 3 stacks, the required share is 0.4, so a
                        // victim with 1000 full health needs a 400-damage hit. At 11 or more
                        // stacks, the share reaches zero or goes below it, and any proccing hit
                        // qualifies. Hits with a zero proc coefficient never qualify.
                        if (itemCount > 0 && info.procCoefficient != 0f && info.damage >= vicBody.healthComponent.fullHealth * (boost.Value - (0.05f * (itemCount - 1))))
                        {
                            // The radius is 1.5 plus 6 per stack, scaled by the triggering hit's
                            // proc coefficient. With 2 stacks, it is 13.5 at a coefficient of 1
                            // and 6.75 at a coefficient of 0.5.
                            float blastRadius = 1.5f + (6 * itemCount);
                            blastRadius *= info.procCoefficient;
                            float blastProc = 1f;
                            // A coefficient of 1 is passed, so the blast is scaled to the full
                            // damage of the triggering hit.
                            float blastDamage = Util.OnHitProcDamage(info.damage, atkBody.damage, blastProc);
                            EffectManager.SpawnEffect(LegacyResourcesAPI.Load<GameObject>("Prefabs/Effects/OmniEffect/OmniExplosionVFXQuick"),
                                new EffectData
                                {
                                    origin = info.position,
                                    scale = blastRadius,
                                    rotation = Util.QuaternionSafeLookRotation(info.force)
                                }, true);
                            // The hit's proc chain is copied and marked with Behemoth, and the
                            // blast carries that marked chain.
                            ProcChainMask procChainMask = info.procChainMask;
                            procChainMask.AddProc(ProcType.Behemoth);
                            BlastAttack blastAttack = new BlastAttack();
                            blastAttack.position = info.position;
                            blastAttack.baseDamage = blastDamage;
                            blastAttack.baseForce = 0f;
                            blastAttack.radius = blastRadius;
                            blastAttack.attacker = info.attacker;
                            blastAttack.inflictor = null;
                            // The blast takes the attacker's team, so it damages the attacker's
                            // enemies rather than its allies.
                            blastAttack.teamIndex = TeamComponent.GetObjectTeam(blastAttack.attacker);
                            blastAttack.crit = info.crit;
                            blastAttack.procChainMask = procChainMask;
                            // A zero proc coefficient means the blast's own hits fail the
                            // procCoefficient check above. This stops them from setting off
                            // further explosions.
                            blastAttack.procCoefficient = 0f;
                            blastAttack.damageColorIndex = DamageColorIndex.Item;
                            // With no falloff, every target inside the radius takes the full blast
                            // damage, whatever its distance from the centre.
                            blastAttack.falloffModel = BlastAttack.FalloffModel.None;
                            blastAttack.damageType = DamageType.Generic;
                            blastAttack.Fire();
                        }
                    }
                }
            }
        }
    }
}
