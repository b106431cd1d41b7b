/*
 * Implements a legendary item that grants barrier, and with extra stacks War Cry, whenever its
 * holder activates equipment. Hooks registers UseEquipment on
 * EquipmentSlot.onServerEquipmentActivated. The handler works straight from the slot's body and
 * inventory, with no config and no stored state.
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
	class Trumpet : ItemBase<Trumpet>
	{
		public override string ItemName => "Brass Trumpet";
		public override string ItemLangTokenName => "TRUMPET";
		public override string ItemPickupDesc => "Become shielded upon using your equipment.";
		public override string ItemFullDescription => "Using your equipment gives you <style=cIsUtility>100% barrier</style>. Further stacks grant War Cry.";
		public override string ItemLore => "A note is place on it. \n\r\n\r\"Take good care of it, it's been through some things.\" - Rowan";
		public override ItemTier Tier => ItemTier.Tier3;
		public override GameObject ItemModel => Assets.resources.LoadAsset<GameObject>("Assets/Import/trumpet/trumpet.prefab");
		public override Sprite ItemIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/trumpet_icon/finish.png");
		public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Healing };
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
			EquipmentSlot.onServerEquipmentActivated += UseEquipment;
		}

		/// <summary>
		/// Static handler; a call made on a client logs a warning and does nothing else.
		/// </summary>
		public static void UseEquipment(EquipmentSlot slot, EquipmentIndex index)
        {
            if (!NetworkServer.active)
            {
                Log.LogWarning("[Server] function 'System.Void RoR2.EquipmentSlot::OnEquipmentExecuted()' called on client");
                return;
            }
            // Both the slot's body and its inventory must exist before any stack count is read.
            if (slot.characterBody && slot.inventory)
            {
				CharacterBody body = slot.characterBody;
				if(body != null)
				{
					int count = slot.inventory.GetItemCount(Trumpet.instance.ItemDef);
					if(count > 0)
                    {
						// Barrier equals full combined health, health plus shield, at any stack
						// count.
						body.healthComponent.AddBarrier(body.healthComponent.fullCombinedHealth);
						if(count > 1)
                        {
							// Only stacks beyond the first give War Cry, six seconds each, so
							// three trumpets give 12 s.
							body.AddTimedBuff(RoR2Content.Buffs.WarCryBuff, 6 * (count - 1));
						}
                    }
				}
				
            }
        }
	}
}
