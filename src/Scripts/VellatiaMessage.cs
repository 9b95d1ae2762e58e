using UnityEngine;
using System;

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
