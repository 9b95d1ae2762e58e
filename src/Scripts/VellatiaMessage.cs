/*
 * Holds two lists of timed messages, drops each one once Time.time passes its Duration, and draws
 * the remaining texts as GUILayout labels in two screen areas, in the order they were added.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class InformMessage
{
    public string Text;
    public float Duration;

    public InformMessage(string text , float duration)
    {
        Text = text;
        Duration = duration;
    }
}

/// SectorMaster につける。"AddInfo"(被弾などの知らせ)と "AddSubtitle"(AI の台詞)を受け、
/// それぞれの Duration(送り手が Time.time + 秒で渡す終わりの時刻)まで画面に出す。
[Serializable]
public class VellatiaMessage : MonoBehaviour
{
    [NonSerialized]
    public List<InformMessage> infos = new List<InformMessage>();
    [NonSerialized]
    public List<InformMessage> subtitles = new List<InformMessage>();

    public virtual void AddInfo(InformMessage message)
    {
        infos.Add(message);
    }

    public virtual void AddSubtitle(InformMessage message)
    {
        subtitles.Add(message);
    }

    public virtual void Update()
    {
        // Strict less-than keeps a message through the frame where Time.time equals its Duration.
        infos.RemoveAll(m => m.Duration < Time.time);
        subtitles.RemoveAll(m => m.Duration < Time.time);
    }

    public virtual void OnGUI()
    {
        // Info area: a half-width box centered horizontally, starting one twentieth down the
        // screen and a third of the screen tall; sizes use integer division.
        GUILayout.BeginArea(new Rect(Screen.width / 4, Screen.height / 20, Screen.width / 2, Screen.height / 3));
        foreach (InformMessage message in infos)
            GUILayout.Label(message.Text);
        GUILayout.EndArea();
        // Subtitle area: a two-thirds-wide box centered horizontally, starting three quarters down
        // and a fifth of the screen tall.
        GUILayout.BeginArea(new Rect(Screen.width / 6, Screen.height * 3 / 4, Screen.width * 2 / 3, Screen.height / 5));
        foreach (InformMessage message in subtitles)
            GUILayout.Label(message.Text);
        GUILayout.EndArea();
    }
}
