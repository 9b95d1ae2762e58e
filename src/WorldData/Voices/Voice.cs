/*
 * Empty AISound subclass that AIVoices and PlayerVoice derive from.
 */
using UnityEngine;

[System.Serializable]
public class Voice : AISound
{
}
