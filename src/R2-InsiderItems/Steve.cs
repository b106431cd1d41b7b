/*
 * Raises vertical jump velocity for characters carrying this void item, which is declared as the
 * void counterpart of the Hopoo Feather. The static ApplyJumpVelocity hook scales only the
 * vertical component before it hands all the values to the original method. Horizontal speed and
 * the vault flag pass through unchanged.
 */
using System;
using R2API;
using RoR2;
using RoR2.ContentManagement;
using UnityEngine;
using BepInEx.Configuration;
using UnityEngine.Networking;
using UnityEngine.Events;
using EntityStates;

namespace InsiderItems.Items
{
	class Steve : ItemBase<Steve>
	{
		public override string ItemName => "Steve";
		public override string ItemLangTokenName => "VOIDFEATHER";
		public override string ItemPickupDesc => "Gain extra jump height. <style=cIsVoid>Corrupts all Hopoo Feathers</style>.";
		public override string ItemFullDescription => "Gain 1.2x <style=cStack>(+1.2x per stack)</style> <style=cIsUtility>jump height</style>. <style=cIsVoid>Corrupts all Hopoo Feathers</style>.";
		public override string ItemLore => "\"It's an owl? From Earth?\"\n\r\n\r\"I know, it's weird, right?\"\n\r\"Hey, is that just me, or is it glowi-\"\n\r\n\r\n\r<style=cEvent>[ DATA CORRUPTED, ENDING TRANSMISSION ]</style>";
		public override ItemTier Tier => ItemTier.VoidTier2;
		public override GameObject ItemModel => Assets.resources.LoadAsset<GameObject>("Assets/Import/steve/steve.prefab");
		public override Sprite ItemIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/steve_icon/finish.png");
		public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Utility };
		public override bool IsVoid => true;
		public override ItemDef VoidReplacementDef => RoR2Content.Items.Feather;
		public override void Init (ConfigFile config)
		{
			CreateConfig(config);
			CreateLang();
			CreateItem();
			Hooks();
		}

		/// <summary>
		/// There are no config entries, and the jump multiplier is fixed in JumpVelocity.
		/// </summary>
		public override void CreateConfig(ConfigFile config)
		{
		
		}

		public override ItemDisplayRuleDict CreateItemDisplayRules()
		{
			return new ItemDisplayRuleDict(Array.Empty<ItemDisplayRule>());
		}

		public override void Hooks()
		{
			On.EntityStates.GenericCharacterMain.ApplyJumpVelocity += JumpVelocity;
		}

		/// <summary>
		/// The method is static, so it reaches the item definition through Steve.instance. It has
		/// no server check and runs wherever the game applies jump velocity.
		/// </summary>
		public static void JumpVelocity(On.EntityStates.GenericCharacterMain.orig_ApplyJumpVelocity orig, CharacterMotor motor, CharacterBody body, float horiz, float vert, bool vault)
		{
			if(body != null)
			{
				if(body.inventory != null)
				{
					int count = body.inventory.GetItemCount(Steve.instance.ItemDef);
					if(count > 0)
					{
						// Each stack adds 0.2 to the multiplier. One stack gives 1.2x vertical
						// velocity and three stacks give 1.6x.
						vert *= (1 + (0.2f * count));
					}
				}
			}
			orig(motor, body, horiz, vert, vault);
		}
	}
}
