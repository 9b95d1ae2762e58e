/*
 * Holds a fixed set of animation clip references and serves them by name. The public clip fields
 * are serialized by Unity, so their references are set and saved on whatever object holds a
 * motiondata. Initialize builds a string-keyed table that stores each field's current clip under a
 * key spelled exactly like the field. GetMotion then answers lookups from that table only.
 * Initialize must run before GetMotion, and the table is a snapshot: reassigning a field
 * afterwards changes nothing that GetMotion returns until Initialize is called again.
 */
using System;
using System.Collections;
using UnityEngine;

	[Serializable]
	public class motiondata
	{
		/// <summary>
		/// A field left unassigned stays null, and Initialize still stores it under its key, so
		/// GetMotion returns null for it without logging a warning.
		/// </summary>
		public UnityEngine.AnimationClip standAnimation;

		public UnityEngine.AnimationClip standLeftHandAcheAnimation;

		public UnityEngine.AnimationClip standRightHandAcheAnimation;

		public UnityEngine.AnimationClip tiredstandAnimation;

		public UnityEngine.AnimationClip tiredstandRightArmAcheAnimation;

		public UnityEngine.AnimationClip tiredstandLeftArmAcheAnimation;

		public UnityEngine.AnimationClip tiredstandBothArmAcheAnimation;

		public UnityEngine.AnimationClip DragIdleAnimation;

		public UnityEngine.AnimationClip caterpillarIdleAnimation;

		public UnityEngine.AnimationClip walkAnimation;

		public UnityEngine.AnimationClip walkLeftHandAcheAnimation;

		public UnityEngine.AnimationClip walkRightHandAcheAnimation;

		public UnityEngine.AnimationClip standLeftLegAcheAnimation;

		public UnityEngine.AnimationClip standRightLegAcheAnimation;

		public UnityEngine.AnimationClip walkLeftLegAcheAnimation;

		public UnityEngine.AnimationClip walkRightLegAcheAnimation;

		public UnityEngine.AnimationClip standLeftArmLeftLegAcheAnimation;

		public UnityEngine.AnimationClip standLeftArmRightLegAcheAnimation;

		public UnityEngine.AnimationClip standRightArmLeftLegAcheAnimation;

		public UnityEngine.AnimationClip standRightArmRightLegAcheAnimation;

		public UnityEngine.AnimationClip standBothArmAcheAnimation;

		public UnityEngine.AnimationClip standBothArmLeftLegAcheAnimation;

		public UnityEngine.AnimationClip standBothArmRightLegAcheAnimation;

		public UnityEngine.AnimationClip walkLeftArmLeftLegAcheAnimation;

		public UnityEngine.AnimationClip walkLeftArmRightLegAcheAnimation;

		public UnityEngine.AnimationClip walkRightArmLeftLegAcheAnimation;

		public UnityEngine.AnimationClip walkRightArmRightLegAcheAnimation;

		/// <summary>
		/// The key for this clip is "walkBothAcheAnimation", without "Arm", unlike its stand and
		/// run counterparts; callers must use that exact spelling.
		/// </summary>
		public UnityEngine.AnimationClip walkBothAcheAnimation;

		public UnityEngine.AnimationClip walkBothArmLeftLegAcheAnimation;

		public UnityEngine.AnimationClip walkBothArmRightLegAcheAnimation;

		public UnityEngine.AnimationClip runAnimation;

		public UnityEngine.AnimationClip runLeftHandAcheAnimation;

		public UnityEngine.AnimationClip runRightHandAcheAnimation;

		public UnityEngine.AnimationClip runBothArmAcheAnimation;

		public UnityEngine.AnimationClip DragForwardAnimation;

		public UnityEngine.AnimationClip caterpillarForwardAnimation;

		public UnityEngine.AnimationClip walkFrontAnimation;

		public UnityEngine.AnimationClip walkRightAnimation;

		public UnityEngine.AnimationClip walkLeftAnimation;

		public UnityEngine.AnimationClip walkBackAnimation;

		public UnityEngine.AnimationClip crouchAnimation;

		public UnityEngine.AnimationClip crawlAnimation;

		public UnityEngine.AnimationClip jumpReadyingAnimation;

		public UnityEngine.AnimationClip jumpAnimation;

		public UnityEngine.AnimationClip fallAnimation;

		public UnityEngine.AnimationClip fallTumbledAnimation;

		public UnityEngine.AnimationClip fallDowningAnimation;

		public UnityEngine.AnimationClip landAnimation;

		public UnityEngine.AnimationClip landHardAnimation;

		public UnityEngine.AnimationClip standAimAnimation;

		public UnityEngine.AnimationClip crouchAimAnimation;

		public UnityEngine.AnimationClip DragAimAnimation;

		public UnityEngine.AnimationClip standRightHandAcheAimAnimation;

		public UnityEngine.AnimationClip standLeftHandAcheAimAnimation;

		public UnityEngine.AnimationClip crouchAimRightHandAcheAnimation;

		public UnityEngine.AnimationClip crouchAimLeftHandAcheAnimation;

		/// <summary>
		/// These fields and their keys are spelled with "LR" in upper case. The Hashtable compares
		/// string keys by ordinal equality, so "standLrAnimation" would miss.
		/// </summary>
		public UnityEngine.AnimationClip standLRAnimation;

		public UnityEngine.AnimationClip crouchLRAimAnimation;

		public UnityEngine.AnimationClip dragLRAimAnimation;

		/// <summary>
		/// The breath clips are keyed with the short "Anim" suffix rather than "Animation", for
		/// example "breathStandAnim". A lookup that uses the longer suffix is not found and logs a
		/// warning.
		/// </summary>
		public UnityEngine.AnimationClip breathStandAnim;

		public UnityEngine.AnimationClip breathCrouchAnim;

		public UnityEngine.AnimationClip breathTiredAnim;

		public UnityEngine.AnimationClip breathDownAnim;

		public UnityEngine.AnimationClip breathAimAnim;

		public UnityEngine.AnimationClip DeadlyDragIdleAnimation;

		public UnityEngine.AnimationClip DeadlyDragForwardAnimation;

		public UnityEngine.AnimationClip DeadlyDragAimAnimation;

		public UnityEngine.AnimationClip FireAnimation;

		public UnityEngine.AnimationClip FireDragAnimation;

		public UnityEngine.AnimationClip EmptyReloadAnimation;

		public UnityEngine.AnimationClip SwapReloadAnimation;

		public UnityEngine.AnimationClip EmptyReloadDragAnimation;

		public UnityEngine.AnimationClip SwapReloadDragAnimation;

		public UnityEngine.AnimationClip ReloadAltDragAnimation;

		public UnityEngine.AnimationClip deJamAnimation;

		public UnityEngine.AnimationClip deJamDragAnimation;

		public UnityEngine.AnimationClip FireAltAnimation;

		public UnityEngine.AnimationClip ReloadAltAnimation;

		public UnityEngine.AnimationClip TumbleFromStandAnimation;

		public UnityEngine.AnimationClip TumbleFromCrouchAnimation;

		public UnityEngine.AnimationClip TumblingAnimation;

		public UnityEngine.AnimationClip StandingUpFromTumbleToStandAnimation;

		public UnityEngine.AnimationClip StandingUpFromTumbleToDragAnimation;

		/// <summary>
		/// This clip is keyed as "DowningFromStrand", spelled as the field stands. Its sibling keys
		/// are "DowningFromCrouch", "DowningFromDrag", "DowningFromDeadlyDrag" and
		/// "DowningFromMoving".
		/// </summary>
		public UnityEngine.AnimationClip DowningFromStrand;

		public UnityEngine.AnimationClip DowningFromCrouch;

		public UnityEngine.AnimationClip DowningFromDrag;

		public UnityEngine.AnimationClip DowningFromDeadlyDrag;

		public UnityEngine.AnimationClip DowningFromMoving;

		/// <summary>
		/// This clip is keyed with the bare word "Down", which is distinct from keys such as
		/// "DownBodyHit" because lookups match whole strings only.
		/// </summary>
		public UnityEngine.AnimationClip Down;

		public UnityEngine.AnimationClip StandingUpFromDownToStand;

		public UnityEngine.AnimationClip StandingUpFromDownToDrag;

		public UnityEngine.AnimationClip StandingUpFromDownToDeadlyDrag;

		public UnityEngine.AnimationClip DownedToTumbling;

		public UnityEngine.AnimationClip TumblingToDowned;

		public UnityEngine.AnimationClip MountedTumbling;

		public UnityEngine.AnimationClip MountedDowning;

		public UnityEngine.AnimationClip Melee;

		public UnityEngine.AnimationClip MeleeReady;

		public UnityEngine.AnimationClip LocTumbling;

		public UnityEngine.AnimationClip LocDowning;

		public UnityEngine.AnimationClip LocDeadlyPainTumbling;

		public UnityEngine.AnimationClip LocDeadlyPainDowning;

		public UnityEngine.AnimationClip KnockBackFront;

		public UnityEngine.AnimationClip KnockBackBack;

		public UnityEngine.AnimationClip UpBodyHit;

		public UnityEngine.AnimationClip DownBodyHit;

		public UnityEngine.AnimationClip LeftArmHit;

		public UnityEngine.AnimationClip RightArmHit;

		public UnityEngine.AnimationClip LeftLegHit;

		public UnityEngine.AnimationClip RightLegHit;

		public UnityEngine.AnimationClip UpBodyHitBack;

		public UnityEngine.AnimationClip DownBodyHitBack;

		public UnityEngine.AnimationClip LeftArmHitBack;

		public UnityEngine.AnimationClip RightArmHitBack;

		public UnityEngine.AnimationClip LeftLegHitBack;

		public UnityEngine.AnimationClip RightLegHitBack;

		public UnityEngine.AnimationClip GripHandRight;

		public UnityEngine.AnimationClip GripHandLeft;

		/// <summary>
		/// Maps a clip name string to an AnimationClip. It stays null until Initialize runs, and it
		/// is not serialized because it is private and not marked for serialization. Each call to
		/// Initialize replaces it with a new table.
		/// </summary>
		private Hashtable hashs;

		/// <summary>
		/// Rebuilds the name table from the clip fields' values at the moment of the call. Because
		/// it always allocates a fresh Hashtable, calling it twice is harmless, and entries from an
		/// earlier call never linger. A clip swapped into a field later is picked up only by
		/// calling this again.
		/// </summary>
		public virtual void Initialize()
		{
			this.hashs = new Hashtable();
			// Entries are written through the indexer, which replaces an existing value instead of
			// throwing on a repeated key. Insertion order does not matter for lookup, so
			// crawlAnimation sitting ahead of its neighbours here changes nothing.
			this.hashs["standAnimation"] = this.standAnimation;
			this.hashs["crawlAnimation"] = this.crawlAnimation;
			this.hashs["standLeftHandAcheAnimation"] = this.standLeftHandAcheAnimation;
			this.hashs["standRightHandAcheAnimation"] = this.standRightHandAcheAnimation;
			this.hashs["tiredstandAnimation"] = this.tiredstandAnimation;
			this.hashs["tiredstandRightArmAcheAnimation"] = this.tiredstandRightArmAcheAnimation;
			this.hashs["tiredstandLeftArmAcheAnimation"] = this.tiredstandLeftArmAcheAnimation;
			this.hashs["tiredstandBothArmAcheAnimation"] = this.tiredstandBothArmAcheAnimation;
			this.hashs["DragIdleAnimation"] = this.DragIdleAnimation;
			this.hashs["caterpillarIdleAnimation"] = this.caterpillarIdleAnimation;
			this.hashs["caterpillarForwardAnimation"] = this.caterpillarForwardAnimation;
			this.hashs["walkAnimation"] = this.walkAnimation;
			this.hashs["walkLeftHandAcheAnimation"] = this.walkLeftHandAcheAnimation;
			this.hashs["walkRightHandAcheAnimation"] = this.walkRightHandAcheAnimation;
			this.hashs["standLeftLegAcheAnimation"] = this.standLeftLegAcheAnimation;
			this.hashs["standRightLegAcheAnimation"] = this.standRightLegAcheAnimation;
			this.hashs["walkLeftLegAcheAnimation"] = this.walkLeftLegAcheAnimation;
			this.hashs["walkRightLegAcheAnimation"] = this.walkRightLegAcheAnimation;
			this.hashs["standLeftArmLeftLegAcheAnimation"] = this.standLeftArmLeftLegAcheAnimation;
			this.hashs["standLeftArmRightLegAcheAnimation"] = this.standLeftArmRightLegAcheAnimation;
			this.hashs["standRightArmLeftLegAcheAnimation"] = this.standRightArmLeftLegAcheAnimation;
			this.hashs["standRightArmRightLegAcheAnimation"] = this.standRightArmRightLegAcheAnimation;
			this.hashs["walkLeftArmLeftLegAcheAnimation"] = this.walkLeftArmLeftLegAcheAnimation;
			this.hashs["walkLeftArmRightLegAcheAnimation"] = this.walkLeftArmRightLegAcheAnimation;
			this.hashs["walkRightArmLeftLegAcheAnimation"] = this.walkRightArmLeftLegAcheAnimation;
			this.hashs["walkRightArmRightLegAcheAnimation"] = this.walkRightArmRightLegAcheAnimation;
			this.hashs["standBothArmAcheAnimation"] = this.standBothArmAcheAnimation;
			this.hashs["standBothArmLeftLegAcheAnimation"] = this.standBothArmLeftLegAcheAnimation;
			this.hashs["standBothArmRightLegAcheAnimation"] = this.standBothArmRightLegAcheAnimation;
			this.hashs["walkBothAcheAnimation"] = this.walkBothAcheAnimation;
			this.hashs["walkBothArmLeftLegAcheAnimation"] = this.walkBothArmLeftLegAcheAnimation;
			this.hashs["walkBothArmRightLegAcheAnimation"] = this.walkBothArmRightLegAcheAnimation;
			this.hashs["runAnimation"] = this.runAnimation;
			this.hashs["runBothArmAcheAnimation"] = this.runBothArmAcheAnimation;
			this.hashs["runLeftHandAcheAnimation"] = this.runLeftHandAcheAnimation;
			this.hashs["runRightHandAcheAnimation"] = this.runRightHandAcheAnimation;
			this.hashs["DragForwardAnimation"] = this.DragForwardAnimation;
			this.hashs["walkFrontAnimation"] = this.walkFrontAnimation;
			this.hashs["walkRightAnimation"] = this.walkRightAnimation;
			this.hashs["walkLeftAnimation"] = this.walkLeftAnimation;
			this.hashs["walkBackAnimation"] = this.walkBackAnimation;
			this.hashs["crouchAnimation"] = this.crouchAnimation;
			this.hashs["jumpReadyingAnimation"] = this.jumpReadyingAnimation;
			this.hashs["jumpAnimation"] = this.jumpAnimation;
			this.hashs["fallAnimation"] = this.fallAnimation;
			this.hashs["fallTumbledAnimation"] = this.fallTumbledAnimation;
			this.hashs["fallDowningAnimation"] = this.fallDowningAnimation;
			this.hashs["landAnimation"] = this.landAnimation;
			this.hashs["landHardAnimation"] = this.landHardAnimation;
			// Keys go into the table in a different order from the field declarations. When adding
			// a new clip field, the matching line here is what makes it reachable through
			// GetMotion. A field without an entry can only be read directly.
			this.hashs["DownedToTumbling"] = this.DownedToTumbling;
			this.hashs["TumblingToDowned"] = this.TumblingToDowned;
			this.hashs["standAimAnimation"] = this.standAimAnimation;
			this.hashs["crouchAimAnimation"] = this.crouchAimAnimation;
			this.hashs["DragAimAnimation"] = this.DragAimAnimation;
			this.hashs["standRightHandAcheAimAnimation"] = this.standRightHandAcheAimAnimation;
			this.hashs["standLeftHandAcheAimAnimation"] = this.standLeftHandAcheAimAnimation;
			this.hashs["crouchAimRightHandAcheAnimation"] = this.crouchAimRightHandAcheAnimation;
			this.hashs["crouchAimLeftHandAcheAnimation"] = this.crouchAimLeftHandAcheAnimation;
			this.hashs["standLRAnimation"] = this.standLRAnimation;
			this.hashs["crouchLRAimAnimation"] = this.crouchLRAimAnimation;
			this.hashs["dragLRAimAnimation"] = this.dragLRAimAnimation;
			this.hashs["breathStandAnim"] = this.breathStandAnim;
			this.hashs["breathCrouchAnim"] = this.breathCrouchAnim;
			this.hashs["breathTiredAnim"] = this.breathTiredAnim;
			this.hashs["breathDownAnim"] = this.breathDownAnim;
			this.hashs["breathAimAnim"] = this.breathAimAnim;
			this.hashs["DeadlyDragIdleAnimation"] = this.DeadlyDragIdleAnimation;
			this.hashs["DeadlyDragForwardAnimation"] = this.DeadlyDragForwardAnimation;
			this.hashs["DeadlyDragAimAnimation"] = this.DeadlyDragAimAnimation;
			this.hashs["FireAnimation"] = this.FireAnimation;
			this.hashs["FireDragAnimation"] = this.FireDragAnimation;
			this.hashs["EmptyReloadAnimation"] = this.EmptyReloadAnimation;
			this.hashs["SwapReloadAnimation"] = this.SwapReloadAnimation;
			this.hashs["EmptyReloadDragAnimation"] = this.EmptyReloadDragAnimation;
			this.hashs["SwapReloadDragAnimation"] = this.SwapReloadDragAnimation;
			this.hashs["ReloadAltDragAnimation"] = this.ReloadAltDragAnimation;
			this.hashs["deJamAnimation"] = this.deJamAnimation;
			this.hashs["deJamDragAnimation"] = this.deJamDragAnimation;
			this.hashs["FireAltAnimation"] = this.FireAltAnimation;
			this.hashs["ReloadAltAnimation"] = this.ReloadAltAnimation;
			this.hashs["TumbleFromStandAnimation"] = this.TumbleFromStandAnimation;
			this.hashs["TumbleFromCrouchAnimation"] = this.TumbleFromCrouchAnimation;
			this.hashs["TumblingAnimation"] = this.TumblingAnimation;
			this.hashs["StandingUpFromTumbleToStandAnimation"] = this.StandingUpFromTumbleToStandAnimation;
			this.hashs["StandingUpFromTumbleToDragAnimation"] = this.StandingUpFromTumbleToDragAnimation;
			// The key string must match what callers pass to GetMotion, not the field itself. For
			// example, GetMotion("DowningFromStrand") returns this field's clip as it was when
			// Initialize ran.
			this.hashs["DowningFromStrand"] = this.DowningFromStrand;
			this.hashs["DowningFromCrouch"] = this.DowningFromCrouch;
			this.hashs["DowningFromDrag"] = this.DowningFromDrag;
			this.hashs["DowningFromDeadlyDrag"] = this.DowningFromDeadlyDrag;
			this.hashs["DowningFromMoving"] = this.DowningFromMoving;
			this.hashs["Down"] = this.Down;
			this.hashs["StandingUpFromDownToStand"] = this.StandingUpFromDownToStand;
			this.hashs["StandingUpFromDownToDrag"] = this.StandingUpFromDownToDrag;
			this.hashs["StandingUpFromDownToDeadlyDrag"] = this.StandingUpFromDownToDeadlyDrag;
			this.hashs["MountedTumbling"] = this.MountedTumbling;
			this.hashs["MountedDowning"] = this.MountedDowning;
			this.hashs["Melee"] = this.Melee;
			this.hashs["MeleeReady"] = this.MeleeReady;
			this.hashs["LocTumbling"] = this.LocTumbling;
			this.hashs["LocDowning"] = this.LocDowning;
			this.hashs["LocDeadlyPainTumbling"] = this.LocDeadlyPainTumbling;
			this.hashs["LocDeadlyPainDowning"] = this.LocDeadlyPainDowning;
			this.hashs["KnockBackFront"] = this.KnockBackFront;
			this.hashs["KnockBackBack"] = this.KnockBackBack;
			this.hashs["UpBodyHit"] = this.UpBodyHit;
			this.hashs["DownBodyHit"] = this.DownBodyHit;
			this.hashs["LeftArmHit"] = this.LeftArmHit;
			this.hashs["RightArmHit"] = this.RightArmHit;
			this.hashs["LeftLegHit"] = this.LeftLegHit;
			this.hashs["RightLegHit"] = this.RightLegHit;
			this.hashs["UpBodyHitBack"] = this.UpBodyHitBack;
			this.hashs["DownBodyHitBack"] = this.DownBodyHitBack;
			this.hashs["LeftArmHitBack"] = this.LeftArmHitBack;
			this.hashs["RightArmHitBack"] = this.RightArmHitBack;
			this.hashs["LeftLegHitBack"] = this.LeftLegHitBack;
			this.hashs["RightLegHitBack"] = this.RightLegHitBack;
			// The last entries. Any clip field declared above that is given no line in this method
			// is simply absent from the table and produces the "not found" warning path.
			this.hashs["GripHandRight"] = this.GripHandRight;
			this.hashs["GripHandLeft"] = this.GripHandLeft;
		}

		/// <summary>
		/// Returns the clip stored under title, or null. Two different cases give null: a known key
		/// whose field was unassigned returns null silently, and an unknown key logs a warning
		/// first. If Initialize has not run, hashs is null and the call throws
		/// NullReferenceException. A null title makes Hashtable.ContainsKey throw
		/// ArgumentNullException.
		/// </summary>
		public virtual UnityEngine.AnimationClip GetMotion(string title)
		{
			UnityEngine.AnimationClip result;
			// ContainsKey is checked first so that a missing name can be told apart from a key
			// whose stored value is null, since the indexer returns null in both cases.
			if (this.hashs.ContainsKey(title))
			{
				// Every stored value comes from an AnimationClip field, so the as-cast yields the
				// clip, or null when the field was unassigned.
				result = ((this.hashs[title] as UnityEngine.AnimationClip));
			}
			else
			{
				// The warning text is a fixed prefix joined with the requested title, so the log
				// shows exactly which name missed, including any case or spelling mismatch.
				UnityEngine.Debug.LogWarning(Boo.Lang.Runtime.RuntimeServices.op_Addition("Not such as Animation ", title));
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Leaves the table unbuilt. Code that constructs or deserializes a motiondata still has to
		/// call Initialize before the first GetMotion.
		/// </summary>
		public motiondata()
		{
		}
	}
