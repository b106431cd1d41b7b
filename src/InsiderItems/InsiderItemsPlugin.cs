/*
 * Sets the plugin up when BepInEx wakes it: logging first, then the embedded asset bundles, then
 * one instance of each non-abstract subclass of ItemBase and of EquipmentBase in this assembly,
 * created by reflection and given the config file, and last a fixed list of further classes built
 * by hand.
 */
using BepInEx;
using InsiderItems.Artifact;
using InsiderItems.Buffs;
using System;
using System.Linq;
using System.Reflection;

namespace InsiderItems
{
    [BepInPlugin(PluginGUID, PluginName, PluginVersion)]
    public class InsiderItemsPlugin : BaseUnityPlugin
    {
        public const string PluginGUID = "com.Insider.InsiderItems";
        public const string PluginName = "InsiderItems";
        public const string PluginVersion = "1.0.0";

        public void Awake()
        {
            Log.Init(Logger);
            Assets.Init();

            foreach (Type type in Concrete<ItemBase>())
            {
                ((ItemBase)Activator.CreateInstance(type)).Init(Config);
            }
            foreach (Type type in Concrete<EquipmentBase>())
            {
                ((EquipmentBase)Activator.CreateInstance(type)).Init(Config);
            }

            new Shocked().Init();
            new CheeseBuff().Init();
            new WrenchAttack().Init();
            new WrenchDamage().Init();
            new WrenchMoveSpeed().Init();

            new Changeling().Init(Config);
            new Dissolution().Init(Config);
        }

        private static Type[] Concrete<T>()
        {
            // IsSubclassOf leaves out T itself, and Activator.CreateInstance in Awake needs each
            // type found here to have a public parameterless constructor.
            return Assembly.GetExecutingAssembly().GetTypes().Where(type => !type.IsAbstract && type.IsSubclassOf(typeof(T))).ToArray();
        }
    }
}
