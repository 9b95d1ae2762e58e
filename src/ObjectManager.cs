/*
 * Component holding an array, set in the inspector, that pairs each prefab with an icon file name,
 * read by index.
 */
using System;
using UnityEngine;

/**
 * フィールドに出せる物の一覧 (InfieldObject.typeの番号で引く)
 */
[Serializable]
public class ObjData
{
	// フィールドに出すときのプレハブ
	public GameObject prefab;
	// Gizmosフォルダのアイコンのファイル名
	public string GUIIcon;
}

/**
 * SectorMasterタグのオブジェクトにつける
 */
[Serializable]
public class ObjectManager : MonoBehaviour
{
	public ObjData[] objDatas;
}
