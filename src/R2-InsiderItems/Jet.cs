/*
 * Gives a carrier a timed WarCryBuff when a single hit deals at least a configured fraction of its
 * full health, and that fraction shrinks with each extra stack. The HealthComponent.TakeDamage
 * hook checks the incoming damage on the server before it passes the hit to the original method,
 * so the comparison sees the damage value as it arrives. Init binds both config entries before it
 * creates the item and the hook, and the hook reads them on every hit.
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
	class Jet : ItemBase<Jet>
	{
		public override string ItemName => "Experimental Jets";
		public override string ItemLangTokenName => "JET";
		public override string ItemPickupDesc => "Taking large damage increases move speed and attack speed momentarily.";
		public override string ItemFullDescription => "Taking <style=cIsDamage>50% or more damage</style> <style=cStack>(-5% per stack)</style> increases attack and move speed for 8 seconds.";
		public override string ItemLore => "Order: Jet Attachments\r\nTracking Number: 637**********\r\nEstimated Delivery: 08/26/2056\r\nShipping Method:  Fragile\r\nShipping Address: Shadownight Experimental Labs Co., Cygni B b\r\nShipping Details: \r\n\r\nYou reqested specifically \"Broken and/or tinkerable.\" with your order? If this was a mistake, call back at [ REDACTED ] and we can get you a new one.\n\r\n\r(P.S. And if not, please tell me what you're up to! Experimenting on old equipment?)";
		public override ItemTier Tier => ItemTier.Tier2;
		public override GameObject ItemModel => Assets.resources.LoadAsset<GameObject>("Assets/Import/jet/jet.prefab");
		public override Sprite ItemIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/jet_icon/finish.png");
		public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Utility };
		/// <summary>
		/// This is a fraction of full health, not a percent, so 0.5 means half.
		/// </summary>
		private ConfigEntry<float> boost;
		private ConfigEntry<int> length;
		public override void Init (ConfigFile config)
		{
			CreateConfig(config);
			CreateLang();
			CreateItem();
			Hooks();
		}

		public override void CreateConfig(ConfigFile config)
		{
			boost = config.Bind<float>("Item: " + ItemName, "Damage Requirement", 0.5f, "How much damage of total health is required to cause an explosion (by percent)?");
			length = config.Bind<int>("Item: " + ItemName, "Length", 8, "How long does the buff last?");
		}

		public override ItemDisplayRuleDict CreateItemDisplayRules()
		{
			return new ItemDisplayRuleDict(Array.Empty<ItemDisplayRule>());
		}

		public override void Hooks()
		{
			On.RoR2.HealthComponent.TakeDamage += TakeDamage;
		}

		public void TakeDamage(On.RoR2.HealthComponent.orig_TakeDamage orig, HealthComponent self, DamageInfo info)
		{
			if (!NetworkServer.active) return;
			else
			{
				if (self.body != null)
				{
					if(self.body.inventory != null)
					{
						CharacterBody holder = self.body;
						int count = holder.inventory.GetItemCount(Jet.instance.ItemDef);
						if(count > 0)
						{
							// The threshold falls by 0.05 for each extra stack. With the default
							// 0.5, three stacks and 200 full health, the fraction is 0.4, so a hit
							// of 80 damage or more triggers the buff. From eleven stacks on, the
							// fraction is zero or below, so every hit qualifies.
							if(info.damage >= self.fullHealth * (boost.Value - (0.05f * (count - 1))))
							{
								// The buff length is whole seconds and does not grow with stacks.
								holder.AddTimedBuff(RoR2Content.Buffs.WarCryBuff, length.Value);
							}
						}
					}
				}
				orig(self, info);
			}
		}
	}
}
