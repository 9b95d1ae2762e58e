/*
 * Manages one selectable character part: its renderers, the per-index replacements used once the
 * body part they sit on is broken, and the materials that carry its design texture and colors.
 * GetCurrentPart with a health manager builds the renderer list for the current damage.
 * ApplyMaterial swaps a per-character material in by name, both on the renderers and in the
 * instance array. The design and color calls then use that instance array when its length matches
 * targetMaterials, and targetMaterials itself otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * キャラクターの選べるパーツ一つ (顔、髪、服、靴など): 描画するレンダラーと、部位がちぎれたときの差し替え、
 * デザインのテクスチャと色を変えるマテリアル
 */
[System.Serializable]
public class partData
{
	// パーツのレンダラー
	public SkinnedMeshRenderer[] objects;
	// 各レンダラーが載っている部位 (objectsと同じ並び。無ければ部位にかかわらず出す)
	public DamageParts[] objectsPart;
	// その部位がちぎれたときの差し替え (objectsと同じ並び。nullならレンダラーごと消える)
	public SkinnedMeshRenderer[] brokenObjects;
	// デザイン (targetMaterialsの_MainTexに貼る)
	public Texture[] objectTexture;
	// デザインと色を変えるマテリアルと、そのキャラクター用のインスタンス
	public Material[] targetMaterials;
	public Material[] targetMaterialsInstance;
	// 肌のマテリアルを使うパーツ: 色を変えない
	public bool isSkinMat;
	// エディタで選べる
	public bool isEnable = true;

	// 使わないパーツを捨てる
	public virtual void UnLoad()
	{
		foreach (SkinnedMeshRenderer r in GetAllRenderers())
			Object.Destroy(r);
		objects = new SkinnedMeshRenderer[0];
		brokenObjects = new SkinnedMeshRenderer[0];
		objectTexture = new Texture[0];
	}

	public virtual SkinnedMeshRenderer[] GetCurrentPart()
	{
		return objects;
	}

	// 体力の状態に合わせたレンダラー: ちぎれた部位に載るものは差し替える
	public virtual SkinnedMeshRenderer[] GetCurrentPart(AliceHealthManager hm)
	{
		List<SkinnedMeshRenderer> current = new List<SkinnedMeshRenderer>();
		for (int i = 0; i < objects.Length; i++)
		{
			// A renderer with no part entry (index past objectsPart) is kept. One on a broken part
			// is replaced by its brokenObjects entry, or dropped if that entry is missing or null.
			// Example: objects A and B on Head and LeftArm, with the left arm broken, gives [A,
			// brokenObjects[1]].
			if (i < objectsPart.Length && GetHealthPart(hm.entireHealthData, objectsPart[i]).IsBroken())
			{
				if (i < brokenObjects.Length && brokenObjects[i])
					current.Add(brokenObjects[i]);
			}
			else
			{
				current.Add(objects[i]);
			}
		}
		return current.ToArray();
	}

	public static PartHelthData GetHealthPart(EntireHealthData data, DamageParts part)
	{
		switch (part)
		{
			case DamageParts.Head: return data.Head;
			case DamageParts.UpBody: return data.BodyUp;
			case DamageParts.DownBody: return data.BodyDown;
			case DamageParts.LeftArm: return data.ArmLeft;
			case DamageParts.RightArm: return data.ArmRight;
			case DamageParts.LeftLeg: return data.LegLeft;
			// Any value not matched above, LegRight included, maps to the right leg.
			default: return data.LegRight;
		}
	}

	// キャラクター用のインスタンスを同じ名前のマテリアルと入れ替える
	public virtual void ApplyMaterial(Material m)
	{
		foreach (SkinnedMeshRenderer r in GetAllRenderers())
		{
			Material[] mats = r.sharedMaterials;
			for (int i = 0; i < mats.Length; i++)
			{
				if (mats[i] && mats[i].name == m.name)
					mats[i] = m;
			}
			r.sharedMaterials = mats;
		}
		// When the lengths differ, the instance array is rebuilt as a copy of targetMaterials, so
		// slots with no name match keep the shared material.
		if (targetMaterialsInstance.Length != targetMaterials.Length)
			targetMaterialsInstance = (Material[])targetMaterials.Clone();
		for (int i = 0; i < targetMaterials.Length; i++)
		{
			if (targetMaterials[i].name == m.name)
				targetMaterialsInstance[i] = m;
		}
	}

	public virtual void HidePart()
	{
		foreach (SkinnedMeshRenderer r in GetAllRenderers())
			r.enabled = false;
	}

	public virtual void ShowPart()
	{
		// Only the intact renderers are re-enabled, while HidePart also disables the broken
		// replacements.
		foreach (SkinnedMeshRenderer r in objects)
			r.enabled = true;
	}

	// デザインiを貼る (範囲外なら最初のデザイン)。使ったデザインを返す
	public virtual int SetDesign(int i)
	{
		if (objectTexture.Length == 0)
			return 0;
		if (i < 0 || i >= objectTexture.Length)
			i = 0;
		foreach (Material m in GetTargetMaterials())
			m.SetTexture("_MainTex", objectTexture[i]);
		return i;
	}

	public virtual void SetColor(string settingName, Color c)
	{
		foreach (Material m in GetTargetMaterials())
			m.SetColor(settingName, c);
	}

	public virtual Color GetColor(string settingName)
	{
		foreach (Material m in GetTargetMaterials())
		{
			if (m.HasProperty(settingName))
				return m.GetColor(settingName);
		}
		return Color.black;
	}

	Material[] GetTargetMaterials()
	{
		return targetMaterialsInstance.Length == targetMaterials.Length ? targetMaterialsInstance : targetMaterials;
	}

	SkinnedMeshRenderer[] GetAllRenderers()
	{
		List<SkinnedMeshRenderer> all = new List<SkinnedMeshRenderer>(objects);
		foreach (SkinnedMeshRenderer r in brokenObjects)
			if (r) all.Add(r);
		return all.ToArray();
	}
}
