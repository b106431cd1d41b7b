/*
 * Attaches a GeneratorBehaviour to the master of each body that carries this item and hands it the
 * configured kill requirement. The check runs on every global inventory change. The component sits
 * on the master rather than on the body. This handler never removes the component, even if the
 * item count later drops to zero.
 */
using System;
using R2API;
using RoR2;
using RoR2.ContentManagement;
using UnityEngine;
using BepInEx.Configuration;
using UnityEngine.Networking;
using UnityEngine.Events;
using InsiderItems.Behaviours;

namespace InsiderItems.Items
{
	class ScrapGenerator : ItemBase<ScrapGenerator>
	{
		public override string ItemName => "Quantum Scrapper";
		public override string ItemLangTokenName => "SCRAPGENERATOR";
		public override string ItemPickupDesc => "Generate scrap by killing enemies.";
		/// <summary>
		/// This getter reads req, so CreateConfig must run before CreateLang, which Init ensures.
		/// </summary>
		public override string ItemFullDescription => "After <style=cIsDamage>killing " + req.Value.ToString()+" enemies</style>, <style=cIsUtility>generate scrap</style>. <style=cStack>(Stacks generate more and better scrap.)</style>";
		public override string ItemLore => "<style=cKeywordName>quan·tum</style>\n\r/ˈkwän(t)əm/\n\r\n\rA discrete quantity of energy proportional in magnitude to the frequency of the radiation it represents.";
		public override ItemTier Tier => ItemTier.Tier3;
		public override GameObject ItemModel => Assets.resources.LoadAsset<GameObject>("Assets/Import/quanScrapper/quanScrapper.prefab");
		public override Sprite ItemIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/quanScrapper/finish.png");
		public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Utility };
		private ConfigEntry<int> req;
		public override void Init (ConfigFile config)
		{
			CreateConfig(config);
			CreateLang();
			CreateItem();
			Hooks();
		}

		public override void CreateConfig(ConfigFile config)
		{
			// Each generator receives the entry object itself rather than a plain number.
			req = config.Bind<int>("Item: " + ItemName, "Kill Requirement", 80, "How many kills should be needed to gain scrap?");
		}

		public override ItemDisplayRuleDict CreateItemDisplayRules()
		{
			return new ItemDisplayRuleDict(Array.Empty<ItemDisplayRule>());
		}

		public override void Hooks()
		{
			CharacterBody.onBodyInventoryChangedGlobal += CharacterBody_onBodyInventoryChangedGlobal;
		}

		private void CharacterBody_onBodyInventoryChangedGlobal(CharacterBody body)
		{
			// Bodies without a master are skipped, because the behaviour is attached to the
			// master.
			if(body != null && body.master != null  && GetCount(body) > 0)
			{
				// Only one generator exists per master. Later inventory changes, such as picking
				// up a second stack, find the existing component and do nothing more.
				if (!body.master.gameObject.GetComponent<GeneratorBehaviour>())
				{
					GeneratorBehaviour generator = body.master.gameObject.AddComponent<GeneratorBehaviour>();
					generator.Init(req);
				}
			}
		}
	}
}
