using UnityEngine;

[System.SerializableAttribute]
public class FPSSaveData{

}

public class FPSComponent : MonoBehaviour {

	public FieldManager fieldManager;

	public virtual void OnFPSInvisible(){
		// do something equal to OnBecameInvisible
	}
	public virtual void OnFPSVisible(){
		// do something equal to OnBecameVisible
	}
	public virtual void SetFieldManager(FieldManager newFieldManager){
		fieldManager = newFieldManager;
	}
}
