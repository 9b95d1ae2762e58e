/*
 * Plays a random clip from soundEffects near this object when GotClose is called, at the volume of
 * _player.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class CloseBulletEffect : MonoBehaviour
{

    public virtual void Awake()
    {
        _transform = transform;
    }

    public virtual void GotClose(Vector3 pos)
    {
        // pos is added to this object's world position.
        AudioSource.PlayClipAtPoint(soundEffects[UnityEngine.Random.Range(0, soundEffects.Length)].clip, _transform.position + pos, _player.volume);
    }

    public virtual void Main()
    {
    }

    public audioData[] soundEffects;

    public AudioSource _player;

    private Transform _transform;

}
