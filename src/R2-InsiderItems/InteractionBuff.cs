/*
 * Gives a carrier a timed WarCryBuff whenever it begins interacting with a barrel, with the buff
 * length read from a config entry and growing with each extra stack. Init binds the config before
 * it builds the language strings and the item, and then attaches the barrel hook. The hook works
 * only while a server is active, and it adds the buff before it calls the barrel's original
 * interaction.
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
	class InteractionBuff : ItemBase<InteractionBuff>
	{
		public override string ItemName => "Pocket NR-g";
		public override string ItemLangTokenName => "INTERACTIONBUFF";
		public override string ItemPickupDesc => "Barrels give a speed boost a few seconds upon opening.";
		public override string ItemFullDescription => "Barrels give a <style=cIsUtility>speed and attack boost</style> for 6 seconds. <style=cStack>(+3 seconds per stack)</style>";
		public override string ItemLore => "\"Did you know that the barrels here actually have small drinks in them?\"\n\r\n\rHe pulls out a drink from the small barrel.\n\r\n\r\"No, I never saw them.\"\n\r\n\r\"Yeah, you have to dig in to find it. Want one?\" He said, taking a drink from another barrel.";
		public override ItemTier Tier => ItemTier.Tier2;
		public override GameObject ItemModel => Assets.resources.LoadAsset<GameObject>("Assets/Import/interactable/can.prefab");
		public override Sprite ItemIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/interactable_icon/finish.png");
		public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Utility };
		/// <summary>
		/// Buff length in seconds at one stack. Half of this value is also the bonus added for each
		/// extra stack.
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
			boost = config.Bind<int>("Item: " + ItemName, "Buff Time", 6, "How long does the buff last?");
		}

		public override ItemDisplayRuleDict CreateItemDisplayRules()
		{
			return new ItemDisplayRuleDict(Array.Empty<ItemDisplayRule>());
		}

		public override void Hooks()
		{
			On.RoR2.BarrelInteraction.OnInteractionBegin += Interact;
		}

		public void Interact(On.RoR2.BarrelInteraction.orig_OnInteractionBegin orig, BarrelInteraction self, Interactor interactor)
		{
			if (!NetworkServer.active) return;
			else
			{
				if(interactor.gameObject.GetComponent<CharacterBody>() != null)
				{
					CharacterBody holder = interactor.gameObject.GetComponent<CharacterBody>();
					if(holder.inventory != null)
					{
						// With zero stacks no buff is added, but the barrel still runs its own
						// interaction below.
						int count = holder.inventory.GetItemCount(InteractionBuff.instance.ItemDef);
						if(count > 0)
						{
							// Integer division halves the config value. With the default 6 and
							// three stacks, the buff lasts 6 + 3 * 2 = 12 seconds. A value of 5
							// adds only 2 seconds per extra stack.
							holder.AddTimedBuff(RoR2Content.Buffs.WarCryBuff, (boost.Value + ((boost.Value/2) * (count - 1))));
						}
					}
				}
				orig(self, interactor);
			}
		}
	}
}
