/*
 * Holds named string constants for sounds as const fields on a MonoBehaviour, so callers read them
 * as AudioConfig.NAME without an instance; nothing here plays or loads anything.
 */
using UnityEngine;

public class AudioConfig : MonoBehaviour {

	public const string CLICK = "click";
	public const string MOVE_ON_LINE = "brick_move";
	public const string AIM_START = "teleporters_active";
    public const string FF_BALL_ANNIHILATE_VOXEL = "ff_anihilate_voxels";
    public const string BALL_CHARGE = "ball_charge";
    public const string BALL_FLYING = "ball_flying_2";
    public const string IMPACT_RIP_SLOW = "impact_rip_slow";
    public const string IMPACT_LIGHT = "impact_light";
    public const string IMPACT_SUCCESS = "impact_success";
    public const string IMPACT_SUCCESS_STRONG = "impact_success_strong";
    /// <summary>
    /// IMPACT_METEOR_FLOOR carries the same string as IMPACT_FAIL, so both names resolve to one
    /// sound.
    /// </summary>
    public const string IMPACT_METEOR_FLOOR = "impact_fail";
    public const string BOOM_1 = "boom_1";
    public const string IMPACT_FAIL = "impact_fail";
    public const string LEVEL_FINISHED = "level_finished";
    public const string NEW_LEVEL = "new_level";
    public const string GO_MAD_VOXELS = "go_mad_voxels";
    public const string FF_BREAK = "glass_break";
    public const string NEW_WEAPON = "new_weapon";
    public const string WEAPON_CHARGE = "sfx_weapon_charge";
    public const string IMPACT_FORCE_FIELD_WALL = "node_aimed";
    public const string CLICK_SYNTH = "click_synth";
    /// <summary>
    /// Being const, these values are copied into calling code at compile time.
    /// </summary>
    public const string CLICK_SYNTH_PURE = "aog-click-synth-pure";
}
