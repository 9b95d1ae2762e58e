/*
 * Keeps the cursor locked and calls DidLockCursor or DidUnlockCursor when the lock state changes.
 * Awake locks it, and Update unlocks it while EscMenu.gamePause or Inventory.gearing is set.
 * Outside debug builds, releasing the left button locks it again; in debug builds, left Alt
 * toggles it.
 */
using UnityEngine;

[System.Serializable]
public class MouseLock : MonoBehaviour {
	[System.NonSerialized]
	public static bool wasLocked;
	[System.NonSerialized]
	public static float lastLock;
	public MouseLock() {}
	
	public virtual void DidLockCursor (){
		
	}
	
	public virtual void DidUnlockCursor (){
		
	}
	
	public virtual void Awake (){
		StartLock();
	}
	
	public virtual void Update (){
		if(Debug.isDebugBuild && Input.GetKeyDown("left alt")){
			switchLock();
		}
		if(EscMenu.gamePause || Inventory.gearing){
			Screen.lockCursor = false;
		}else if (Input.GetMouseButtonUp(0) &&!Debug.isDebugBuild) StartLock();
		
		else if (!Screen.lockCursor && wasLocked)
		{
			wasLocked = false;
			DidUnlockCursor();
		}
		else if (Screen.lockCursor && !wasLocked)
		{
			wasLocked = true;
			DidLockCursor();
		}
	}
	
	public virtual void switchLock (){
		// A toggle within 0.5 s of the last lock change is ignored, e.g. lastLock 10.0 and now
		// 10.3.
		if(Time.realtimeSinceStartup - lastLock <= 0.5f)return;
		if(Screen.lockCursor)DisableLock();
		else StartLock();
	}
	
	public static void StartLock (){
		Screen.lockCursor = true;
		lastLock = Time.realtimeSinceStartup;
	}
	
	public static void DisableLock (){
		Screen.lockCursor = false;
		lastLock = Time.realtimeSinceStartup;
	}
}
