/*
 * Keeps named key bindings in a static table and answers key, button and axis queries by binding
 * name. Awake copies the inspector defaults and loads saved bindings, falling back to those
 * defaults if loading fails or nothing is saved, so the table must be filled before any query
 * runs. Bindings are saved with BinaryFormatter, as Base64 in PlayerPrefs when web security is on
 * and otherwise to a file in the persistent data path. Loading accepts only the types a custom
 * binder allows. Joystick buttons and axes count as idle unless the joystick flag is set.
 */
using UnityEngine;
using System.Collections;


using System.Linq;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using System.IO;

[Serializable]
public class VellatiaInput : MonoBehaviour {
	public keydata[] defaultkeyDatas;
	[System.NonSerialized]
    public static keydata[] defaultkeyDatasStatic;
	[System.NonSerialized]
	public static keydata[] userDatas;
    
    [System.NonSerialized]
    public static Hashtable keyDatas;
    
    [System.NonSerialized]
    public static keydata tmpKey;
    [System.NonSerialized]
    public static bool useJoystick;

    public void  Awake (){
        // Must run before LoadData, whose fallback reads defaultkeyDatasStatic.
        defaultkeyDatasStatic = defaultkeyDatas.Select(k => k.Copy()).ToArray();
		LoadData();
		print("Vellatia Input Loaded!");
    }
    
    /// <summary>
    /// Stores the given objects themselves, so editing a looked-up entry also changes the array; a
    /// repeated name makes Hashtable.Add throw.
    /// </summary>
    public static void UpdateBinds (keydata[] ks){
		keyDatas = new Hashtable();
		foreach(keydata k in ks){
			keyDatas.Add(k.name ,k);
		}
	}
	/// <summary>
	/// Unlike UpdateBinds, this stores the result of Copy for each default and leaves userDatas
	/// unchanged.
	/// </summary>
	public static void LoadDefault (){
		keyDatas = new Hashtable();
		foreach(keydata k in defaultkeyDatasStatic){
			keyDatas.Add(k.name ,k.Copy());
		}
	}
	/// <summary>
	/// Any exception from reading or deserializing is swallowed and treated as no saved data.
	/// </summary>
	public static void LoadData (){
		bool loaded = false;
		try{
			loaded = LoadUserData();
		}catch(Exception){
		}
		if(loaded){
			UpdateBinds(userDatas);
		}else{
			userDatas =  defaultkeyDatasStatic.Select(k => k.Copy()).ToArray();
			UpdateBinds(userDatas);
		}
	}
	
	/// <summary>
	/// Returns true only when a keydata array was read; an object of another type makes the as cast
	/// yield null, so the result is false. userDatas is cleared first, so a failure leaves no older
	/// array behind.
	/// </summary>
	public static bool LoadUserData (){
		userDatas = null;
		useJoystick = PlayerPrefs.GetInt("EnableJoystick",0) > 0;
		var bf = new BinaryFormatter ();
		// The binder throws for any type outside its allowed set, and LoadData catches that.
		bf.Binder = new KeyBindBinder ();
		if (Application.webSecurityEnabled) {
			if (!PlayerPrefs.HasKey ("KeyBinds"))
				return false;
			var data = System.Convert.FromBase64String (PlayerPrefs.GetString ("KeyBinds"));
			var stream = new System.IO.MemoryStream (data);
			try {
				userDatas = bf.Deserialize (stream) as keydata[];
			} finally {
				stream.Close ();
			}
		} else {
			if (!File.Exists (Application.persistentDataPath + "/keybind.keys"))
				return false;
			FileStream file = new FileStream (Application.persistentDataPath + "/keybind.keys", FileMode.Open, FileAccess.Read);
			try{
				userDatas = bf.Deserialize (file) as keydata[];
			}finally{
				file.Close ();
			}
		}
		return userDatas != null;
	}
	
	/// <summary>
	/// Saves the current table rather than the old userDatas, rebuilding the array in Hashtable
	/// enumeration order, which can differ from the default order.
	/// </summary>
	public static void SaveUserData (){
		if(useJoystick)
			PlayerPrefs.SetInt("EnableJoystick",1);
		else
			PlayerPrefs.SetInt("EnableJoystick",0);
		
		userDatas = new keydata[0];
		foreach(keydata k in keyDatas.Values){
			userDatas = userDatas.Concat(new keydata[]{k}).ToArray();
		}
		var bf = new BinaryFormatter ();
		if (Application.webSecurityEnabled) {
			var stream = new System.IO.MemoryStream ();
			bf.Serialize (stream, userDatas);
			PlayerPrefs.SetString ("KeyBinds", System.Convert.ToBase64String (stream.ToArray ()));
		} else {
			// FileMode.Create truncates any earlier file.
			FileStream file = File.Open (Application.persistentDataPath + "/keybind.keys", FileMode.Create, FileAccess.Write, FileShare.None);
			try{
				bf.Serialize (file, userDatas);
			}finally{
				file.Close ();
			}
		}
	}
	
