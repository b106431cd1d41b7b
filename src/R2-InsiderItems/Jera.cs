/*
 * Implements a lunar item that splits its holder into a clone and ties their lives together. Two
 * server-side global events drive it. When an inventory changes, a holder gets a JeraBehaviour,
 * which is asked to split while fewer clones were spawned than Jera stacks held, and receives one
 * JeraHealthModifier per Jera stack. When any character dies carrying JeraCloneIndicator, every
 * player body holding Jera is killed.
 */
using System;
using System.Text;
using R2API;
using RoR2;
using RoR2.ContentManagement;
using UnityEngine;
using BepInEx.Configuration;
using UnityEngine.Networking;
using UnityEngine.Events;
using InsiderItems.Flags;
using InsiderItems.Behaviours;

namespace InsiderItems.Items
{
	class Jera : ItemBase<Jera>
	{
		public override string ItemName => "Rune of Jera";
		public override string ItemLangTokenName => "JERA";
		public override string ItemPickupDesc => "<style=cKeywordName>Abundance.</style> Split into two characters.";
		public override string ItemFullDescription => "Gain a <style=cIsUtility>clone that has all of your items</style>, however, <color=#FF7F7F>lose half your health</color>. <color=#FF7F7F>All players using Jera die if a clone dies</color>.";
		public override string ItemLore => "<style=cKeywordName>Abundance.</style>";
		public override ItemTier Tier => ItemTier.Lunar;
		public override GameObject ItemModel => Assets.resources.LoadAsset<GameObject>("Assets/Import/jera/jera.prefab");
		public override Sprite ItemIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/jera/finish.png");
		public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Utility };
		public override void Init (ConfigFile config)
		{
			CreateConfig(config);
			CreateLang();
			CreateItem();
			Hooks();
		}

		public override void CreateConfig(ConfigFile config)
		{
			
		}

		public override ItemDisplayRuleDict CreateItemDisplayRules()
		{
			return new ItemDisplayRuleDict(Array.Empty<ItemDisplayRule>());
		}

		public override void Hooks()
		{
			CharacterBody.onBodyInventoryChangedGlobal += CharacterBody_onBodyInventoryChangedGlobal;
			GlobalEventManager.onCharacterDeathGlobal += GlobalEventManager_onCharacterDeathGlobal;
		}

        /// <summary>
        /// A death counts as a clone's death when the victim carries at least one
        /// JeraCloneIndicator item.
        /// </summary>
        private void GlobalEventManager_onCharacterDeathGlobal(DamageReport report)
        {
			if (NetworkServer.active && report.victimBody != null)
			{
				CharacterBody body = report.victimBody;
				if (body.inventory != null && body.inventory.GetItemCount(JeraCloneIndicator.instance.ItemDef) > 0)
				{
					foreach (PlayerCharacterMasterController master in PlayerCharacterMasterController.instances)
					{
						if (master.body && master.body.inventory)
						{
							if (GetCount(master.body) > 0)
							{
								// Every player holding Jera dies, not only the one the dead clone
								// was split from.
								master.body.healthComponent.Suicide();
							}
						}
					}
				}
			}
		}

        /// <summary>
        /// Fires on every inventory change of any body; only server bodies holding Jera get past
        /// the first check.
        /// </summary>
        private void CharacterBody_onBodyInventoryChangedGlobal(CharacterBody body)
		{
			if (NetworkServer.active && body != null && GetCount(body) > 0)
			{
				// The component is added once, so its spawned counter persists across later
				// pickups.
				if (!body.gameObject.GetComponent<JeraBehaviour>())
				{
					body.gameObject.AddComponent<JeraBehaviour>();
				}
				JeraBehaviour jera = body.gameObject.GetComponent<JeraBehaviour>();
				// Splits only while spawned is below the Jera stack count and never on a body that
				// has JeraCloneIndicator. Example: spawned at 1 after picking up a second Jera
				// triggers one more Split.
				if (jera.spawned < GetCount(body) && jera.GetComponent<JeraCloneIndicator>() == null)
				{
					jera.Split(body);
				}
				// Tops JeraHealthModifier up to the Jera count: with 2 Jera and 0 modifiers the
				// loop gives two. Extra modifiers are never removed when Jera is lost.
				var curseCount = body.inventory.GetItemCount(JeraHealthModifier.instance.ItemDef);
				for(int i = curseCount; i < GetCount(body); i++)
				{
					body.inventory.GiveItem(JeraHealthModifier.instance.ItemDef);
				}
			}
		}
	}
}
