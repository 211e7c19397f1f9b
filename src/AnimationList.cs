/*
 * Holds the animation clip names the player uses with each gun. A nested static map goes from
 * weapon type to player state to clip name, and constants cover actions that don't depend on the
 * weapon. InitAnimations must run once before GetWeaponAnimation is called, because the lookups
 * read only what it has added.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationList
{
    /// <summary>
    /// Outer lookup keyed by weapon. After InitAnimations it holds exactly three entries: Revolver,
    /// Rifle and SMG, each with all eight PlayerState keys used below.
    /// </summary>
    public static Dictionary<WeaponType, Dictionary<PlayerState, string>> substate = new Dictionary<WeaponType, Dictionary<PlayerState, string>>();
    static Dictionary<PlayerState, string> revolverAnims = new Dictionary<PlayerState, string>();
    static Dictionary<PlayerState, string> rifleAnims = new Dictionary<PlayerState, string>();
    static Dictionary<PlayerState, string> smgAnims = new Dictionary<PlayerState, string>();

    public static void InitAnimations()
    {
        // The inner dictionaries are static, and Dictionary.Add throws on a duplicate key, so a
        // second run would fail on its first Add. Returning once the outer map has entries makes
        // repeated calls harmless.
        if (substate.Count > 0) return;

        /* Revolver animation state */
        revolverAnims.Add(PlayerState.Idle, "Idle_01");
        revolverAnims.Add(PlayerState.Jump, "Jump");
        revolverAnims.Add(PlayerState.Move, "Run_07");
        revolverAnims.Add(PlayerState.Idle_Shoot, "Jai_Rev_Shoot");
        revolverAnims.Add(PlayerState.Idle_Aim, "Jai_Rev_IdleAim");
        revolverAnims.Add(PlayerState.Move_Shoot, "RunShoot_03");
        revolverAnims.Add(PlayerState.Move_Aim, "Run_01");
        revolverAnims.Add(PlayerState.Jump_Shoot, "JumpShoot_01");
        substate.Add(WeaponType.Revolver, revolverAnims);

        /* Rifle animation state */
        rifleAnims.Add(PlayerState.Idle, "ShotGunIdle_02");
        rifleAnims.Add(PlayerState.Jump, "M4Jump_02");
        rifleAnims.Add(PlayerState.Move, "ShotGun&MCRun_01");
        rifleAnims.Add(PlayerState.Idle_Shoot, "ShotGunShoot_02");
        rifleAnims.Add(PlayerState.Idle_Aim, "ShotGunIdle_02");
        rifleAnims.Add(PlayerState.Move_Shoot, "ShotGun_RunShoot");
        rifleAnims.Add(PlayerState.Move_Aim, "ShotGun&MCRun_01");
        rifleAnims.Add(PlayerState.Jump_Shoot, "ShotGunShoot_02");
        substate.Add(WeaponType.Rifle, rifleAnims);

        /* SMG animation state */
        smgAnims.Add(PlayerState.Idle, "M4AimIdle");
        smgAnims.Add(PlayerState.Jump, "M4Jump_02");
        smgAnims.Add(PlayerState.Move, "Player_SMGRunShoot");
        smgAnims.Add(PlayerState.Idle_Shoot, "Player_SMGShoot");
        smgAnims.Add(PlayerState.Idle_Aim, "M4Idle_01");
        smgAnims.Add(PlayerState.Move_Shoot, "Player_SMGRunShoot");
        smgAnims.Add(PlayerState.Move_Aim, "ShotGun&MCRun_01");
        smgAnims.Add(PlayerState.Jump_Shoot, "M4JumpShoot_01");
        substate.Add(WeaponType.SMG, smgAnims);
    }

    /// <summary>
    /// Resolves a clip name for a weapon and state. Before InitAnimations, or for a weapon or state
    /// with no entry, the indexer throws KeyNotFoundException.
    /// </summary>
    public static string GetWeaponAnimation(WeaponType gun, PlayerState state)
    {
        // Shotgun has no table of its own and reuses the Rifle clips, and None falls back to the
        // Revolver clips. For example, (Shotgun, Idle) yields the Rifle idle clip.
        if (gun == WeaponType.Shotgun) gun = WeaponType.Rifle;
        else if (gun == WeaponType.None) gun = WeaponType.Revolver;
        // The lookup reads from a new copy of the weapon's table, so the stored tables are never
        // changed here.
        Dictionary<PlayerState, string> dict = new Dictionary<PlayerState, string>(substate[gun]);

        return dict[state];
    }

    /// <summary>
    /// Clip names for actions that play the same whatever weapon is held.
    /// </summary>
    public const string throwDynamite = "Player_DynamiteThrow";
    public const string doubleJump = "Player_DoubleJump";
    public const string react = "BulletHit_01";
    public const string backup = "CallBack_01";
    public const string fall = "FreeFall_02";

    public const string idleSpecial = "Jai_SpecialIdle";
    public const string kickAttack = "Kick_02";
    public const string dead = "Player_Exhausted_03";
    public const string jumpKick = "Player_JumpKick";
    public const string airReact = "Player_AirReact";
    public const string punch = "Player_Punch";
    public const string kickSingle = "Player_KickNormal";
    public const string kickLunge = "Player_KickLunge";
    public const string kick360 = "Player_Kick360";
}
