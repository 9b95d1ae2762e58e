/*
 * Declares the enums shared across the game and a WeaponController component that turns each of
 * its parameterless calls into a BroadcastMessage. Each broadcast reaches matching methods on the
 * GameObject and its children, such as Weapon's MagazineInvisible, MagazineVisible and
 * TapMagazine. DontRequireReceiver lets a broadcast pass silently when nothing handles it. Unity
 * serializes enum fields by their integer value, so inserting or reordering members changes what
 * stored data means.
 */
using UnityEngine;

[System.Serializable]
public enum AIAnimState {
	Idle,
	Moving,
	Fall,
	Jump,
}

[System.Serializable]
public enum AIBehaviorMode {
	NoChange,
	Careless,
	Ease,
	StayFrosty,
	Danger,
	Stealth,
}

[System.Serializable]
public enum AICombatMode {
	NoChange,
	NeverFire,
	HoldFire,
	HoldFireEngageAtWill,
	OpenFire,
	OpenFireEngageAtWill,
}

[System.Serializable]
public enum AIFormation {
	NoChange,
	Wedge,
	Line,
	Column,
	Delta,
}

[System.Serializable]
public enum AIMission {
	Move,
	Destroy,
	Defence,
	Escort,
	Follow,
	SeekAndDestroy,
	Sentry,
	Loop,
	CheckTarget,
}

[System.Serializable]
public enum AIMoveType {
	FreeMove,
	OnlyForward,
}

[System.Serializable]
public enum AISpeed {
	NoChange,
	Limited,
	Normal,
	Full
}

[System.Serializable]
public enum AIState {
	None,
	Stop,
	Move,
	ChaseTarget,
	Patrol,
	InFormation,
	Hiding,
	Hide,
	NoCoverMoving,
	NoCoverCombat,
	GoingMelee,
	Retreat,
	CombatManeuver,
	CombatFollow,
	CheckTarget,
	CheckTargetCover,
}

[System.Serializable]
public enum AITeam {
	Blufor,
	Opfor,
	Independent
}


[System.Serializable]
public enum AnimBodyState {
	Both,
	Alive,
	Ache,
	Broken,
}

[System.Serializable]
public enum AudioTypes {
	BGM,
	
	SE,
	SESpecial,
	
	Voice,
	Other
}

[System.Serializable]
public enum BloodMode {
	Off,
	Light,
	Medium,
	Heavy
}

[System.Serializable]
public enum CharacterState {
	// Both
	Idle,
	Walking,
	Trotting,
	Running,
	JumpingReadying,
	Jumping,
	Falling,
	Crouching,
	Crawling,
	Landing,
	LandingHard,
	FreeLooking,
	FreeLookingCrouch,
	
	// Drag
	DragIdle,
	DragForward,
	FreeLookingDrag,
	FreeLookingDeadlyDrag,
	
	// Reload
	ReloadStand,
	ReloadCrouch,
	ReloadDrag,
	
	// Tumbling
	TumblingStart,
	Tumbling,
	TumblingEnd,
	
	// Down
	DownStart,
	Downed,
	
	Melee,
	
	StandingUpFromDown,
	
	Mounted,
	Mounting,
	
	KnockingBack,
	
	DownedToTumbling,
	TumblingToDowned,
	
	Capturing,
}

[System.Serializable]
public enum DamageParts {
	Head,
	UpBody,
	DownBody,
	LeftArm,
	RightArm,
	LeftLeg,
	RightLeg,
}

[System.Serializable]
public enum DamageType {
	Melee,
	SmashMelee,
	StompMelee,
	Knife,
	StabKnife,
	Bullet,
	Blast,
	Fall,
}

[System.Serializable]
public enum DecalMode {
	Off,
	Low,
	Medium,
	Heavy
}

[System.Serializable]
public enum DecalTypes{
	Bullet,
	Blood,
	Other
}

[System.Serializable]
public enum Difficultys {
	Easy,
	Normal,
	Hard,
	Real,
	Hell
}

[System.Serializable]
public enum DoorState {
	Close,
	Closing,
	ClosingStop,
	OpeningStop,
	Opening,
	Open,
}

[System.Serializable]
public enum DynamicLightMode {
	Disable,
	Cheap,
	Auto,
	Force
}

[System.Serializable]
public enum EarSituation {
	Normal,
	InWater,
}

[System.Serializable]
public enum FPSObjectClass {
	MainWeapon,

	MainMagazine,
	
	SubWeapon,

	SubMagazine,
	
	Item,
	
	Unit,
}
/// <summary>
/// Values start at 1, so default(FireMode) is 0, which is not a named member. This is why Weapon's
/// constructor sets Full explicitly.
/// </summary>
[System.Serializable]
public enum FireMode{
	Full = 1,
	Semi = 2,
	Burst = 3
}

[System.Serializable]
public enum FireRule
{
	Auto,
	PointFire,
	SuppressiveFire,
	Snipe,
}

[System.Serializable]
public enum GameState {
	Null,
	
	Story,
	Trial,
	tutorial,
}

[System.Serializable]
public enum GripMode {
	HandGun ,
	Rifle   ,
	ShotGun ,
	HandLight
}

