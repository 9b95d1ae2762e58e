/*
 * Spawns the objects recorded for a field when the scene starts. Other components add entries
 * through AddObject during their Awake. Start then copies the entries to an array and, for each
 * one, instantiates the prefab chosen by its type index at its stored position and rotation.
 * Objects marked as held by the player are handed to the player, and any non-negative ammo count
 * is sent to the new object.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class DynamicFieldManager : MonoBehaviour
{
	public UnityScript.Lang.Array conster = new UnityScript.Lang.Array();

	public InfieldObject[] thisField;

	public ObjectManager objectManager;

	public GameObject player;

	public virtual void Awake()
	{
		GameObject sectorMaster = GameObject.FindWithTag("SectorMaster");
		// An object tagged SectorMaster must exist when this runs. The manager is fetched in Awake
		// so it is ready before Start spawns anything.
		objectManager = sectorMaster.GetComponent("ObjectManager") as ObjectManager;
	}

	public virtual void Start()
	{
		// Rebuilds the array from the list so it includes entries added during other components'
		// Awake. Entries added after Start are stored but never spawned.
		thisField = (InfieldObject[])conster.ToBuiltin(typeof(InfieldObject));
		print(thisField.Length);
		if (objectManager)
		{
			int i = 0;
			for (int length = thisField.Length; i < length; i++)
			{
				GameObject prefab = null;
				GameObject spawned = null;
				prefab = objectManager.objDatas[(int)UnityScript.Lang.UnityRuntimeServices.GetProperty(thisField[i], "Type")].prefab;
				// An entry that is neither in the field nor in the player's hand spawns nothing
				// and gets no game object.
				if (thisField[i].exist == existType.isInField)
				{
					spawned = (UnityEngine.Object.Instantiate(prefab, (Vector3)UnityScript.Lang.UnityRuntimeServices.GetProperty(thisField[i], "Position"), Quaternion.Euler((Vector3)UnityScript.Lang.UnityRuntimeServices.GetProperty(thisField[i], "Rotation"))) as GameObject);
				}
				else if (thisField[i].exist == existType.isInPlayerHand)
				{
					GameObject handObject = (UnityEngine.Object.Instantiate(prefab, (Vector3)UnityScript.Lang.UnityRuntimeServices.GetProperty(thisField[i], "Position"), Quaternion.Euler((Vector3)UnityScript.Lang.UnityRuntimeServices.GetProperty(thisField[i], "Rotation"))) as GameObject);
					if (handObject)
					{
						Weapon weapon = (Weapon)handObject.GetComponent(typeof(Weapon));
						// The player's components receive the weapon component first, and only
						// then is the new object told it is ready.
						player.BroadcastMessage("GrabWeapon", weapon);
						handObject.BroadcastMessage("ReadyNow");
					}
					spawned = handObject;
				}
				if (spawned)
				{
					Boo.Lang.Runtime.RuntimeServices.SetProperty(thisField[i], "gameObj", spawned);
					// A negative ammo value means no clip count is sent.
					if (thisField[i].Ammo >= 0)
					{
						UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(thisField[i], "gameObj"), "SendMessage", new object[] { "SetClipRaw", thisField[i].Ammo }, typeof(MonoBehaviour));
					}
				}
			}
		}
	}

	public virtual void AddObject(InfieldObject obj)
	{
		// Keeps the array in step with the list after each addition.
		conster.Add(obj);
		thisField = (InfieldObject[])conster.ToBuiltin(typeof(InfieldObject));
	}

	public virtual void Main()
	{
	}
}
