/*
 * Draws the player's health HUD from the state held by the health manager, and drives two
 * full-screen overlays and a blur from that same state. Awake creates the ache and
 * loss-of-consciousness overlays fully transparent. Update then sets their alpha each frame, and
 * starts or winds down a blood-loss coroutine whose randomly drifting level makes the dark overlay
 * pulse. OnGUI, unless the game is paused, calls DrawHud to layer the tinted body-part textures,
 * heart and status icons, then lists the vital alarms and each part's state as localized labels.
 * The health manager is only read here, never written.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class HealthManagerGUI : MonoBehaviour
{
    /// <summary>
    /// Source of every health value shown here: part data, vital flags, heartbeat, blood and blur
    /// figures.
    /// </summary>
    public AliceHealthManager healthManager;
    /// <summary>
    /// Only used in OnGUI, to reach the item currently in hand.
    /// </summary>
    public ThirdPersonController _thirdPersonController;
    public Texture2D HeadHealthGUI;
    public Texture2D BodyUHealthGUI;
    public Texture2D BodyDHealthGUI;
    public Texture2D ArmLHealthGUI;
    public Texture2D ArmRHealthGUI;
    public Texture2D LegLHealthGUI;
    public Texture2D LegRHealthGUI;
    public Texture2D BrainHealthGUI;
    public Texture2D HeartHealthGUI;
    public Texture2D ChestHealthGUI;
    public Texture2D StomachHealthGUI;
    public Texture2D UterusHealthGUI;
    public Texture2D BleedLightGUI;
    public Texture2D BleedMediumGUI;
    public Texture2D BleedHeavyGUI;
    public Texture2D concussionGUI;
    public Texture2D hemorrhagicShockGUI;
    public Texture2D noO2GUI;
    /// <summary>
    /// Alpha applied to the part tints, heart, bleed and status icons so the HUD stays see-through.
    /// </summary>
    public float defaultAlpha = 0.5f;
    public Texture2D HeartGUI;
    public Texture2D AcheEffect;
    public GUITexture createdAcheEffect;
    /// <summary>
    /// Scales the manager's ache alpha before it reaches the red overlay.
    /// </summary>
    public float AcheEffectPower = 0.5f;
    public Texture2D LOCEffect;
    public GUITexture createdLOCEffect;
    /// <summary>
    /// Scales the loss-of-consciousness overlay alpha together with blood-loss strength and the
    /// pulsing level.
    /// </summary>
    public float LOCEffectPower = 0.8f;
    public MotionBlur tiredVisibleSim;
    /// <summary>
    /// Kept as a field so the red channel survives between frames; only r and a are ever set, so
    /// green and blue stay at their default of 0.
    /// </summary>
    Color heartColor;
    /// <summary>
    /// Sampled with a part's health fraction, where 0 means no health left and 1 means full health.
    /// </summary>
    public Gradient healthColor;

    public virtual void Awake()
    {
        // A GUITexture assigned in the inspector is reused; otherwise a new GameObject carrying
        // one is created.
        if (! createdAcheEffect)
            createdAcheEffect = ((GUITexture)( new GameObject("acheEffect", typeof(GUITexture)).GetComponent(typeof(GUITexture)) ));
        if (createdAcheEffect)
        {
            createdAcheEffect.texture = AcheEffect;
            createdAcheEffect.color = Color.red;
            Color aseColor = createdAcheEffect.color;
            // Alpha starts at 0 so the red overlay stays invisible until Update raises it from the
            // ache value.
            aseColor.a = 0;
            createdAcheEffect.color = aseColor;
            // In viewport coordinates (0.5, 0.5) is the screen centre; the z values differ, which
            // fixes which of the two overlays draws over the other.
            createdAcheEffect.transform.position = new Vector3(0.5f, 0.5f, -1);
        }
        if (! createdLOCEffect)
            createdLOCEffect = ((GUITexture)( new GameObject("locEffect", typeof(GUITexture)).GetComponent(typeof(GUITexture)) ));
        if (createdLOCEffect)
        {
            createdLOCEffect.texture = LOCEffect;
            createdLOCEffect.color = Color.black;
            Color lceColor = createdLOCEffect.color;
            // Likewise starts transparent; Update later drives this black overlay from the
            // blood-loss pulse.
            lceColor.a = 0;
            createdLOCEffect.color = lceColor;
            createdLOCEffect.transform.position = new Vector3(0.5f, 0.5f, 0);
        }
    }

    /// <summary>
    /// Maps a part's health fraction to a tint through the gradient, e.g. health 30 of 100 samples
    /// it at 0.3. Outside Real difficulty, a part at Unrecoverable or worse is shown flat grey
    /// instead.
    /// </summary>
    public virtual Color GetHealthColor(PartHelth partHealthData)
    {
        Color color = new Color();
        if (GameManager.IsDifficultyReal())
        {
            color = healthColor.Evaluate(partHealthData.health / partHealthData.healthMax);
            color.a = defaultAlpha;
        }
        else
        {
            if (partHealthData.state < PartBodyStat.Unrecoverable)
            {
                color = healthColor.Evaluate(partHealthData.health / partHealthData.healthMax);
                color.a = defaultAlpha;
            }
            else
                color = new Color(0.2f, 0.2f, 0.2f, defaultAlpha);
        }
        return color;
    }

    /// <summary>
    /// Tints part A but greys it out once either part is past Unrecoverable; the legs use it with
    /// the lower body as B, so a ruined lower body greys both legs. When A is exactly at
    /// Unrecoverable, the single-part overload still greys it outside Real difficulty.
    /// </summary>
    public virtual Color GetHealthColor(PartHelth partHealthDataA, PartHelth partHealthDataB)
    {
        if (partHealthDataA.state <= PartBodyStat.Unrecoverable && partHealthDataB.state <= PartBodyStat.Unrecoverable)
            return GetHealthColor(partHealthDataA);
        else
            return new Color(0.2f, 0.2f, 0.2f, defaultAlpha);
    }

    /// <summary>
    /// Set while BloodLossEffecter runs, so Update never starts a second copy.
    /// </summary>
    private bool bloodLossEffecting = false;
    /// <summary>
    /// Set by Update to make the running effect leave its follow phase and fade out.
    /// </summary>
    private bool bloodLossStopping = false;
    /// <summary>
    /// Current pulse level that multiplies the loss-of-consciousness overlay alpha.
    /// </summary>
    private float currentBLE = 0;
    /// <summary>
    /// Level the pulse drifts toward; StartRandomizer rewrites it every one to two seconds.
    /// </summary>
    private float targetBLE = 0;
    public float bloodLossEffectSpeed = 0.3f;
    public float bloodLossEffectAccel = 0.3f;
    private float currentBLEVelocity = 0;

    /// <summary>
    /// Moves currentBLE like a damped spring. The wanted velocity is (target - current) * speed,
    /// and the velocity may change by at most accel * deltaTime per frame. Example: target 0.4,
    /// current 0 and speed 0.3 give a wanted velocity of 0.12; with accel 0.3 at 60 fps, the
    /// velocity gains 0.005 per frame.
    /// </summary>
    public virtual IEnumerator BloodLossEffecter()
    {
        if (bloodLossEffecting)
            yield break;
        bloodLossEffecting = true;
        StartCoroutine("StartRandomizer");
        // Follow phase, which lasts until Update asks for a stop.
        while (bloodLossEffecting && !(bloodLossStopping))
        {
            currentBLEVelocity = Mathf.MoveTowards(currentBLEVelocity, (targetBLE - currentBLE) * bloodLossEffectSpeed, bloodLossEffectAccel * Time.deltaTime);
            currentBLE += currentBLEVelocity * Time.deltaTime;
            yield return null;
        }
        // Fade phase: the velocity is steered toward -speed until the level falls to 0, so the
        // overlay fades rather than vanishing at once.
        while (currentBLE > 0)
        {
            currentBLEVelocity = Mathf.MoveTowards(currentBLEVelocity, -1 * bloodLossEffectSpeed, bloodLossEffectAccel * Time.deltaTime);
            currentBLE += currentBLEVelocity * Time.deltaTime;
            yield return null;
        }
        // The randomizer was started by its string name, which is what lets it be stopped by name
        // here.
        StopCoroutine("StartRandomizer");
        // Both flags are cleared only after the fade ends, so a new effect can start once this one
        // has finished.
        bloodLossEffecting = false;
        bloodLossStopping = false;
        yield break;
    }

    public virtual IEnumerator StartRandomizer()
    {
        while (true)
        {
            yield return new WaitForSeconds( UnityEngine.Random.Range(1f, 2f) );
            // The sum of two draws from 0.17 to 0.25 lands between 0.34 and 0.5, most often near
            // 0.42.
            targetBLE = UnityEngine.Random.Range(0.17f, 0.25f) + UnityEngine.Random.Range(0.17f, 0.25f);
        }
    }

    /// <summary>
    /// Draws every part texture into the same rect, each with its own tint, so the layers build up
    /// one body figure. Later draws cover earlier ones where they overlap.
    /// </summary>
    public virtual void GetPartHealthGUI(Rect r)
    {
        GUI.color = GetHealthColor(healthManager.entireHealthData.Head);
        GUI.DrawTexture(r, HeadHealthGUI, ScaleMode.ScaleToFit, true);
        GUI.color = GetHealthColor(healthManager.entireHealthData.BodyUp);
        GUI.DrawTexture(r, BodyUHealthGUI, ScaleMode.ScaleToFit, true);
        GUI.color = GetHealthColor(healthManager.entireHealthData.BodyDown);
        GUI.DrawTexture(r, BodyDHealthGUI, ScaleMode.ScaleToFit, true);
        GUI.color = GetHealthColor(healthManager.entireHealthData.ArmLeft);
        GUI.DrawTexture(r, ArmLHealthGUI, ScaleMode.ScaleToFit, true);
        GUI.color = GetHealthColor(healthManager.entireHealthData.ArmRight);
        GUI.DrawTexture(r, ArmRHealthGUI, ScaleMode.ScaleToFit, true);
        GUI.color = GetHealthColor(healthManager.entireHealthData.LegLeft, healthManager.entireHealthData.BodyDown);
        GUI.DrawTexture(r, LegLHealthGUI, ScaleMode.ScaleToFit, true);
        GUI.color = GetHealthColor(healthManager.entireHealthData.LegRight, healthManager.entireHealthData.BodyDown);
        GUI.DrawTexture(r, LegRHealthGUI, ScaleMode.ScaleToFit, true);
        GUI.color = GetHealthColor(healthManager.entireHealthData.Stomach);
        GUI.DrawTexture(r, StomachHealthGUI, ScaleMode.ScaleToFit, true);
        GUI.color = GetHealthColor(healthManager.entireHealthData.Uterus);
        GUI.DrawTexture(r, UterusHealthGUI, ScaleMode.ScaleToFit, true);
        GUI.color = GetHealthColor(healthManager.entireHealthData.Brain);
        GUI.DrawTexture(r, BrainHealthGUI, ScaleMode.ScaleToFit, true);
        GUI.color = GetHealthColor(healthManager.entireHealthData.Chest);
        GUI.DrawTexture(r, ChestHealthGUI, ScaleMode.ScaleToFit, true);
        GUI.color = GetHealthColor(healthManager.entireHealthData.Heart);
        GUI.DrawTexture(r, HeartHealthGUI, ScaleMode.ScaleToFit, true);
    }
    
    /// <summary>
    /// Shows at most one vital alarm, in priority order: stopped heartbeat, then stopped breathing,
    /// then hemorrhagic shock. After it comes a localized name and status lines for each part.
    /// </summary>
    public virtual void GetHealthStateList(GUIStyle s)
    {
        if (healthManager.heartBeatStop)
        {
            GUILayout.Label(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" <color=red>", Trang.Localize("StopHeartBeat")), "</color>"), s, GUILayout.ExpandHeight(false));
        }
        else if (healthManager.stopBreath)
        {
            GUILayout.Label(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" <color=red>", Trang.Localize("StopBreath")), "</color>"), s, GUILayout.ExpandHeight(false));
        }
        else if (healthManager.hemorrhagicShock)
        {
            GUILayout.Label(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" <color=yellow>", Trang.Localize("HemorrhagicShock")), "</color>"), s, GUILayout.ExpandHeight(false));
        }
        GUILayout.Label(Trang.Localize("Head"), s, GUILayout.ExpandHeight(false));
        GetHealthState(healthManager.entireHealthData.Head, s);
        GUILayout.Label(Trang.Localize("BodyUp"), s, GUILayout.ExpandHeight(false));
        GetHealthState(healthManager.entireHealthData.BodyUp, s);
        GUILayout.Label(Trang.Localize("BodyDown"), s, GUILayout.ExpandHeight(false));
        GetHealthState(healthManager.entireHealthData.BodyDown, s);
        GUILayout.Label(Trang.Localize("ArmLeft"), s, GUILayout.ExpandHeight(false));
        GetHealthState(healthManager.entireHealthData.ArmLeft, s);
        GUILayout.Label(Trang.Localize("ArmRight"), s, GUILayout.ExpandHeight(false));
        GetHealthState(healthManager.entireHealthData.ArmRight, s);
        GUILayout.Label(Trang.Localize("LegLeft"), s, GUILayout.ExpandHeight(false));
        GetHealthState(healthManager.entireHealthData.LegLeft, s);
        GUILayout.Label(Trang.Localize("LegRight"), s, GUILayout.ExpandHeight(false));
        GetHealthState(healthManager.entireHealthData.LegRight, s);
        GUILayout.Label(Trang.Localize("Brain"), s, GUILayout.ExpandHeight(false));
        GetHealthState(healthManager.entireHealthData.Brain, s);
        GUILayout.Label(Trang.Localize("Chest"), s, GUILayout.ExpandHeight(false));
        GetHealthState(healthManager.entireHealthData.Chest, s);
        GUILayout.Label(Trang.Localize("Heart"), s, GUILayout.ExpandHeight(false));
        GetHealthState(healthManager.entireHealthData.Heart, s);
        GUILayout.Label(Trang.Localize("Stomach"), s, GUILayout.ExpandHeight(false));
        GetHealthState(healthManager.entireHealthData.Stomach, s);
        GUILayout.Label(Trang.Localize("Uterus"), s, GUILayout.ExpandHeight(false));
        GetHealthState(healthManager.entireHealthData.Uterus, s);
    }

    /// <summary>
    /// Writes the status lines for one part under its name. A broken part shows only that line and
    /// returns early, so its bleeding is not listed.
    /// </summary>
    public virtual void GetHealthState(PartHelth part, GUIStyle s)
    {
        // Counts as all clear only when the part still works and bleeds less than 0.1.
        if (part.state < PartBodyStat.Unfunctional && !(part.nowBleeding >= 0.1f))
            GUILayout.Label(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" <color=green>", Trang.Localize("AllGreen")), "</color>"), s, GUILayout.ExpandHeight(false));
        if (GameManager.IsDifficultyReal())
        {
            // Real difficulty merges Unfunctional and Unrecoverable into one red line; other
            // difficulties show them separately, in yellow and red.
            if (part.state >= PartBodyStat.Unfunctional && part.state <= PartBodyStat.Unrecoverable) 
            {
                GUILayout.Label(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" <color=red>", Trang.Localize("PartUnfunctional")), "</color>"), s, GUILayout.ExpandHeight(false));
            }
            else if (part.state > PartBodyStat.Unrecoverable)
            {
                GUILayout.Label(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" <color=red>", Trang.Localize("PartBroken")), "</color>"), s, GUILayout.ExpandHeight(false));
                return; 
            }
        } 
        else 
        { 
            if (part.state == PartBodyStat.Unfunctional) 
            { 
                GUILayout.Label(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" <color=yellow>", Trang.Localize("PartUnfunctional")), "</color>"), s, GUILayout.ExpandHeight(false));
            }
            else if (part.state == PartBodyStat.Unrecoverable)
            {
                GUILayout.Label(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" <color=red>", Trang.Localize("PartUnrecoverable")), "</color>"), s, GUILayout.ExpandHeight(false));
            }
            else if (part.state > PartBodyStat.Unrecoverable)
            { 
                GUILayout.Label(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" <color=red>", Trang.Localize("PartBroken")), "</color>"), s, GUILayout.ExpandHeight(false));
                return; 
            }
        }
        // Only the highest bleeding tier is shown; for example, 0.3 gives the yellow
        // heavy-bleeding line.
        if (part.nowBleeding > 0.5f)
            GUILayout.Label(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" <color=red>", Trang.Localize("DeadlyBleeding")), "</color>"), s, GUILayout.ExpandHeight(false));
        else if (part.nowBleeding > 0.25f)
            GUILayout.Label(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" <color=yellow>", Trang.Localize("HeavyBleeding")), "</color>"), s, GUILayout.ExpandHeight(false));
        else if (part.nowBleeding > 0.1f)
            GUILayout.Label(RuntimeServices.op_Addition(" ", Trang.Localize("LightBleeding")), s, GUILayout.ExpandHeight(false));
    }

    public virtual float GetHeartBeatRPM()
    {
        // The base rate is scaled by the current heartbeat factor and rounded to a whole number.
        return Mathf.Round(healthManager.heartBeatRPM * healthManager.heartBeat);
    }

    public virtual float GetBloodPressureHigh()
    {
        // Example: base 120 with a pressure factor of 0.8 shows 96.
        return Mathf.Round(healthManager.bloodPressureHigh * GetBloodPressure());
    }
    
    public virtual float GetBloodPressureLow()
    {

        return Mathf.Round(healthManager.bloodPressureLow * GetBloodPressure());
    }

    public virtual float GetBloodPressure()
    {
        // Heartbeat times a blood term that runs from 0.5 at no blood to 1 at full. For example,
        // heartBeat 1 and bloodAmount 0.6 give 0.8, and a stopped heart gives 0.
        return healthManager.heartBeat * ((healthManager.bloodAmount * 0.5f) + 0.5f);
    }

    public virtual void Update()
    {
        // Runs every frame. Setting the flag inside the coroutine before its first yield means the
        // next frame already sees it running.
        if (healthManager.bloodLossStrength > 0)
        {
            if (! bloodLossEffecting)
                StartCoroutine( BloodLossEffecter() );
        }
        else
        {
            if (bloodLossEffecting)
                bloodLossStopping = true;
        }
        // With effects forced off, both overlays are blanked and the blur is zeroed whatever the
        // health state.
        if (GameManager.effectForceOff)
        {
            Color aseColor = createdAcheEffect.color;
            aseColor.a = 0;
            createdAcheEffect.color = aseColor;
            Color lceColor = createdLOCEffect.color;
            lceColor.a = 0;
            createdLOCEffect.color = lceColor;
            tiredVisibleSim.blurAmount = 0;
        }
        else
        {
            if (createdAcheEffect)
            {
                Color aseColor = createdAcheEffect.color;
                aseColor.a = healthManager.ahceAlpha * AcheEffectPower;
                createdAcheEffect.color = aseColor;
            }
            if (createdLOCEffect)
            {
                Color lceColor = createdLOCEffect.color;
                // Example: strength 1, pulse 0.42 and power 0.8 give an alpha of 0.336. With no
                // pulse running the level rests near 0, so the overlay stays dark only while blood
                // loss lasts.
                lceColor.a = healthManager.bloodLossStrength * currentBLE * LOCEffectPower;
                createdLOCEffect.color = lceColor;
            }
            tiredVisibleSim.blurAmount = healthManager.currentBlurAmount;
        }
        // The blur component is switched off entirely whenever its amount is 0.
        tiredVisibleSim.enabled = !(tiredVisibleSim.blurAmount == 0);
    }

    // The player's HUD while the game runs: the body and heart, the list of the parts' states, and the item in hand (its short name with
    // the ammo, and the state of its alt weapon).
    public virtual void OnGUI()
    {
        if (EscMenu.gamePause)
            return;
        DrawHud();
        GUI.color = Color.white;
        GUILayout.BeginArea(new Rect(Screen.width / 100, Screen.height / 100, Screen.width / 4, Screen.height * 3 / 4));
        GetHealthStateList(GUI.skin.label);
        GUILayout.EndArea();
        InfieldObject hand = _thirdPersonController.fpsRoler.handItem;
        if (hand != null)
        {
            GUI.Label(new Rect(Screen.width * 3 / 4, Screen.height - Screen.height / 8, Screen.width / 4, Screen.height / 16), hand.fpsObjManager.GetObjNameShort());
            GUI.color = hand.fpsObjManager.GetAltStatColor();
            if (hand.fpsObjManager.GetAltStatString() != string.Empty)
                GUI.Label(new Rect(Screen.width * 3 / 4, Screen.height - Screen.height / 16, Screen.width / 4, Screen.height / 16), hand.fpsObjManager.GetAltStatString());
        }
    }

    /// <summary>
    /// Sizes are integer fractions of the screen width, anchored to the bottom-left corner. On a
    /// 1920-wide screen the body figure is a 192-pixel square, 19 pixels from the left edge, with
    /// its top 213 pixels above the bottom.
    /// </summary>
    public virtual void DrawHud()
    {
        GUI.color = Color.white;
        Rect r = new Rect(Screen.width / 100, Screen.height - Screen.width / 9, Screen.width / 10, Screen.width / 10);
        GetPartHealthGUI(r);
        if (!(healthManager.heartBeatStop))
        {
            // The heart's redness follows remaining blood, and its alpha follows the heartbeat
            // curve at the manager's beat time, so it visibly pulses.
            heartColor.r = healthManager.bloodAmount;
            heartColor.a = healthManager.heartBeatGraph.Evaluate(healthManager.heartTime) * defaultAlpha;
        }
        else
        {
            // A stopped heart holds the curve's value at time 0, and the red channel keeps its
            // last value.
            heartColor.a = healthManager.heartBeatGraph.Evaluate(0) * defaultAlpha;
        }
        GUI.color = heartColor;
        GUI.DrawTexture(new Rect(Screen.width / 100 + Screen.width / 15, Screen.height - Screen.width / 13, Screen.width / 40, Screen.width / 40), HeartGUI, ScaleMode.StretchToFill, true, 10f);
        // Only one bleed icon is drawn, for the highest tier passed.
        if ((healthManager.bloodLoss > 0.5f))
        {
            GUI.color = Color.red;
            Color guiColor = GUI.color;
            guiColor.a = defaultAlpha;
            GUI.color = guiColor;
            GUI.DrawTexture(new Rect(Screen.width / 100 + Screen.width / 15, Screen.height - Screen.width / 20, Screen.width / 40, Screen.width / 40), BleedHeavyGUI, ScaleMode.StretchToFill, true, 10f);
        }
        else if ((healthManager.bloodLoss > 0.3f))
        {
            GUI.color = Color.red;
            Color guiColor2 = GUI.color;
            guiColor2.a = defaultAlpha;
            GUI.color = guiColor2;
            GUI.DrawTexture(new Rect(Screen.width / 100 + Screen.width / 15, Screen.height - Screen.width / 20, Screen.width / 40, Screen.width / 40), BleedMediumGUI, ScaleMode.StretchToFill, true, 10f);
        }
        else if ((healthManager.bloodLoss > 0.1f))
        {
            GUI.color = Color.red;
            Color guiColor3 = GUI.color;
            guiColor3.a = defaultAlpha;
            GUI.color = guiColor3;
            GUI.DrawTexture(new Rect(Screen.width / 100 + Screen.width / 15, Screen.height - Screen.width / 20, Screen.width / 40, Screen.width / 40), BleedLightGUI, ScaleMode.StretchToFill, true, 10f);
        }
        // Horizontal offset for the status icons. It grows by one slot for each icon drawn, so
        // active icons pack left to right without gaps.
        var indexRangeBase = Screen.width / 25;
        GUI.color = Color.white;
        Color guiColor4 = GUI.color;
        guiColor4.a = defaultAlpha;
        GUI.color = guiColor4;
        if (healthManager.noO2)
        {
            GUI.DrawTexture(new Rect(Screen.width / 100 + Screen.width / 15 + indexRangeBase, Screen.height - Screen.width / 20, Screen.width / 30, Screen.width / 30), noO2GUI, ScaleMode.StretchToFill, true, 10f);
            indexRangeBase += Screen.width / 25;
        }
        if (healthManager.hemorrhagicShock)
        {
            GUI.DrawTexture(new Rect(Screen.width / 100 + Screen.width / 15 + indexRangeBase, Screen.height - Screen.width / 20, Screen.width / 30, Screen.width / 30), hemorrhagicShockGUI, ScaleMode.StretchToFill, true, 10f);
            indexRangeBase += Screen.width / 25;
        }
        if (healthManager.concussion)
        {
            GUI.DrawTexture(new Rect(Screen.width / 100 + Screen.width / 15 + indexRangeBase, Screen.height - Screen.width / 20, Screen.width / 30, Screen.width / 30), concussionGUI, ScaleMode.StretchToFill, true, 10f);
            indexRangeBase += Screen.width / 25;
        }
    }

    public virtual void Main()
    {
    }
}
