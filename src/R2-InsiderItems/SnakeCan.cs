/*
 * Gives a carrier's hits a stacking percent chance to apply both bleed and poison to the victim.
 * The OnHitEnemy hook lets the game's original on-hit handling run first. Then, on the server, it
 * rolls the chance from the attacker's stack count. On a success it inflicts both damage-over-time
 * effects together.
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
	class SnakeCan : ItemBase<SnakeCan>
	{
		public override string ItemName => "Defunct Snake Repellent";
		public override string ItemLangTokenName => "SNAKECAN";
		public override string ItemPickupDesc => "Occasionally inflict poison and bleed on hit.";
		public override string ItemFullDescription => "Direct attacks have a <style=cIsDamage>5% chance</style> <style=cStack>(+5% per stack)</style> to bite and cause <style=cIsUtility>bleed and poison on hit</style>.";
		public override string ItemLore => "Order: Camping Snake Repellent\r\nTracking Number: 776**********\r\nEstimated Delivery: 07/11/2054\r\nShipping Method:  Standard\r\nShipping Address: Aerie of Sand, Mars\r\nShipping Details: \r\n\r\nThis stuff is guarenteed to work. I know last time it didn't, and I did pay for your hospital bills, but this time I can assure you it will work. New formula, new spray nozzle, this should cover EVERYTHING. Have fun camping out in the Aerie!";
		public override ItemTier Tier => ItemTier.Tier2;
		public override GameObject ItemModel => Assets.resources.LoadAsset<GameObject>("Assets/Import/snake/can.prefab");
		public override Sprite ItemIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/snake_icon/finish.png");
		public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Damage };
		/// <summary>
		/// Whole-number percent per stack, because Util.CheckRoll takes a chance from 0 to 100.
		/// </summary>
		private ConfigEntry<int> boost;
		public override void Init (ConfigFile config)
		{
			CreateConfig(config);
			CreateLang();
			CreateItem();
			Hooks();
		}

		public override void CreateConfig(ConfigFile config)
		{
			boost = config.Bind<int>("Item: " + ItemName, "Chance", 5, "Chance to cause a bite? (5 = 5%, 10 = 10%, etc.)");
		}

		public override ItemDisplayRuleDict CreateItemDisplayRules()
		{
			return new ItemDisplayRuleDict(Array.Empty<ItemDisplayRule>());
		}

		public override void Hooks()
		{
			On.RoR2.GlobalEventManager.OnHitEnemy += ChancePoison;
		}

		public void ChancePoison(On.RoR2.GlobalEventManager.orig_OnHitEnemy orig, GlobalEventManager self, DamageInfo info, GameObject victim)
		{
			// This call comes before the early returns, so normal on-hit effects run for every
			// hit, including hits without an attacker or off the server.
			orig(self, info, victim);
			if (!NetworkServer.active || info.attacker == null || victim == null) return;
			if (info.attacker.GetComponent<CharacterBody>())
			{
				CharacterBody attacker = info.attacker.GetComponent<CharacterBody>();
				if(attacker.inventory == null)
				{
					return;
				}
				int count = attacker.inventory.GetItemCount(SnakeCan.instance.ItemDef);
				if(count > 0)
                {
					
					// The chance grows linearly. The default 5 with three stacks rolls at 15%, and
					// twenty stacks reach 100%. The proc coefficient does not affect the roll,
					// only the durations below.
					if(Util.CheckRoll(boost.Value * count, attacker.master))
					{
						// Durations scale with the hit's proc coefficient. At 1.0, bleed lasts 3
						// seconds and poison 10 seconds; at 0.5 they last 1.5 and 5 seconds. The
						// values 0.7 and 0.5 are damage multipliers.
						RoR2.DotController.InflictDot(victim, info.attacker, RoR2.DotController.DotIndex.Bleed, 3 * info.procCoefficient, 0.7f);
						RoR2.DotController.InflictDot(victim, info.attacker, RoR2.DotController.DotIndex.Poison, 10 * info.procCoefficient, 0.5f);
					}
				}
			}
		}
	}
}
