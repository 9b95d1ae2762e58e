/*
 * Registers inspector-assigned sound effect entries by name in static state at Start, so the
 * static PlaySE can play them through one shared AudioSource.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class SoundEffector : MonoBehaviour
{
    public SEData[] effectorData;

    [NonSerialized]
    public static Hashtable datas;

    [NonSerialized]
    public static AudioSource _player;

    [NonSerialized]
    public static SEData curData;

    public virtual void Start()
    {
        datas = new Hashtable();
        // Duplicate names make Hashtable.Add throw, which stops Start before the player is set.
        foreach (SEData data in effectorData)
            datas.Add(data.name, data);

        _player = audio;
        if (!_player)
        {
            _player = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
        }
    }

    public static bool HasSEByName(string seName)
    {
        return datas != null && !string.IsNullOrEmpty(seName) && datas.ContainsKey(seName);
    }

    public static void PlaySE(string name)
    {
        // Calls made before any Start has run return silently.
        if (!_player) return;
        if (!HasSEByName(name)) Debug.LogWarning(string.Format("No SE Data Data! {0}", name));
        else
        {
            curData = (SEData)datas[name];
            // For example, an option volume of 0.5 and an entry volume of 0.8 play at 0.4.
            _player.PlayOneShot(curData.Source, OptionManager.SEVolume * curData.volume);
        }
    }
}
