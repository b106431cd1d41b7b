/*
 * Adds flat base damage to each body carrying this item, scaled by the run's current difficulty
 * coefficient, through the RecalculateStatsAPI stat hook. The bonus is recomputed each time the
 * game recalculates a body's stats, so it rises as the difficulty coefficient rises. Init binds
 * the config first, because the description text reads the config value.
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
	class Ommoran : ItemBase<Ommoran>
	{
		public override string ItemName => "Ommoran Chunk";
		public override string ItemLangTokenName => "OMMORAN";
		public override string ItemPickupDesc => "Increase damage.";
		/// <summary>
		/// This getter reads boost, so it would throw if it ran before CreateConfig assigns boost.
		/// Init calls CreateConfig before CreateLang.
		/// </summary>
		public override string ItemFullDescription => "Increase overall <style=cIsDamage>damage by " + boost.Value.ToString() + "</style> <style=cStack>(+" + boost.Value.ToString() + " per stack)</style>. <style=cIsUtility>Scales over time</style>.";
		public override string ItemLore => "<style=cKeywordName>Mission Control</style>\n\rOkay team, you've signed up for escort duty;\n\r\n\rOur target is an Ommoran Heartstone, and your job is to protect and maintain the Drilldozer as it makes its way there. Get ready!";
		public override ItemTier Tier => ItemTier.Tier2;
		public override GameObject ItemModel => Assets.resources.LoadAsset<GameObject>("Assets/Import/ommoran/ommoran.prefab");
		public override Sprite ItemIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/ommoran/finish.png");
		public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Damage };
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
			boost = config.Bind<float>("Item: " + ItemName, "Damage Increase", 2, "How much damage should be added (flatly) per stack?");
		}

		public override ItemDisplayRuleDict CreateItemDisplayRules()
		{
			return new ItemDisplayRuleDict(Array.Empty<ItemDisplayRule>());
		}

		public override void Hooks()
		{
			RecalculateStatsAPI.GetStatCoefficients += Increase;
		}

		public void Increase(CharacterBody body, RecalculateStatsAPI.StatHookEventArgs args)
		{
			var count = Ommoran.instance.GetCount(body);
			if(count > 0)
            {
				// The sum equals boost * count. With the default 2, three stacks and a coefficient
				// of 1.5, the body gains 2 * 3 * 1.5 = 9 base damage.
				args.baseDamageAdd += (boost.Value + ((count - 1) * boost.Value)) * Run.instance.difficultyCoefficient;
            }
		}
	}
}
