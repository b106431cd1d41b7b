using System.Reflection;
using UnityEngine;

namespace InsiderItems
{
    public static class Assets // the asset bundles embedded in the plugin
    {
        public static AssetBundle resources;
        public static AssetBundle resources2;

        public static void Init()
        {
            resources = Load("InsiderItems.insideritems");
            resources2 = Load("InsiderItems.insideritems2");
        }

        /// <summary>
        /// The name must match an embedded resource exactly, or GetManifestResourceStream returns
        /// null instead of a stream.
        /// </summary>
        private static AssetBundle Load(string name)
        {
            // The bundle reads from its stream for as long as it is loaded, so the stream stays open.
            var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
            return AssetBundle.LoadFromStream(stream);
        }
    }
}
