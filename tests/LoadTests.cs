/*
 * Checks what plugin loading leaves in the item, equipment, buff, artifact and unlockable catalogs
 * and in the language table. It also checks that configured values reach item descriptions and
 * that the config file is written with its sections and entries.
 */
using System.IO;
using System.Linq;
using InsiderItems.Items;
using RoR2;
using Xunit;

namespace InsiderItems.Tests
{
    public class LoadTests : GameTest
    {
        [Fact]
        public void PluginLoadRegistersEveryDefWithItsNameInLanguage()
        {
            ItemDef[] items = ItemCatalog.allItemDefs.Where(def => def.name.StartsWith("INSIDER_")).ToArray();
            Assert.Equal(31, items.Length);
            // A token that resolves to itself has no language entry, so every item name must
            // differ from its token.
            Assert.All(items, def => Assert.NotEqual(def.nameToken, Language.GetString(def.nameToken)));
            // OrderBy on n != "Lost Journal" sorts false first, so Lost Journal comes first and
            // the stable sort keeps the other two in catalog order. The check also requires
            // exactly three equipment defs in total.
            Assert.Equal(new[] { "Lost Journal", "R.J.'s Clarinet", "Chiseled Football" }, EquipmentCatalog.allEquipmentDefs.Select(def => Language.GetString(def.nameToken)).OrderBy(n => n != "Lost Journal"));
            Assert.Equal(5, BuffCatalog.buffDefsList.Count(def => def.name.StartsWith("INSIDER_")));
            Assert.Equal(2, ArtifactCatalog.artifactDefsList.Count());
            Assert.Equal("INSIDER_CRITCOMBO_REWARD", Charger.instance.ItemDef.unlockableDef.cachedName);
            Assert.Equal("INSIDER_ONEHITBOSS_REWARD", Accelerator.instance.ItemDef.unlockableDef.cachedName);
            Assert.Equal("INSIDER_MXKILLSOUL_REWARD", BitterRoot.instance.ItemDef.unlockableDef.cachedName);
        }

        [Fact]
        public void ConfigValuesWrittenBeforeLoadAreUsedOrKeepTheirDefaultAndEveryEntryIsWritten()
        {
            Assert.Contains("for 5 <style=cStack>(+5 per stack)</style> seconds", Language.GetString("INSIDER_ITEM_CHEESEWHEEL_DESCRIPTION"));
            Assert.Contains("damage by 2</style> <style=cStack>(+2 per stack)", Language.GetString("INSIDER_ITEM_OMMORAN_DESCRIPTION"));

            string file = File.ReadAllText(Config.ConfigFilePath);
            Assert.Contains("[Item: Cheese Wheel]", file);
            Assert.Contains("Buff Time = 5", file);
            // Carriage returns are stripped so the check passes with either line ending.
            Assert.Contains("## How much health should be given?\n# Setting type: Single\n# Default value: 0.04\nHealth Gain = 0.04", file.Replace("\r", ""));
            Assert.Contains("[Artifact: Artifact of Dissolution]", file);
            // The file must hold 20 item sections, fewer than the 31 item defs counted in the load
            // test.
            Assert.Equal(20, file.Split('\n').Count(line => line.StartsWith("[Item: ")));
        }
    }
}
