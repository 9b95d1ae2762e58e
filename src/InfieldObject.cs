using System;
using UnityEngine;

/**
 * フィールドにある物一つのデータ (FieldData.Objects)
 */
[Serializable]
public class InfieldObject
{
}
