/*
 * Serializable bundle of the particles, optional objects and audio pieces for the front and back
 * of one hit.
 */
using UnityEngine;

[System.Serializable]
public class HitEffectData
{
   public ParticleSystem frontSideParticle;
   public ParticleSystem backSideParticle;
   
   public GameObject frontSideObject;
   public GameObject backSideObject;
   
   public AudioSource  SoundObject;
   public AudioClip   playClip;
   public AudioVolumer audioVolumer;
   
   


}