	/// <summary>
	/// Returns null for an unknown name.
	/// </summary>
	public static keydata GetKeyData (string nam){
		return (keyDatas.ContainsKey(nam)) ? keyDatas[nam] as keydata : null;
	}
	
	/// <summary>
	/// Returns KeyCode.None for an unknown name, and only the primary key, never altpos.
	/// </summary>
	public static KeyCode GetKeyCode (string nam){
		if(keyDatas.ContainsKey(nam)){
			tmpKey = keyDatas[nam] as keydata ;
			return tmpKey.pos; 
		}else{
			return KeyCode.None;
		}
	}
	
	/// <summary>
	/// True as soon as a second binding reports this key through UsingKey; None is never counted as
	/// doubled.
	/// </summary>
	public static bool  CheckDouble ( KeyCode key ){
		var c = 0;
		if(key != KeyCode.None){
			foreach(keydata k in keyDatas.Values){
				if(k.UsingKey(key)){
					c ++;
					if(c > 1){
						return true;
					}
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// These read fixed input manager axes, bypassing the binding table and the joystick flag.
	/// </summary>
	public static float GetMouseX (){
		return Input.GetAxis("MouseX");
	}
	
	public static float GetMouseY (){
		return Input.GetAxis("MouseY");
	}
	
	public static float GetMouseW (){
		return Input.GetAxis("Mouse Wheel");
	}
	
	/// <summary>
	/// The primary key is checked before the alternate, and either one firing this frame gives
	/// true.
	/// </summary>
	public static bool  GetKeyDown ( string  nam  ){
		if(keyDatas.ContainsKey(nam)){
			tmpKey = keyDatas[nam] as keydata ;
	    	bool _result = EnableThisInputDown(tmpKey.pos) ;
	    	if(!_result){
	    	    _result = EnableThisInputDown(tmpKey.altpos);
	    	}
	    	return _result ;
	    }else{
	    	return false ;
	    }
	}
	
	public static bool  GetKey ( string  nam  ){
		if(keyDatas.ContainsKey(nam)){
			tmpKey = keyDatas[nam] as keydata ;
	    	bool _result = EnableThisInput(tmpKey.pos) ;
	    	if(!_result){
	    	    _result = EnableThisInput(tmpKey.altpos);
	    	}
	    	return _result ;
	    }else{
	    	return false ;
	    }
	}
	
	public static bool GetNegKey ( string  nam  ){
		if(keyDatas.ContainsKey(nam)){
			tmpKey = keyDatas[nam] as keydata ;
	    	bool _result = EnableThisInput(tmpKey.neg) ;
	    	if(!_result){
	    	    _result = EnableThisInput(tmpKey.altneg);
	    	}
	    	return _result ;
	    }else{
	    	return false ;
	    }
	}
	
	public static float GetAxisRaw ( string  nam  ){
		if(keyDatas.ContainsKey(nam)){
			tmpKey = keyDatas[nam] as keydata ;
			// The negative key is checked first, so holding both keys gives -1.
			if(GetNegKey(nam)){
				return -1.0f ;
			}else if(GetKey(nam)){
				return 1.0f ;
			}else if(IsJoyStickAxe(tmpKey.axs) && !useJoystick){
				return 0 ;
			}else if (IsJoyStickAxe(tmpKey.axs)){
				if(Input.GetAxisRaw(tmpKey.axs.ToString ()) != 0){
					
					// Rescales the magnitude from [axsdead, 1] to [0, 1] and keeps the sign;
					// InverseLerp clamps, so values inside the dead zone give 0. Example: axsdead
					// 0.2 and raw -0.6 give 0.5 and a result of -0.5, or 0.5 when axsInv is set.
					if(!tmpKey.axsInv)return Mathf.InverseLerp(tmpKey.axsdead, 1, Mathf.Abs(Input.GetAxisRaw(tmpKey.axs.ToString ()))) * Mathf.Sign(Input.GetAxisRaw(tmpKey.axs.ToString ()));
					return  -Mathf.InverseLerp(tmpKey.axsdead, 1, Mathf.Abs(Input.GetAxisRaw(tmpKey.axs.ToString ()))) * Mathf.Sign(Input.GetAxisRaw(tmpKey.axs.ToString ()));
				}else{
					return 0 ;
				} 
			}else{
				// Non-joystick axes pass through raw and are only flipped by axsInv; the name from
				// ToString must match an input manager axis.
				if(!tmpKey.axsInv)return Input.GetAxisRaw(tmpKey.axs.ToString ());
				return -Input.GetAxisRaw(tmpKey.axs.ToString ());
			}
	    }else{
	    	return 0 ;
	    }
	}
	
	/// <summary>
	/// Same branches as GetAxisRaw, but axis values are scaled by axsSens while key presses still
	/// give exactly -1 or 1.
	/// </summary>
	public static float GetAxis ( string  nam  ){
		if(keyDatas.ContainsKey(nam)){
			tmpKey = keyDatas[nam] as keydata ;
			if(GetNegKey(nam)){
				return -1.0f ;
			}else if(GetKey(nam)){
				return 1.0f ;
			}else if(IsJoyStickAxe(tmpKey.axs) && !useJoystick){
				return 0 ;
			}else if (IsJoyStickAxe(tmpKey.axs)){
				if(Input.GetAxisRaw(tmpKey.axs.ToString ()) != 0){
					if(!tmpKey.axsInv)return Mathf.InverseLerp(tmpKey.axsdead, 1, Mathf.Abs(Input.GetAxisRaw(tmpKey.axs.ToString ()))) * Mathf.Sign(Input.GetAxisRaw(tmpKey.axs.ToString ())) * tmpKey.axsSens;
					return  -Mathf.InverseLerp(tmpKey.axsdead, 1, Mathf.Abs(Input.GetAxisRaw(tmpKey.axs.ToString ()))) * Mathf.Sign(Input.GetAxisRaw(tmpKey.axs.ToString ())) * tmpKey.axsSens;
				}else{
					return 0 ;
				} 
			}else{
				if(!tmpKey.axsInv)return Input.GetAxisRaw(tmpKey.axs.ToString ()) * tmpKey.axsSens;
				return -Input.GetAxisRaw(tmpKey.axs.ToString ()) * tmpKey.axsSens;
			}
	    }else{
	    	return 0 ;
	    }
	}
	
	public static bool EnableThisInput ( KeyCode key ){
		var _result = EnableThisKey(key) ;
		if(_result){
			_result = Input.GetKey(key);
		}
		return _result ;			
	}
	
	public static bool EnableThisInputDown ( KeyCode key ){
		var _result = EnableThisKey(key) ;
		if(_result){
			_result = Input.GetKeyDown(key);
		}
		return _result ;			
	}
	
	/// <summary>
	/// Joystick keys count only when useJoystick is set; all other keys always count.
	/// </summary>
	public static bool EnableThisKey ( KeyCode key ){
		var _result = useJoystick ;
		if(!_result){
		    _result = !IsJoyStickKey(key);
		}
		return _result ;
	}
	
	/// <summary>
	/// Relies on enum order: JoystickAxis1 and every later Joys value count as joystick axes.
	/// </summary>
	public static bool IsJoyStickAxe (Joys axs){
		return (axs >= Joys.JoystickAxis1) ;
	}
	
	/// <summary>
	/// Relies on KeyCode order, treating JoystickButton0 and every later code as a joystick button.
	/// </summary>
	public static bool IsJoyStickKey (KeyCode key){
		return (key >= KeyCode.JoystickButton0) ;
	}

	/// <summary>
	/// Allows types from keydata's or KeyCode's assembly, primitives, strings and arrays of these;
	/// any other type, or a name that does not resolve, throws SerializationException.
	/// </summary>
	sealed class KeyBindBinder : SerializationBinder {
		public override Type BindToType (string assemblyName, string typeName){
			Type t = Type.GetType(typeName + ", " + assemblyName);
			if(t != null){
				Type e = t.IsArray ? t.GetElementType() : t;
				if(e.Assembly == typeof(keydata).Assembly || e.Assembly == typeof(KeyCode).Assembly || e.IsPrimitive || e == typeof(string)){
					return t;
				}
			}
			throw new SerializationException("Type not allowed in key binds: " + typeName);
		}
	}
}
