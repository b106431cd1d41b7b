/*
 * Base for buffs: Init creates a BuffDef named INSIDER_BUFF_<token> and registers the display name
 * under that same name, since no separate name token exists. It then adds the def to the content
 * and only afterwards calls the subclass's Hooks, so Hooks can already use Def.
 */
using R2API;
using RoR2;
using UnityEngine;

namespace InsiderItems
{
    public abstract class BuffBase<T> where T : BuffBase<T>
    {
        public static T instance { get; private set; }

        public abstract string BuffName { get; }
        public abstract string BuffLangTokenName { get; }
        public abstract bool CanStack { get; }
        public abstract Sprite BuffIcon { get; }

        public BuffDef Def;

        public BuffBase()
        {
            instance = this as T;
        }

        public void Init()
        {
            Def = ScriptableObject.CreateInstance<BuffDef>();
            Def.name = "INSIDER_BUFF_" + BuffLangTokenName;
            Def.canStack = CanStack;
            Def.iconSprite = BuffIcon;
            LanguageAPI.Add(Def.name, BuffName);
            ContentAddition.AddBuffDef(Def);
            Hooks();
        }

        public abstract void Hooks();
    }
}
