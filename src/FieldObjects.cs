/*
 * Holds field entries authored relative to this object and hands them to the FieldMaster object at
 * startup. Awake moves each entry into world space, then sends it with an AddObject message.
 * Editor gizmos draw each type's icon.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class FieldObjects : MonoBehaviour
{
	public InfieldObject[] thisField;

	public ObjectManager objectManager;

    public GameObject FieldMaster;

    public virtual void OnDrawGizmosSelected()
	{
		if (objectManager)
		{
			int i = 0;
			for (int length = thisField.Length; i < length; i++)
			{
				if (!string.IsNullOrEmpty(objectManager.objDatas[thisField[i].type].GUIIcon))
				{
					Gizmos.DrawIcon(thisField[i].position.ToV3() + transform.position, objectManager.objDatas[thisField[i].type].GUIIcon, true);
				}
			}
		}
	}

	public virtual void Awake()
	{
		FieldMaster = GameObject.Find("FieldMaster");

		int i = 0;
		for (int length = thisField.Length; i < length; i++)
		{
			// Example: with this object at (10,0,0) turned 90 degrees about Y, a local (1,0,0)
			// rotates to (0,0,-1) and ends at (10,0,-1).
			thisField[i].position = new Vector3S(transform.position + transform.rotation * thisField[i].position.ToV3());
			thisField[i].rotation = new Vector3S(thisField[i].rotation.ToV3() + transform.rotation.eulerAngles);
			FieldMaster.SendMessage("AddObject", thisField[i]);
		}
	}

	public virtual void Update()
	{
	}

	public virtual void Main()
	{
	}
}
