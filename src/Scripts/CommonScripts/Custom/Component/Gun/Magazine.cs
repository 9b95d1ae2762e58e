/*
 * Magazine item with a shell count and a capacity. Dropping a non-empty magazine of the same type
 * onto one that is not full moves shells into it, and GetAmmo and SetClipRaw read and write the
 * count.
 */
using UnityEngine;

/**
 * 弾倉。typeNameが銃のavailableMagazineと同じなら使える
 */
[System.Serializable]
public class Magazine : FPSObjManager {
	// 種類 (FireGun.CanUseMagazineで比べる)
	public string typeName;
	// 入っている弾数
	public int shellCount;
	// 入る弾数
	public int shellMax;

	public Magazine(){
		shellCount = 30;
		shellMax = 30;
	}

	// 同じ種類の弾倉を重ねると、その弾をこちらに詰め替えられる
	public override bool HasDnDFunction(FPSObjManager item){
		Magazine mag = item as Magazine;
		return mag && mag != this && mag.typeName == typeName && mag.shellCount > 0 && shellCount < shellMax;
	}
	public override void DoDnDFunction(FPSObjManager item){
		if(!HasDnDFunction(item))
			return;
		Magazine mag = item as Magazine;
		// Moves only what fits: a 22/30 magazine fed from one holding 12 takes min(8, 12) = 8,
		// leaving 30 and 4.
		int moving = Mathf.Min(shellMax - shellCount, mag.shellCount);
		shellCount += moving;
		mag.shellCount -= moving;
	}

	// 保存される弾数
	public override int GetAmmo(){
		return shellCount;
	}
	public override void SetClipRaw(int c){
		shellCount = c;
	}
}