[System.Serializable]
public enum GuardPointSearchState {
	None,
	Retreat,
	Closest,
	Forward,
	Better,
}

[System.Serializable]
public enum Handing {
	NotHanging,
	Right,
	Left
}

[System.Serializable]
public enum HealthSimMode {
	OnlyHP,
	HeroicHP,
	Real,
	RealHeroic
}

[System.Serializable]
public enum IndepMode {
	Both,
	Blufor,
	Opfor,
	Neither,
}

/// <summary>
/// The values are powers of two, so several hits can be combined with bitwise OR: Brain | Heart = 1
/// | 4 = 5.
/// </summary>
[System.Serializable]
public enum InnerHits {
	None   = 0,
	Brain  = 1 << 0,
	Chest  = 1 << 1,
	Heart  = 1 << 2,
	Stomach= 1 << 3,
	Uterus = 1 << 4,
	Artery = 1 << 5,
}

[System.Serializable]
public enum Joys {
	NonJoy,
	MouseX,
	MouseY,
	MouseWheelY,
	MouseWheelX,
	JoystickAxis1,
	JoystickAxis2,
	JoystickAxis3,
	JoystickAxis4,
	JoystickAxis5,
	JoystickAxis6,
	JoystickAxis7,
	JoystickAxis8,
	JoystickAxis9,
	JoystickAxis10
}

[System.Serializable]
public enum Language {
	Japanese,
	English,
	User,
}


[System.Serializable]
public enum MountState
{
	None,
	Mounting,
	Mounted,
}

[System.Serializable]
public enum OptionStates {
	Top,
	Video,
	Inputs,
	Audio,
	Game,
}

[System.Serializable]
public enum PartBodyStat {
	NoProblem,
	Unfunctional,
	Unrecoverable,
	Broken,
	Destroyed
}

[System.Serializable]
public enum PlayerStates {
	NoData,
	Alive,
	Dead,
	Captured,
}

[System.Serializable]
public enum SearchStat {
	None,
	Searched,
	BroadSearched,
	Failed,
	Success,
}

[System.Serializable]
public enum SoldierRanks{
	Private,
	Corporal,
	Sergeant,
	Lieutenant,
	Captain,
	Major,
	Colonel
}

[System.Serializable]
public enum States {
	Top,
	Load,
	New,
	scenario,
	scenarioNew,
	Single,
	SingleNew,
	SingleLoad,
	ChallengeNew,
	Profile,
}

[System.Serializable]
public enum UpdaterState {
	None,Checking,FoundUpdate
}

[System.Serializable]
public enum WeaponControll {
	None,
	ReloadMainEmpty,
	ReloadMainSwap,
	
	ReloadAlt,
	FixJam,
	
	ChangingFrom,
	ChangingTo,
}

[System.Serializable]
public enum WeaponState {
	Standby,
	Firing,
	Empty,
	Jammed,
	InsideWall
}

[System.Serializable]
public enum WeaponType {
	Sniper,
	SemiAuto,
	Rifle,
	MachineGun,
}

[System.Serializable]
public enum animPhase {
	None,Start,Doing,End
}

[System.Serializable]
public enum bodyComposePartType {
	Face,
	FrontHair,
	SideHair,
	RearHair,

	Top,
	TopInner,
	Pants,
	PantsInner,
	
	Shoes,
	Socks,
}

[System.Serializable]
public enum existType{
	isInField,isInBox,isInCharacterHand,isInCharacterPocket,isInObject,isNotExist,isInPlayerHand
}
/// <summary>
/// Each method forwards one event by name to the components below it, with no state of its own.
/// </summary>
[System.Serializable]
public class WeaponController  : MonoBehaviour {
	public WeaponController(){}
	
	public void SetNewClip    (){
		// Sends NewFullClip to every listener in the hierarchy.
		BroadcastMessage("NewFullClip",SendMessageOptions.DontRequireReceiver);
	}
	
	public void CatchMag      (){
		// Weapon answers by hiding its magazines and playing the clip-out sound once.
		BroadcastMessage("MagazineInvisible",SendMessageOptions.DontRequireReceiver);
	}
	
	public void SetMag        (){
		// Weapon answers by showing its magazines and playing the clip-in sound once.
		BroadcastMessage("MagazineVisible",SendMessageOptions.DontRequireReceiver);
	}
	
	public void BoltAction    (){
		// Sends ChargeBoltByHand to the components below.
		BroadcastMessage("ChargeBoltByHand",SendMessageOptions.DontRequireReceiver);
	}
	
	public void FullAutoReload(){
		// Requires an FPSRoleManager on the root object; the magazine it reports is passed as the
		// broadcast argument to WeaponAutoReload.
		BroadcastMessage("WeaponAutoReload",((FPSRoleManager)transform.root.GetComponent(typeof(FPSRoleManager))).GetUsingWepMag(),SendMessageOptions.DontRequireReceiver);
	}
	
	public void MagazineTap   (){
		// Weapon plays its tap sound on every broadcast.
		BroadcastMessage("TapMagazine",SendMessageOptions.DontRequireReceiver);
	}
	
	public					void	Main()
	{
	}
}
