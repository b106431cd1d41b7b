/*
 * Base for artifacts: a subclass supplies the display name, description and two icons. CreateLang
 * registers the texts under INSIDER_ARTIFACT_<token>_NAME and _DESCRIPTION, and CreateArtifact
 * builds an ArtifactDef that points to those same keys and adds it to the content, so both steps
 * must see the same ArtifactLangTokenName. Through the generic parameter, each subclass reaches
 * its object via the static instance, which is set when the object is constructed.
 */
using BepInEx.Configuration;
using R2API;
using RoR2;
using UnityEngine;

namespace InsiderItems
{
    public abstract class ArtifactBase<T> where T : ArtifactBase<T>
    {
        public static T instance { get; private set; }

        public abstract string ArtifactName { get; }
        public abstract string ArtifactLangTokenName { get; }
        public abstract string ArtifactDescription { get; }
        public abstract Sprite ArtifactEnabledIcon { get; }
        public abstract Sprite ArtifactDisabledIcon { get; }

        public ArtifactDef ArtifactDef;

        /// <summary>
        /// Passes ArtifactDef as it stands, so it is meaningful only after CreateArtifact has
        /// filled that field.
        /// </summary>
        public bool ArtifactEnabled => RunArtifactManager.instance.IsArtifactEnabled(ArtifactDef);

        public ArtifactBase()
        {
            // A second construction of the same subclass replaces instance, and the cast gives
            // null when this object is not a T.
            instance = this as T;
        }

        public abstract void Init(ConfigFile config);

        protected void CreateLang()
        {
            LanguageAPI.Add("INSIDER_ARTIFACT_" + ArtifactLangTokenName + "_NAME", ArtifactName);
            LanguageAPI.Add("INSIDER_ARTIFACT_" + ArtifactLangTokenName + "_DESCRIPTION", ArtifactDescription);
        }

        protected void CreateArtifact()
        {
            ArtifactDef = ScriptableObject.CreateInstance<ArtifactDef>();
            ArtifactDef.cachedName = "INSIDER_ARTIFACT_" + ArtifactLangTokenName;
            ArtifactDef.nameToken = "INSIDER_ARTIFACT_" + ArtifactLangTokenName + "_NAME";
            ArtifactDef.descriptionToken = "INSIDER_ARTIFACT_" + ArtifactLangTokenName + "_DESCRIPTION";
            ArtifactDef.smallIconSelectedSprite = ArtifactEnabledIcon;
            ArtifactDef.smallIconDeselectedSprite = ArtifactDisabledIcon;
            ContentAddition.AddArtifactDef(ArtifactDef);
        }

        public abstract void Hooks();
    }
}
