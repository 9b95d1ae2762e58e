/*
 * Holds a character's appearance settings as serializable data. Colors are four floats that
 * convert to and from Unity's Color. Each garment has a type, three colors and a design, and the
 * top-level selection adds face, eye and hair choices. GetHardCopy methods nest: the selection
 * clones itself, then swaps every color and garment reference for that object's own copy, so
 * editing a copy never changes the original. ModelData groups skinned mesh renderers by body
 * region.
 */
using UnityEngine;

[System.Serializable]
public class VellatiaColor{
	public float r;
	public float g;
	public float b;
	public float a;

	/// <summary>
	/// Leaves all four channels at the float default of 0.
	/// </summary>
	public VellatiaColor(){
		
	}

	public VellatiaColor(float x,float y,float z,float w){
		r = x;
		g = y;
		b = z;
		a = w;
	}

	public VellatiaColor(Color c){
		r = c.r;
		g = c.g;
		b = c.b;
		a = c.a;
	}

	public virtual Color ToColor(){
		return new Color(r,g,b,a);
	}

	/// <summary>
	/// A copy is needed because this is a reference type, so a memberwise clone of an owner would
	/// otherwise share the same instance.
	/// </summary>
	public virtual VellatiaColor GetHardCopy(){
		return new VellatiaColor(r,g,b,a);
	}
	
	public override string ToString(){
		return "Color(" + this.r + "," + this.g + "," + this.b + "," + this.a + ")";
	}
}

[System.Serializable]
public class PartCustomizeData{
	public int type;
	public VellatiaColor mainColor;
	public VellatiaColor subColor;
	public VellatiaColor pointColor;
	public int design;

	/// <summary>
	/// Allocating the colors here lets GetHardCopy dereference them without null checks; type and
	/// design start at 0.
	/// </summary>
	public PartCustomizeData(){
		mainColor = new VellatiaColor();
		subColor = new VellatiaColor();
		pointColor = new VellatiaColor();
	}
	
	public virtual PartCustomizeData GetHardCopy(){
		// MemberwiseClone copies type and design by value but leaves the color fields pointing at
		// the original objects, so they are replaced below; a null color field would throw here.
		PartCustomizeData returnData = this.MemberwiseClone() as PartCustomizeData;
		returnData.mainColor = this.mainColor.GetHardCopy();
		returnData.subColor = this.subColor.GetHardCopy();
		returnData.pointColor = this.pointColor.GetHardCopy();
		return returnData;
	}
}

[System.Serializable]
public class selectedData{
	public int face;

	public float skinColor;

	public bool oddEye;
	public VellatiaColor leftEyeColor;
	public VellatiaColor rightEyeColor;
	public VellatiaColor eyeBrowColor;

	public int frontHair;
	public int sideHair;
	public int rearHair;
	public VellatiaColor hairColor;
	
	public PartCustomizeData top;
	public PartCustomizeData pants;
	public PartCustomizeData topsInner;
	public PartCustomizeData pantsInner;
	public PartCustomizeData shoes;
	public PartCustomizeData socks;

	public selectedData(){
		// Skin starts at 0.9; the other numeric choices start at 0 and oddEye at false.
		skinColor = 0.9f;
		leftEyeColor = new VellatiaColor();
		rightEyeColor = new VellatiaColor();
		eyeBrowColor = new VellatiaColor();
		hairColor = new VellatiaColor();
	
		top = new PartCustomizeData();
		pants = new PartCustomizeData();
		topsInner = new PartCustomizeData();
		pantsInner = new PartCustomizeData();
		shoes = new PartCustomizeData();
		socks = new PartCustomizeData();
	}

	public virtual selectedData GetHardCopy(){
		// Any reference field added to this class needs its own line below, or the copy and the
		// original will share it.
		selectedData returnData = this.MemberwiseClone() as selectedData;
		returnData.leftEyeColor = this.leftEyeColor.GetHardCopy();
		returnData.rightEyeColor = this.rightEyeColor.GetHardCopy();
		returnData.eyeBrowColor = this.eyeBrowColor.GetHardCopy();
		returnData.hairColor = this.hairColor.GetHardCopy();
		returnData.top = this.top.GetHardCopy();
		returnData.pants = this.pants.GetHardCopy();
		returnData.topsInner = this.topsInner.GetHardCopy();
		returnData.pantsInner = this.pantsInner.GetHardCopy();
		returnData.shoes = this.shoes.GetHardCopy();
		returnData.socks = this.socks.GetHardCopy();
		return returnData;
	}
	
	/// <summary>
	/// Only face, eye and hair fields are printed, not garments; colors print through
	/// VellatiaColor.ToString, e.g. "Color(1,0,0,1)".
	/// </summary>
	public override string ToString(){
		string str ;
		str  = "Face\t\t:" +  face + "\n";
		str += "skinColor\t:" + skinColor + "\n";
		str += "oddEye\t\t:" + oddEye + "\n";
		str += "leftEyeColor\t:" + leftEyeColor + "\n";
		str += "rightEyeColor\t\t:" + rightEyeColor + "\n";
		str += "eyeBrowColor\t:" + eyeBrowColor + "\n";
        str += "frontHair\t\t:"     + frontHair + "\n";
        str += "sideHair\t:"     + sideHair + "\n";
        str += "rearHair\t\t:"     + rearHair + "\n";
        str += "hairColor\t\t:"     + hairColor + "\n";
		return str;
	}	
}

/// <summary>
/// 各スキントランスフォーム
/// </summary>
[System.Serializable]
public class ModelData{
	public SkinnedMeshRenderer[] head;
	public SkinnedMeshRenderer[] upbody;
	public SkinnedMeshRenderer[] downBody;
	public SkinnedMeshRenderer[] rightArm;
	public SkinnedMeshRenderer[] leftArm;
	public SkinnedMeshRenderer[] rightLeg;
	public SkinnedMeshRenderer[] leftLeg;
}
