/*
 * Destroys a decal object after a lifetime that Awake scales once by the decal option.
 */
using UnityEngine;

[System.Serializable]
public class DecalDestroy : MonoBehaviour
{
    public DecalDestroy()
    {
        DestroyAfter = 10;
        StayTimeInLow = 0.75f;
        StayTimeInHvy = 2;
    }

    public float DestroyAfter;
    public float StayTimeInLow;
    public float StayTimeInHvy;

    public virtual void Awake()
    {
        // The base of 10 seconds becomes 7.5 on Low, 20 on Heavy and 0 on Off; any other mode
        // keeps 10.
        if (OptionManager.DecalStay == DecalMode.Low)
            DestroyAfter *= StayTimeInLow;
        else if (OptionManager.DecalStay == DecalMode.Heavy)
            DestroyAfter *= StayTimeInHvy;
        else if (OptionManager.DecalStay == DecalMode.Off)
            DestroyAfter = 0;
        UnityEngine.Object.Destroy(gameObject, DestroyAfter);
    }
}
