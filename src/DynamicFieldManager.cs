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
		GameObject gameObject = GameObject.FindWithTag("SectorMaster");
		objectManager = gameObject.GetComponent("ObjectManager") as ObjectManager;
	}

	public virtual void Start()
	{
		thisField = (InfieldObject[])conster.ToBuiltin(typeof(InfieldObject));
		print(thisField.Length);
		if (objectManager)
		{
			int i = 0;
			for (int length = thisField.Length; i < length; i++)
			{
				GameObject gameObject = null;
				GameObject gameObject2 = null;
				gameObject = objectManager.objDatas[(int)UnityScript.Lang.UnityRuntimeServices.GetProperty(thisField[i], "Type")].prefab;
				if (thisField[i].exist == existType.isInField)
				{
					gameObject2 = (UnityEngine.Object.Instantiate(gameObject, (Vector3)UnityScript.Lang.UnityRuntimeServices.GetProperty(thisField[i], "Position"), Quaternion.Euler((Vector3)UnityScript.Lang.UnityRuntimeServices.GetProperty(thisField[i], "Rotation"))) as GameObject);
				}
				else if (thisField[i].exist == existType.isInPlayerHand)
				{
					GameObject gameObject3 = (UnityEngine.Object.Instantiate(gameObject, (Vector3)UnityScript.Lang.UnityRuntimeServices.GetProperty(thisField[i], "Position"), Quaternion.Euler((Vector3)UnityScript.Lang.UnityRuntimeServices.GetProperty(thisField[i], "Rotation"))) as GameObject);
					if (gameObject3)
					{
						Weapon weapon = (Weapon)gameObject3.GetComponent(typeof(Weapon));
						player.BroadcastMessage("GrabWeapon", weapon);
						gameObject3.BroadcastMessage("ReadyNow");
					}
					gameObject2 = gameObject3;
				}
				if (gameObject2)
				{
					Boo.Lang.Runtime.RuntimeServices.SetProperty(thisField[i], "gameObj", gameObject2);
					if (thisField[i].Ammo >= 0)
					{
						object[] args = new object[2]
						{
							"SetClipRaw",
							thisField[i].Ammo
						};
						UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(thisField[i], "gameObj"), "SendMessage", args, typeof(MonoBehaviour));
					}
				}
			}
		}
	}

	public virtual void AddObject(InfieldObject obj)
	{
		conster.Add(obj);
		thisField = (InfieldObject[])conster.ToBuiltin(typeof(InfieldObject));
	}

	public virtual void Main()
	{
	}
}
