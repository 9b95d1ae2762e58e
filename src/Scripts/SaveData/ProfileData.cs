/*
 * Holds a player's profile statistics and checks them with an HMAC-SHA1 keyed by GameManager.core.
 * SaveData keeps a hash that SetHash fills from CalcHash and that CheckHash compares against a
 * fresh CalcHash. ProfileData overrides CalcHash to cover the designer id, the character id and
 * the counters. VersionConvert runs after deserialization and migrates the record only when the
 * hash matches. The character id is itself an HMAC, and GetIV takes its first 16 bytes.
 */
using UnityEngine;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

[System.SerializableAttribute]
public class SaveData {
	protected byte[] hash;
	
	public virtual bool CheckHash () {
		byte[] calculated = CalcHash();
		// Two nulls count as equal, while a null against an array counts as a mismatch.
		if(hash == null || calculated == null)
			return hash == calculated;
		if(hash.Length != calculated.Length)
			return false;
		for(int i = 0; i < hash.Length; i++)
			if(hash[i] != calculated[i])
				return false;
		return true;
	}
	
	public virtual void SetHash () {
		hash = CalcHash();
	}
	
	public virtual byte[] CalcHash () {
		HMACSHA1 sha = new HMACSHA1(GameManager.core);
		return new byte[0];
	}
}

[System.SerializableAttribute]
public class ProfileData : SaveData {
	public string version;
	public selectedData avater;
	[System.Runtime.Serialization.OptionalField]
	public byte[] characterId = new byte[0];
	public string designerId;
	
	public ulong renew;
	public ulong launch;
	public ulong kill;
	public ulong neutralize;
	public ulong death;
	public ulong alive;
	public ulong captured;
	
	public float HitRate;
	
	public ProfileData(){
		avater = new selectedData();
		characterId = new byte[0];
		version = UpdateChecker.version;
		designerId = SystemInfo.deviceUniqueIdentifier;
		SetCharacterID();
	}
	public ProfileData(string v){
		avater = new selectedData();
		characterId = new byte[0];
		version = v;
		designerId = SystemInfo.deviceUniqueIdentifier;
		SetCharacterID();
	}

	public virtual void SetAvater(selectedData a){
		avater = a;
	}
	
	public virtual void CheckCharaID(){
		if(characterId == null || characterId.Length == 0)
			SetCharacterID();
	}
	
	public virtual void SetCharacterID(){
		HMACSHA1 sha = new HMACSHA1(GameManager.core);
		
		byte[] bytesdata = new byte[0];
		
		foreach(char c in designerId)
			bytesdata = bytesdata.Concat(System.BitConverter.GetBytes(c)).ToArray();
		// Mixing in the current time means each call gives a different id, even on the same
		// device.
		bytesdata = bytesdata.Concat(System.BitConverter.GetBytes(System.DateTime.Now.ToBinary())).ToArray();
		
		characterId = sha.ComputeHash(bytesdata);
	}
	
	public override byte[] CalcHash () {
		HMACSHA1 sha = new HMACSHA1(GameManager.core);
		
		byte[] bytesdata = new byte[0];
		// A null id gets a fresh value before hashing, which changes the id itself.
		if(characterId == null)	SetCharacterID();
		foreach(char c in designerId)
			bytesdata = bytesdata.Concat(System.BitConverter.GetBytes(c)).ToArray();
		bytesdata = bytesdata.Concat(characterId).ToArray();
		
		// The hashed input is 2 bytes per designerId char, then the character id, seven 8-byte
		// counters and 4 bytes of HitRate; version and avater are not covered. With a 40-char
		// designerId and a 20-byte id, that is 80 + 20 + 56 + 4 = 160 bytes.
		bytesdata = bytesdata.Concat(System.BitConverter.GetBytes(renew)).ToArray();
		bytesdata = bytesdata.Concat(System.BitConverter.GetBytes(launch)).ToArray();
		bytesdata = bytesdata.Concat(System.BitConverter.GetBytes(kill)).ToArray();
		bytesdata = bytesdata.Concat(System.BitConverter.GetBytes(neutralize)).ToArray();
		bytesdata = bytesdata.Concat(System.BitConverter.GetBytes(death)).ToArray();
		bytesdata = bytesdata.Concat(System.BitConverter.GetBytes(alive)).ToArray();
		bytesdata = bytesdata.Concat(System.BitConverter.GetBytes(captured)).ToArray();
		bytesdata = bytesdata.Concat(System.BitConverter.GetBytes(HitRate)).ToArray();
		
		return sha.ComputeHash(bytesdata);
	}

	public virtual string CharaIDToString() {
		string dataStr = null;
		
		foreach(byte byteData in characterId){
			// Each byte becomes two lowercase hex digits; an empty id returns null rather than an
			// empty string.
			dataStr += string.Format("{0:x2}", byteData);
		}
		
		return dataStr;
	}
	
	public override string ToString() {
		if(characterId == null)	characterId = new byte[0];
		return "version\t\t\t:" + version + "\n"
			 + "characterId\t:" + CharaIDToString() + "\n"
			 + "designerId\t\t:" + designerId.ToString() + "\n"
			 + "renew\t\t\t:" + renew.ToString() + "\n"
			 + "launch\t\t\t:" + launch.ToString() + "\n"
			 + "kill\t\t\t\t:" + kill.ToString() + "\n"
			 + "neutralize\t\t:" + neutralize.ToString() + "\n"
			 + "death\t\t\t:" + death.ToString() + "\n"
			 + "alive\t\t\t\t:" + alive.ToString() + "\n"
			 + "captured\t\t:" + captured.ToString() + "\n"
			 + "Avater Data :\n" + avater.ToString();
	}
	
	[System.Runtime.Serialization.OnDeserialized]
	public virtual void VersionConvert(System.Runtime.Serialization.StreamingContext context){
		if(!CheckHash()) return;
		
		// Replacing designerId changes what CalcHash returns, so the stored hash matches again
		// only after SetHash.
		if(version == "Alpha 0.11 B"){
			designerId = SystemInfo.deviceUniqueIdentifier;
			CheckCharaID();
		}
		
		version = UpdateChecker.version;
	}
	
	public virtual byte[] GetIV() {
		byte[] newIV = new byte[0];
		
		// Needs at least 16 bytes in characterId. The 20-byte HMAC-SHA1 id is long enough, but an
		// empty id throws IndexOutOfRangeException.
		for(int i = 0; i < 16; i++)
			newIV = newIV.Concat(new byte[] { characterId[i] }).ToArray();
		
		return newIV;
	}
}
