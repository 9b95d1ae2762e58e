/*
 * Pushes per-body-part health ratios from the health manager into float properties on every
 * material in DamageMaterials. Start launches the update coroutine, which waits one frame and
 * then, for each material, sets the property of each limb it has to that limb's health divided by
 * its maximum, clamped to 0.01..1. The isUpdatingTexs flag lets only one update be pending at a
 * time. SetNewMat swaps in a material over any entry with the same name, so a later update writes
 * to the new instance.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class ApplyDamageTexture : MonoBehaviour {
	
	
	
	public Material[] DamageMaterials;
	
	public AliceHealthManager _healthManager;
	
	public CharactorCustomize charaCustom;
	
	private bool isUpdatingTexs = false;
	
	public virtual  void  Start (){
	StartCoroutine(UpdateAllDamageTexture());
}

	/// <summary>
	/// Replaces every entry whose name equals mat.name; if no entry matches, the array is left
	/// unchanged.
	/// </summary>
	public virtual  void  SetNewMat ( Material mat  ){
	for (int i = 0; i < DamageMaterials.Length; i++)
	{
		if(DamageMaterials[i].name == mat.name)
		DamageMaterials[i] = mat;
	}
}
	
	public virtual IEnumerator  UpdateAllDamageTexture (){
	// A call made while another run is still pending ends at once, so overlapping requests
	// collapse into one.
	if (isUpdatingTexs)
		yield break;
		
	isUpdatingTexs = true;
	
	// Health is read one frame after the call, not at the moment it was made.
	yield return null;
	
	foreach(Material DamageMat in DamageMaterials)
	{
		// A property is written only when the material defines it, so one array can mix materials
		// that cover different body parts.
		if(DamageMat.HasProperty("_HeadProg"))
		DamageMat.SetFloat("_HeadProg", Mathf.Clamp(_healthManager.entireHealthData.Head.health/_healthManager.entireHealthData.Head.healthMax, 0.01f, 1));
		
		if(DamageMat.HasProperty("_UpBodyProg"))
		DamageMat.SetFloat("_UpBodyProg", Mathf.Clamp(_healthManager.entireHealthData.BodyUp.health/_healthManager.entireHealthData.BodyUp.healthMax, 0.01f, 1));
		
		if(DamageMat.HasProperty("_DownBodyProg"))
		DamageMat.SetFloat("_DownBodyProg", Mathf.Clamp(_healthManager.entireHealthData.BodyDown.health/_healthManager.entireHealthData.BodyDown.healthMax, 0.01f, 1));
		
		if(DamageMat.HasProperty("_RightLegProg"))
		DamageMat.SetFloat("_RightLegProg", Mathf.Clamp(_healthManager.entireHealthData.LegRight.health/_healthManager.entireHealthData.LegRight.healthMax, 0.01f, 1));
		
		if(DamageMat.HasProperty("_LeftLegProg"))
		DamageMat.SetFloat("_LeftLegProg", Mathf.Clamp(_healthManager.entireHealthData.LegLeft.health/_healthManager.entireHealthData.LegLeft.healthMax, 0.01f, 1));
		
		if(DamageMat.HasProperty("_RightArmProg"))
		DamageMat.SetFloat("_RightArmProg", Mathf.Clamp(_healthManager.entireHealthData.ArmRight.health/_healthManager.entireHealthData.ArmRight.healthMax, 0.01f, 1));
		
		if(DamageMat.HasProperty("_LeftArmProg"))
		DamageMat.SetFloat("_LeftArmProg", Mathf.Clamp(_healthManager.entireHealthData.ArmLeft.health/_healthManager.entireHealthData.ArmLeft.healthMax, 0.01f, 1));
	}
	
	isUpdatingTexs = false;
}
	
	public virtual  void  Main (){
}
	
}
