/*
 * Plain serializable containers that group Unity AnimationClip references by posture and weapon
 * action. AIWeaponAnimationSet embeds two AnimationSet values, so one object edited in the
 * inspector carries a weapon's whole clip table.
 */
using UnityEngine;
/// <summary>
/// Without this attribute Unity would neither serialize nor show AnimationSet fields, including the
/// EaseMotion and FiringMotion members below.
/// </summary>
[System.Serializable]
public class AnimationSet{
	public AnimationClip stand;
	public AnimationClip crouch;
	public AnimationClip standCrouch;
	/// <summary>
	/// Standing movement entries; the crouched ones sit in a separate array of the same element
	/// type.
	/// </summary>
	public moveAnim[] moveAnimations;
	public moveAnim[] crouchMoveAnimations;
}
[System.Serializable]
public class AIWeaponAnimationSet{
	public AnimationClip hiding;
    public AnimationClip aimUpDown;
    public AnimationClip aimCrouchUpDown;
    public AnimationClip leanLeft;
    public AnimationClip leanRight;
    public AnimationClip crouchLeanLeft;
    public AnimationClip crouchLeanRight;
	
    public AnimationClip MeleeStand;
    public AnimationClip[] Melee;
    public AnimationClip[] SmashMelee;
    public AnimationClip[] BelowMelee;
    public AnimationClip MountPosition;
    public AnimationClip [] MountMelee;
    public AnimationClip FinishMountPosition;
    public AnimationClip Tackle;
    public AnimationClip TackleCaptured;
    public AnimationClip FalledMountedPosition;
    public AnimationClip TumbledMountedPosition;

    public AnimationClip TumbleStartAnim;
    public AnimationClip TumbleDoingAnim;
    public AnimationClip TumbleEndAnim;
    public AnimationClip DownStartAnim;
    public AnimationClip DownDoingAnim;
    public AnimationClip DownEndAnim;

	public AnimationClip reload;
	public AnimationClip dejam;
    public AnimationClip fire;
	public AnimationClip fall;
    public AnimationClip jump;
    public AnimationClip SprintMotion;

    /// <summary>
    /// Each nested set holds its own stand, crouch and move clips, so the two postures can use
    /// different animations.
    /// </summary>
    public AnimationSet EaseMotion;
    public AnimationSet FiringMotion;
}
