/*
 * Input binding made of four KeyCodes plus axs settings; UsingKey reports whether any of the four
 * equals a key, and Copy clones the object memberwise.
 */
using UnityEngine;
using System;

[Serializable]
public class keydata {
	public string name;
	public KeyCode pos;
	public KeyCode altpos;
	public KeyCode neg;
	public KeyCode altneg;
	public Joys axs;
	public bool axsInv;
	public float axsSens = 1.0f;
	public float axsdead;

	public virtual bool UsingKey (KeyCode key){
		return pos == key || altpos == key || neg == key || altneg == key;
	}

	public virtual keydata Copy (){
		return MemberwiseClone() as keydata;
	}
}
