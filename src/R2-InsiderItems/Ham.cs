/*
 * Adds an uncommon item that, on the server, gives each hit a chance to set the victim burning.
 * Init binds two config entries, registers language and item data, then hooks
 * GlobalEventManager.OnHitEnemy. ChanceBurn lets the original handler run first, then rolls a
 * chance that grows with the attacker's stack count and inflicts a PercentBurn damage-over-time.
 * Both config entries are read through Value on every hit rather than cached.
 */
using System;
using R2API;
using RoR2;
using RoR2.ContentManagement;
using UnityEngine;
using BepInEx.Configuration;
using UnityEngine.Networking;
using UnityEngine.Events;

namespace InsiderItems.Items
{
	class Ham : ItemBase<Ham>
	{
		public override string ItemName => "Grilled Ham";
		public override string ItemLangTokenName => "HAM";
		public override string ItemPickupDesc => "Chance to burn on hit.";
		public override string ItemFullDescription => "<style=cIsDamage>8%</style> <style=cStack>(+8% per stack)</style> chance to <style=cIsDamage>burn</style> an enemy for <style=cIsDamage>120%</style> base damage for <style=cIsUtility>3 seconds</style> <style=cStack>(+1s per stack)</style>.";
		public override string ItemLore => "I thought we were having grilled clams.\n\r\n\rOh no, I said 'grilled hams'. That's what I call hams.";
		public override ItemTier Tier => ItemTier.Tier2;
		public override GameObject ItemModel => Assets.resources.LoadAsset<GameObject>("Assets/Import/ham/ham.prefab");
		public override Sprite ItemIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/ham/finish.png");
		public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Damage };
		/// <summary>
		/// Whole-number percent per stack, multiplied by the stack count before the roll.
		/// </summary>
		private ConfigEntry<int> chance;
		/// <summary>
		/// Burn seconds for the first stack; each extra stack adds one second before the proc
		/// coefficient scales the total.
		/// </summary>
		private ConfigEntry<float> boost;
		public override void Init (ConfigFile config)
		{
			CreateConfig(config);
			CreateLang();
			CreateItem();
			Hooks();
		}

		public override void CreateConfig(ConfigFile config)
		{
			chance = config.Bind<int>("Item: " + ItemName, "Chance", 8, "Chance to cause a bite? (8 = 8%, 10 = 10%, etc.)");
			boost = config.Bind<float>("Item: " + ItemName, "Length", 3, "Base length of burn? (In seconds, disreguarding proc coefficient.)");
		}

		public override ItemDisplayRuleDict CreateItemDisplayRules()
		{
			return new ItemDisplayRuleDict(Array.Empty<ItemDisplayRule>());
		}

		public override void Hooks()
		{
			On.RoR2.GlobalEventManager.OnHitEnemy += ChanceBurn;
		}

		public void ChanceBurn(On.RoR2.GlobalEventManager.orig_OnHitEnemy orig, GlobalEventManager self, DamageInfo info, GameObject victim)
		{
			orig(self, info, victim);
			// Runs only on the server, after the vanilla on-hit logic, and returns early when
			// either the attacker or the victim is missing.
			if (!NetworkServer.active || info.attacker == null || victim == null) return;
			if (info.attacker.GetComponent<CharacterBody>())
			{
				CharacterBody attacker = info.attacker.GetComponent<CharacterBody>();
				if(attacker.inventory == null)
				{
					return;
				}
				// An attacker without this item never reaches the roll.
				int count = attacker.inventory.GetItemCount(Ham.instance.ItemDef);
				if(count > 0)
                {
					
					// With the default 8 and two stacks this rolls 16%; the attacker's master is
					// passed along to the roll.
					if(Util.CheckRoll(chance.Value * count, attacker.master))
					{
						// Duration example: default 3 s with three stacks and a proc coefficient
						// of 0.5 gives (3 + 2) × 0.5 = 2.5 s. Damage is 1.2 times the attacker's
						// base damage, not the damage of this hit.
						RoR2.DotController.InflictDot(victim, info.attacker, RoR2.DotController.DotIndex.PercentBurn, (boost.Value + (count - 1)) * info.procCoefficient, 1.2f * attacker.baseDamage);
					}
				}
			}
		}
	}
}
