/*
 * Copies one material's texture property onto another material every frame, keeping the target in
 * sync.
 */
using System;
using UnityEngine;

[Serializable]
public class TextureFollow : MonoBehaviour
{
	public Material fromMaterial;
	public string fromProperty;
	public Material toMaterial;
	public string toProperty;
	
	public virtual void Start()
	{
	}
	
	public virtual void Update()
	{
		toMaterial.SetTexture(toProperty, fromMaterial.GetTexture(fromProperty));
	}
}
