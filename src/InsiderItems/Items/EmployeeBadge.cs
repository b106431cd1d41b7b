/*
 * Defines a Tier3 item that gives chests a chance to drop extra items and raises their tier-3
 * chance. The handler takes over chest dropping: it never invokes the original ItemDrop. On the
 * server it pools badge and Clover counts across all players, may raise the drop count, then
 * spawns the droplets itself. Clients do nothing here, so drops come from the server alone.
 */
using BepInEx.Configuration;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using R2API;

namespace InsiderItems
{
    class EmployeeBadge : ItemBase<EmployeeBadge>
    {
        public override string ItemName => "Employee Badge";

        public override string ItemLangTokenName => "BADGE";

        public override string ItemPickupDesc => "Chests have a chance to drop an extra item.";

        /// <summary>
        /// Shows the base chance and half of it as the per-stack bonus, matching the roll in
        /// EmployeeBadgeFunction.
        /// </summary>
        public override string ItemFullDescription => "Chests have a <style=cIsDamage>" + luck.Value.ToString() + "%</style> <style=cStack>(+" + (luck.Value/2).ToString() + "% per stack)</style> chance to drop an <style=cIsUtility>extra item</style>.";

        public override string ItemLore => "\"Sir, how are we supposed to get the extra cargo from the chests? We aren't royalty.\"\n" +
            "\r\n\r" +
                        "Cards are passed out to each trooper.\n" +
            "\r\n\r" +
                        "\"Employee cards let us use a backdoor, so each and every one of you will be getting one. They will be returned afterwards, however, so don't get any ideas.\"";

        public override ItemTier Tier => ItemTier.Tier3;

        public override GameObject ItemModel => Assets.resources.LoadAsset<GameObject>("Assets/Import/employee/employeecard.prefab");

        public override Sprite ItemIcon => Assets.resources.LoadAsset<Sprite>("Assets/Import/employee_icon/finish.png");
        public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Utility };

        private ConfigEntry<float> luck;
        private ConfigEntry<int> amount;
        public override void Init(ConfigFile config)
        {
            CreateConfig(config);
            CreateLang();
            CreateItem();
            Hooks();
        }

        public override void CreateConfig(ConfigFile config)
        {
            luck = config.Bind<float>("Item: " + ItemName, "Chance", 10f, "Chance to drop an extra item(s)? (stacks are half this value)");
            amount = config.Bind<int>("Item: " + ItemName, "Amount", 1, "How many extra items?");
        }

        public override ItemDisplayRuleDict CreateItemDisplayRules()
        {
            return new ItemDisplayRuleDict();

        }


        public override void Hooks()
        {
            On.RoR2.ChestBehavior.ItemDrop += EmployeeBadgeFunction;
        }

        public void EmployeeBadgeFunction(On.RoR2.ChestBehavior.orig_ItemDrop orig, ChestBehavior self)
        {
            if (NetworkServer.active)
            {

                int amt = 0;
                int cloverCount = 0;
                // Counts are summed over every player whose master has a body, so one player's
                // badges affect every chest anyone opens.
                foreach (PlayerCharacterMasterController player in PlayerCharacterMasterController.instances)
                {
                    if (player.master.GetBody() != null)
                    { // just in case
                        amt += player.master.GetBody().inventory.GetItemCount(EmployeeBadge.instance.ItemDef);
                        cloverCount += player.master.GetBody().inventory.GetItemCount(RoR2Content.Items.Clover);
                    }
                }

                if (amt > 0)
                {
                    // Adds 0.1 for the first badge and 0.05 per further badge to the chest's
                    // tier-3 chance; for example, three badges add 0.2.
                    self.tier3Chance += 0.1f + (0.05f * (amt - 1));
                    // Chance is luck plus half of luck per extra badge, with the pooled Clover
                    // count as the roll's luck; the default 10 with three badges gives 10 + 5*2 =
                    // 20%.
                    if (Util.CheckRoll(luck.Value + (luck.Value / 2 * (amt - 1)), cloverCount))
                    {
                        self.dropCount += amount.Value;
                    }
                }


                if (self.dropPickup != PickupIndex.none)
                {
                    if (self.dropCount >= 1)
                    {
                        // Droplets are spread evenly around the vertical axis: each launch
                        // velocity is turned by 360/dropCount degrees from the last, for example
                        // 120 degrees apart for three.
                        float angle = 360f / self.dropCount;
                        Vector3 velocity = Vector3.up * self.dropUpVelocityStrength + self.dropTransform.forward * self.dropForwardVelocityStrength;
                        Quaternion rotation = Quaternion.AngleAxis(angle, Vector3.up);
                        for (int i = 0; i < self.dropCount; i++)
                        {
                            PickupDropletController.CreatePickupDroplet(self.dropPickup, self.dropTransform.position + Vector3.up * 1.5f, velocity);
                            velocity = rotation * velocity;
                            // Re-rolls the chest's pickup between droplets so the next droplet
                            // uses the new pick.
                            self.Roll();
                        }
                        // Clearing the pickup marks the chest as emptied, so a later call fails
                        // the check above and drops nothing.
                        self.dropPickup = PickupIndex.none;
                    }
                }
            }
        }
    }
}
