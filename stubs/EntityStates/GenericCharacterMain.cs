// Stand-in for Risk of Rain 2's entity states: the jump of the main character state.
using RoR2;
using UnityEngine;

namespace EntityStates
{
    public class GenericCharacterMain
    {
        // Sets the motor's velocity for a jump: upward by the body's jump power, times the bonuses.
        public static void ApplyJumpVelocity(CharacterMotor characterMotor, CharacterBody characterBody, float horizontalBonus, float verticalBonus, bool vault = false) =>
            On.EntityStates.GenericCharacterMain.InvokeApplyJumpVelocity(characterMotor, characterBody, horizontalBonus, verticalBonus, vault, (motor, body, horizontal, vertical, v) =>
                motor.velocity = new Vector3(motor.velocity.x * horizontal, body.jumpPower * vertical, motor.velocity.z * horizontal));
    }
}

namespace EntityStates.Engi.SpiderMine
{
    internal class Placeholder
    {
    }
}

namespace EntityStates.Captain.Weapon
{
    internal class Placeholder
    {
    }
}
