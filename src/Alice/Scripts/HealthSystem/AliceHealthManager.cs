/*
 * Simulates the player's body every frame: a heartbeat phase clock, blood volume and bleeding,
 * oxygen in the blood and stamina, which together drive breathing rate, movement speed, screen
 * blur and consciousness. Per-part health is held in entireHealthData. ApplyPartDamage sends each
 * hit to one part, lets entireHealthData apply it, then disables or breaks child parts, triggers
 * stagger or knockdown on the third-person controller and posts a localized message. While alive,
 * Update runs CalcVitals, then ApplyStamina, then CheckTired and CheckAlive; ApplyStamina must
 * follow CalcVitals because it reads the GeneratedStamina that CalcVitals stores. Death arrives as
 * the YouAreKilled message, and state round-trips through GetSaveData/LoadSaveData or the
 * comma-separated SetInitialize string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class AliceHealthManager : HealthManager
{
    // The Player MAIN index
    public float Stamina;
    /// <summary>
    /// Divisor in every stamina ratio below, and the upper clamp in ApplyStamina; it must stay
    /// above zero or those ratios become infinite or NaN.
    /// </summary>
    public int StaminaMax = 1000;
    /// <summary>
    /// Multiplier in GeneratedStamina; because ApplyStamina scales by Time.deltaTime, it acts as
    /// stamina per second at full blood, oxygen and heartbeat.
    /// </summary>
    public int StaminaGenerater = 10;
    /// <summary>
    /// Subtracted from stamina every second regardless of movement.
    /// </summary>
    public int StaminaIdleUsage = 1;
    /// <summary>
    /// Applied squared and multiplied by the controller's torque, so doubling it quadruples the
    /// movement cost.
    /// </summary>
    public int StaminaSpendPerSpeed = 1;
    /// <summary>
    /// Taken in full by DidJump; it can push Stamina below zero until the next ApplyStamina clamp.
    /// </summary>
    public int StaminaSpendJump = 100;
    /// <summary>
    /// Lower and upper bounds of breathSpeedTarget; breathSpeed feeds the oxygen gain in
    /// CalcVitals.
    /// </summary>
    public float slowestBreathSpeed = 1.0f;
    public float fastestBreathSpeed = 3.0f;
    /// <summary>
    /// Eases toward breathSpeedTarget at a lerp factor of deltaTime * 2 each frame.
    /// </summary>
    public float breathSpeed;
    public float breathSpeedTarget;
    /// <summary>
    /// Kept in [0.1, 1]: the larger of stamina deficit and heartbeat position between minHeartBeat
    /// and maxHeartBeat.
    /// </summary>
    public float tiredRate;
    /// <summary>
    /// Fraction of full blood, clamped to [0, 1] in CalcVitals; 0.5 is the threshold for shock
    /// recovery and bloodLossStrength.
    /// </summary>
    public float bloodAmount = 1.0f;
    public float bloodQuality = 1.0f;
    /// <summary>
    /// Regeneration per second at full blood and heartbeat; CalcVitals scales it by bloodAmount.
    /// </summary>
    public float bloodGain = 0.0001f;
    /// <summary>
    /// Sum of all parts' bleeding, clamped to [0, 1]; above 0.5 it counts toward hemorrhagic shock.
    /// </summary>
    public float bloodLoss;
    /// <summary>
    /// Start halves this at difficulty levels below 2.
    /// </summary>
    public float bloodLossRate = 1.0f;
    /// <summary>
    /// Oxygen saturation in [0, 1]; exactly 0 sets noO2, below 0.8 sets lowO2.
    /// </summary>
    public float bloodO2Rate = 1.0f;
    public float o2IdleUsage = 0.003f;
    public float o2IdleGain = 0.01f;
    /// <summary>
    /// Applied squared against torque, like StaminaSpendPerSpeed, and only while grounded.
    /// </summary>
    public float o2UsagePerTorque = 0.003f;
    public float o2Quality = 1.0f;
    /// <summary>
    /// Multiplies the heartTime phase speed, oxygen gain, blood change and stamina generation; zero
    /// freezes all four.
    /// </summary>
    public float heartBeat = 1.0f;
    public float maxHeartBeat = 2.0f;
    public float minHeartBeat = 0.8f;
    /// <summary>
    /// Divisor of the heartbeat lerp factor; the larger it is, the slower heartBeat follows its
    /// target.
    /// </summary>
    public int heartBeatSmooth = 1000;
    public int heartBeatRPM = 75;
    public int bloodPressureHigh = 120;
    public int bloodPressureLow = 75;

    // BodyState
    public bool isTired;
    public bool lowO2;
    public bool noO2;
    /// <summary>
    /// Counts seconds with both oxygen and stamina at zero; past deadWithoutO2Time the brain loses
    /// noO2BrainDamage per second.
    /// </summary>
    public float noO2Time;
    public float deadWithoutO2Time = 30;
    public float noO2BrainDamage = 0.1f;

    public bool heartBeatStop;
    public bool stopBreath;
    /// <summary>
    /// Accumulates deltaTime weighted by bloodLoss while bloodLoss exceeds 0.5; passing
    /// hemorrhagicShockTime starts shock.
    /// </summary>
    public float heavyBleedTime;
    public float hemorrhagicShockTime = 10;
    private float targetHeartBeat;
    /// <summary>
    /// Written by CalcVitals and consumed by ApplyStamina in the same frame.
    /// </summary>
    float GeneratedStamina;

    /// <summary>
    /// Fall speeds: at or below startDamageVerticalSpeed a landing does no damage; at
    /// deadlyVerticalSpeed or faster the damage factor reaches 1.
    /// </summary>
    public float deadlyVerticalSpeed = 20, startDamageVerticalSpeed = 12;

    /// <summary>
    /// Owns every body part's health, ache and bleeding; almost every method here reads or writes
    /// through it.
    /// </summary>
    public EntireHealthData entireHealthData;
    // External objects
    public ThirdPersonController _thirdPersonController;
    public Facial_Motion _face;
    public GameObject bleedEffect;
    public GameObject mediumBleedEffect;
    public GameObject heavyBleedEffect;
    public GameObject DeadlyBleedEffect;
    public GameObject partBrokeEffect;
    public Transform bloodFrom;

    public bool hemorrhagicShock;
    public bool concussion;
    public float concussionRecoverTime;
    /// <summary>
    /// Start fills every slot with the starting bloodAmount.
    /// </summary>
    private float[] bloodLossAvarage = new float[10];
    /// <summary>
    /// While set and in debug mode, Update refills organs, blood, oxygen and stamina every frame.
    /// </summary>
    public bool noDeath;
    /// <summary>
    /// Set on each heartbeat to the larger of rapid and long ache, then fades by 0.3 per second, so
    /// a full pulse fades in about 3.3 seconds.
    /// </summary>
    public float ahceAlpha;
    public float bloodLossStrength;
    /// <summary>
    /// Latched true when the long-ache target reaches 1 and cleared only once both current and
    /// target long ache fall below 0.5, so it does not flicker around one threshold.
    /// </summary>
    bool deadlyAche;

    public float currentBlurAmount;
    GameObject _informer;
    public MotionBlur tiredVisibleSim;
    float currentVisible;
    /// <summary>
    /// visibleChangeSpeed is the SmoothDamp time used while blur is falling; visibleChangeVelocity
    /// is the shared SmoothDamp velocity.
    /// </summary>
    public float visibleChangeSpeed = 0.5f, visibleChangeVelocity;
    public EarSim earSim;

    /// <summary>
    /// Only the time of the last key is read here; it sets the heartTime period, which is 1 with
    /// these default keys.
    /// </summary>
    public AnimationCurve heartBeatGraph = new AnimationCurve(new Keyframe[] { new Keyframe(0, 0), new Keyframe(0.1f, 1), new Keyframe(1, 0) });

    /// <summary>
    /// Phase within the heartTime cycle at which HeatBeatNow fires.
    /// </summary>
    public float strongestHeartTime = 0.1f;
    /// <summary>
    /// Scratch reference reused for spawned effect prefabs and their instances.
    /// </summary>
    GameObject newObj;
    public death_ragdoll ragdoller;

    public float heartTime;
    public float lastTime;
    /// <summary>
    /// Guard shared by both StopHeartBeat overloads, so only the first stop request takes effect.
    /// </summary>
    bool stoppingHeartBeat;
    public CloseBulletEffect closeBulletEffect;

    /// <summary>
    /// Draws each part's bleed origin and direction in yellow and its broken-bleed origin in red,
    /// skipping any whose transform is unassigned.
    /// </summary>
    public override void OnDrawGizmosSelected()
    {
        foreach (var item in entireHealthData.GetAllParts())
        {
            Gizmos.color = Color.yellow;
            if (item.bleed.from)
                Gizmos.DrawRay(item.bleed.from.TransformPoint(item.bleed.pos), item.bleed.from.TransformDirection(item.bleed.fwd));
            Gizmos.color = Color.red;
            if (item.bleedWhenBroke.from)
                Gizmos.DrawRay(item.bleedWhenBroke.from.TransformPoint(item.bleedWhenBroke.pos), item.bleedWhenBroke.from.TransformDirection(item.bleedWhenBroke.fwd));
        }
    }

    public override void Awake()
    {
        // Marks the player alive before any Start runs.
        GameManager.PlayerState = PlayerStates.Alive;
    }

    // Use this for initialization
    public override void Start()
    {
        // ApplyPartDamage sends its AddInfo messages to this object.
        _informer = GameObject.FindWithTag("SectorMaster");
        if (GameManager.GetDifficultyLevel() < 2)
            bloodLossRate = 0.5f;

        // Seeds every averaging slot with the starting blood amount.
        for (int i = 0; i < bloodLossAvarage.Length; i++)
            bloodLossAvarage[i] = bloodAmount;
        // If the body is already marked dead at start, the death message is re-sent to every
        // component on this object and its children.
        if (isDead)
            BroadcastMessage("YouAreKilled");
    }

    public override void OnGUI()
    {
        if (noDeath)
            GUILayout.Label("Never Die");
        // Debug overlay showing the live vitals and the two ache totals.
        if (GameManager.debugMode)
            GUILayout.Label("Stamina\t\t\t\t" + Stamina + "\n"
                + "breathSpeed\t\t\t" + breathSpeed + "\n"
                + "breathSpeedTarget\t\t" + breathSpeedTarget + "\n"
                + "tiredRate\t\t\t\t" + tiredRate + "\n"
                + "bloodAmount\t\t\t" + bloodAmount + "\n"
                + "bloodQuality\t\t\t" + bloodQuality + "\n"
                + "bloodLoss\t\t\t\t" + bloodLoss + "\n"
                + "bloodO2Rate\t\t\t" + bloodO2Rate + "\n"
                + "o2Quality\t\t\t\t" + o2Quality + "\n"
                + "heartBeat\t\t\t\t" + heartBeat + "\n"
                + "RapidAche\t\t\t\t" + entireHealthData.GetRapidAche() + "\n"
                + "LongAche\t\t\t\t" + entireHealthData.GetLongAche() + "\n");
    }

    // Update is called once per frame
    public override void Update()
    {
        if (!heartBeatStop)
        {
            // Advances the phase by deltaTime * heartBeat and wraps it at the graph's last key
            // time; at heartBeat 1.2 and 50 fps it gains 0.024 per frame.
            heartTime = Mathf.Repeat(heartTime + Time.deltaTime * heartBeat, heartBeatGraph.keys[heartBeatGraph.keys.Length - 1].time);
            // Fires once per cycle when the phase crosses strongestHeartTime: lastTime 0.09 and
            // heartTime 0.11 straddle 0.1, so a beat is emitted.
            if (lastTime <= strongestHeartTime && strongestHeartTime <= heartTime)
                HeatBeatNow();
            lastTime = heartTime;
        }
        // Lets ache decay before the thresholds below are read.
        entireHealthData.ApplyReduceAche(Time.deltaTime);

        if (entireHealthData.GetLongAcheTarget() >= 1)
            deadlyAche = true;
        else if (entireHealthData.GetLongAche() < 0.5f && entireHealthData.GetLongAcheTarget() < 0.5f)
            deadlyAche = false;

        ahceAlpha = Mathf.Clamp01(ahceAlpha - Time.deltaTime * 0.3f);

        // Blur rises almost instantly with a 0.03 s smooth time but clears slowly over
        // visibleChangeSpeed.
        if (currentBlurAmount < GetVisibleValue())
            currentBlurAmount = Mathf.SmoothDamp(currentBlurAmount, GetVisibleValue(), ref visibleChangeVelocity, 0.03f);
        else
            currentBlurAmount = Mathf.SmoothDamp(currentBlurAmount, GetVisibleValue(), ref visibleChangeVelocity, visibleChangeSpeed);

        // Clears per-frame damage flags after this frame's reads.
        entireHealthData.ResetDamaging();

        // Debug
        if (GameManager.debugMode)
        {
            // Minus forces a concussion; holding left shift also sets the timer to 1 so it ends a
            // second later.
            if (Input.GetKeyDown(KeyCode.KeypadMinus))
            {
                StartConcussion();
                if (Input.GetKey("left shift"))
                    concussionRecoverTime = 1;
            }
            else if (Input.GetKeyDown(KeyCode.KeypadEnter) && Input.GetKey("left shift"))
            {
                noDeath = !noDeath;
            }
            else if (Input.GetKeyDown(KeyCode.KeypadEnter) || noDeath)
            {
                entireHealthData.Brain.health = entireHealthData.Brain.healthMax;
                entireHealthData.Chest.health = entireHealthData.Chest.healthMax;
                entireHealthData.Heart.health = entireHealthData.Heart.healthMax;
                entireHealthData.Stomach.health = entireHealthData.Stomach.healthMax;
                bloodAmount = 1;
                heavyBleedTime = 0;
                bloodO2Rate = 1;
                concussionRecoverTime = 0;
                Stamina = StaminaMax;
            }
            else
            {
                // Built every debug frame as a 10-point stomp on the head; left alt makes it an
                // 80-point bullet and left ctrl a 20000-point bullet, and each keypad key pressed
                // this frame applies it to its part.
                PartDamage testDamage = new PartDamage(DamageParts.Head, 0, 0, Camera.main.transform.position);
                testDamage.type = DamageType.StompMelee;
                testDamage.Damage = 10;
                if (Input.GetKey("left alt"))
                {
                    testDamage.Penetrate = 1;
                    testDamage.Damage = 80;
                    testDamage.type = DamageType.Bullet;
                }
                else if (Input.GetKey("left ctrl"))
                {
                    testDamage.Penetrate = 10;
                    testDamage.type = DamageType.Bullet;
                    testDamage.Damage = 20000;
                }
                if (Input.GetKeyDown(KeyCode.KeypadDivide))
                {
                    testDamage.Target = DamageParts.Head;
                    ApplyPartDamage(testDamage);
                }
                if (Input.GetKeyDown(KeyCode.Keypad8))
                {
                    testDamage.Target = DamageParts.UpBody;
                    ApplyPartDamage(testDamage);
                }
                if (Input.GetKeyDown(KeyCode.Keypad7))
                {
                    testDamage.Target = DamageParts.LeftArm;
                    ApplyPartDamage(testDamage);
                }
                if (Input.GetKeyDown(KeyCode.Keypad9))
                {
                    testDamage.Target = DamageParts.RightArm;
                    ApplyPartDamage(testDamage);
                }
                if (Input.GetKeyDown(KeyCode.Keypad4))
                {
                    testDamage.Target = DamageParts.LeftLeg;
                    ApplyPartDamage(testDamage);
                }
                if (Input.GetKeyDown(KeyCode.Keypad6))
                {
                    testDamage.Target = DamageParts.RightLeg;
                    ApplyPartDamage(testDamage);
                }
                if (Input.GetKeyDown(KeyCode.Keypad5))
                {
                    testDamage.Target = DamageParts.DownBody;
                    ApplyPartDamage(testDamage);
                }
            }
        }

        // Dead bodies only relax the face and ear effects; no vitals, stamina or alive checks run.
        if (isDead)//Dead State
        {
            if (_face)
                _face.cheekTarget = 0;
            if (earSim)
            {
                earSim.nowLevelTarget = 0;
                earSim.buzzingVolumeRateTarget = 0;
            }
            // Once set, isNeutralize stays true.
            if (!isNeutralize)
                isNeutralize = deadlyAche || !hasConsciouns();
        }
        else//alive
        {
            // Order matters: CalcVitals sets heartBeat and GeneratedStamina, which the stamina,
            // breathing and tiredness lines below read.
            CalcVitals();//Calc Vitals
            ApplyStamina();
            if (_thirdPersonController)
                _thirdPersonController.speedRate = Mathf.Clamp(Stamina / StaminaMax + 0.5f, 0.5f, 1.0f);

            //Vitals control
            if (hemorrhagicShock)
                breathSpeedTarget = slowestBreathSpeed;
            else
                breathSpeedTarget = Mathf.Clamp(Mathf.Max((1 - Stamina / StaminaMax) * fastestBreathSpeed * 2 - slowestBreathSpeed,
                    heartBeat / maxHeartBeat * fastestBreathSpeed * 2 - slowestBreathSpeed), slowestBreathSpeed, fastestBreathSpeed);
            breathSpeed = Mathf.Lerp(breathSpeed, breathSpeedTarget, Time.deltaTime * 2);

            //Part animation control
            tiredRate = Mathf.Clamp(Mathf.Max(1 - Stamina / StaminaMax, Mathf.InverseLerp(minHeartBeat, maxHeartBeat, heartBeat)), 0.1f, 1);
            CheckTired();
            CheckAlive();
            if (earSim) earSim.nowLevelTarget = 1;
        }
    }

    /// <summary>
    /// 0 at bloodAmount 0.5 or above, 1 at 0.2 or below; 0.35 gives 0.5. Always 0 during
    /// hemorrhagic shock.
    /// </summary>
    public override float GetFaceBlueStrength()
    {
        if (!hemorrhagicShock)
            return Mathf.InverseLerp(0.5f, 0.2f, bloodAmount);
        else
            return 0;
    }

    /// <summary>
    /// 0 at bloodAmount 0.5 or below, 1 at full blood; 0.75 gives 0.5. Always 0 during hemorrhagic
    /// shock.
    /// </summary>
    public override float GetFaceCheekStrength()
    {
        if (!hemorrhagicShock)
            return Mathf.InverseLerp(0.5f, 1f, bloodAmount);
        else
            return 0;
    }

    /// <summary>
    /// One random draw decides stagger, concussion and brain damage.
    /// </summary>
    public override void MeleeDamageApply(MeleeDamage meleeDamage)
    {
        float r = UnityEngine.Random.value;
        // Read before the head is damaged, so the hit is scaled by the health the head had going
        // in.
        float headLeftStrength = entireHealthData.Head.health / entireHealthData.Head.healthMax;
        // Below 0.2 the player staggers and is concussed for 5 to 9 seconds (integer Range
        // excludes 10). This sets the flag directly, without StartConcussion's ragdoll.
        if (r < 0.2f)
        {
            _thirdPersonController.SetUnbalance(meleeDamage.fromPosition);
            concussion = true;
            concussionRecoverTime = UnityEngine.Random.Range(5, 10);
        }
        else if (r < 0.9f)
        {
            _thirdPersonController.SetUnbalance(meleeDamage.fromPosition);
        }
        // At full head health the head loses 30% of the melee damage; at half health, 15%.
        entireHealthData.Head.health -= meleeDamage.Damage * 0.3f * headLeftStrength;
        // The brain is hit when r is at most the head's missing fraction, so at half head health
        // this happens half the time.
        if (r <= 1 - headLeftStrength)
            entireHealthData.Brain.health -= meleeDamage.Damage * 0.3f;
    }

    public override void ApplyPartDamage(PartDamage partDamage)
    {
        // Recorded before any early outcome, including hits whose Target matches no part.
        lastAttacker = partDamage.shooter;
        PartHelthData _part = null;
        float random = UnityEngine.Random.value;
        string informer = null;
        string partName = null;
        string CustomMessage = null;
        string[] _pen = new string[] { };
        // Captured before damage so the end of the method can detect the hit that takes away
        // standing.
        bool canStand = CanStand();
        // Picks the localized message key per damage type; any other type leaves it null.
        if (partDamage.type == DamageType.Bullet || partDamage.type == DamageType.Blast)
            CustomMessage = "IsShot";
        else if (partDamage.type == DamageType.Fall)
            CustomMessage = "IsPunched";
        else if (partDamage.type == DamageType.Melee)
            CustomMessage = "IsPunched";
        else if (partDamage.type == DamageType.StompMelee)
            CustomMessage = "IsPunched";
        else if (partDamage.type == DamageType.SmashMelee)
            CustomMessage = "IsPunched";
        else if (partDamage.type == DamageType.Knife)
            CustomMessage = "IsSlashed";
        else if (partDamage.type == DamageType.StabKnife)
            CustomMessage = "IsSlashed";

        // Each branch picks the part, plays the controller's hit reaction only for positive damage
        // from a known position, and sets the localized part name; a head hit uses the upper-body
        // reaction.
        if (partDamage.Target == DamageParts.Head)
        {
            _part = entireHealthData.Head;
            if (partDamage.fromPosition != Vector3.zero && partDamage.Damage > 0)
                _thirdPersonController.HitUpBody(partDamage.fromPosition);
            partName = Trang.Localize("Head");
        }
        else if (partDamage.Target == DamageParts.UpBody)
        {
            _part = entireHealthData.BodyUp;
            if (partDamage.fromPosition != Vector3.zero && partDamage.Damage > 0)
                _thirdPersonController.HitUpBody(partDamage.fromPosition);
            partName = Trang.Localize("BodyUp");
        }
        else if (partDamage.Target == DamageParts.DownBody)
        {
            _part = entireHealthData.BodyDown;
            if (partDamage.fromPosition != Vector3.zero && partDamage.Damage > 0)
                _thirdPersonController.HitDownBody(partDamage.fromPosition);
            partName = Trang.Localize("BodyDown");
        }
        else if (partDamage.Target == DamageParts.LeftArm)
        {
            _part = entireHealthData.ArmLeft;
            if (partDamage.fromPosition != Vector3.zero && partDamage.Damage > 0)
                _thirdPersonController.HitLeftArm(partDamage.fromPosition);
            partName = Trang.Localize("ArmLeft");
        }
        else if (partDamage.Target == DamageParts.RightArm)
        {
            _part = entireHealthData.ArmRight;
            if (partDamage.fromPosition != Vector3.zero && partDamage.Damage > 0)
                _thirdPersonController.HitRightArm(partDamage.fromPosition);
            partName = Trang.Localize("ArmRight");
        }
        else if (partDamage.Target == DamageParts.LeftLeg)
        {
            _part = entireHealthData.LegLeft;
            if (partDamage.fromPosition != Vector3.zero && partDamage.Damage > 0)
                _thirdPersonController.HitLeftLeg(partDamage.fromPosition);
            partName = Trang.Localize("LegLeft");
        }
        else if (partDamage.Target == DamageParts.RightLeg)
        {
            _part = entireHealthData.LegRight;
            if (partDamage.fromPosition != Vector3.zero && partDamage.Damage > 0)
                _thirdPersonController.HitRightLeg(partDamage.fromPosition);
            partName = Trang.Localize("LegRight");
        }

        // A Target that matches no branch leaves _part null, and nothing beyond recording
        // lastAttacker happens.
        if (_part != null)
        {
            // Below difficulty 2, non-fall damage is halved before anything reads it, so _damage
            // and SetDamage both see the halved value.
            if (GameManager.GetDifficultyLevel() < 2 && partDamage.type != DamageType.Fall)
                partDamage.Damage *= 0.5f;
            float _damage = partDamage.Damage;

            // Health before this hit, used below to tell a fresh injury from one that was already
            // past BreakDamage.
            float _lastHealth = _part.health;
            // Fall damage uses the no-penalty variant; every other type uses the normal one.
            if (partDamage.type == DamageType.Fall)
                entireHealthData.SetDamageNoPenalty(_part, partDamage);
            else
                entireHealthData.SetDamage(_part, partDamage);

            // Adds one localized organ name per innerHits flag set by the call above, in a fixed
            // order, for the penetration message.
            if ((entireHealthData.innerHits & InnerHits.Brain) != 0)
                _pen = (string[])RuntimeServices.AddArrays(typeof(string), _pen, new string[1] { Trang.Localize("Brain") });
            if ((entireHealthData.innerHits & InnerHits.Chest) != 0)
                _pen = (string[])RuntimeServices.AddArrays(typeof(string), _pen, new string[1] { Trang.Localize("Chest") });
            if ((entireHealthData.innerHits & InnerHits.Heart) != 0)
                _pen = (string[])RuntimeServices.AddArrays(typeof(string), _pen, new string[1] { Trang.Localize("Heart") });
            if ((entireHealthData.innerHits & InnerHits.Stomach) != 0)
                _pen = (string[])RuntimeServices.AddArrays(typeof(string), _pen, new string[1] { Trang.Localize("Stomach") });
            if ((entireHealthData.innerHits & InnerHits.Uterus) != 0)
                _pen = (string[])RuntimeServices.AddArrays(typeof(string), _pen, new string[1] { Trang.Localize("Uterus") });

            // At or below minus half of healthMax (healthMax 100 means -50), child parts become
            // unrecoverable under real difficulty or if the part was already at or below
            // BreakDamage; otherwise they become only unfunctional.
            if (_part.health <= -_part.healthMax / 2)
            {
                if (GameManager.IsDifficultyReal() || !(_lastHealth > _part.BreakDamage))
                    entireHealthData.UnrecoverableChildren(_part);
                else
                    entireHealthData.UnfunctionalChildren(_part);
            }
            else if (_part.health < _part.unfunctionalHealth * _part.healthMax)
                entireHealthData.UnfunctionalChildren(_part);

            // A bullet breaks the part only if health went negative and the hit was at least twice
            // BreakDamage.
            if (partDamage.type == DamageType.Bullet)
            {
                if (_part.health < 0 && _damage >= _part.BreakDamage * 2)
                {
                    // Parsed as real difficulty OR (already at or below BreakDamage AND a roll of
                    // at least BreakDamage/100); with BreakDamage 30 that roll passes 70% of the
                    // time.
                    if (GameManager.IsDifficultyReal() || !(_lastHealth > _part.BreakDamage) && !(UnityEngine.Random.value < _part.BreakDamage / 100f))
                        if (entireHealthData.BreakChildren(_part))
                        {
                            if (_part.joint)
                                _thirdPersonController.RemovePartAnimation(_part.joint.transform);
                            if (_part.bleedWhenBroke.from)
                            {
                                // The broken-part effect is parented to its origin transform so it
                                // follows the limb.
                                newObj = (GameObject)Instantiate(partBrokeEffect, _part.bleedWhenBroke.from.TransformPoint(_part.bleedWhenBroke.pos)
                                    , Quaternion.LookRotation(_part.bleedWhenBroke.from.TransformDirection(_part.bleedWhenBroke.fwd)));
                                newObj.transform.parent = _part.bleedWhenBroke.from;
                            }
                            BroadcastMessage("BreakSomePart");
                        }
                }
                // On real difficulty, a bullet knocks the player down at twice BreakDamage or
                // staggers them at BreakDamage, but only if the part is not broken by now.
                if (GameManager.IsDifficultyReal())
                {
                    if (_damage >= _part.BreakDamage * 2)
                    {
                        if (!_part.IsBroken())
                            _thirdPersonController.Startlying(partDamage.fromPosition);
                    }
                    else if (_damage >= _part.BreakDamage)
                    {
                        if (!_part.IsBroken())
                            _thirdPersonController.SetUnbalance(partDamage.fromPosition);
                    }
                }
            }
            else if (partDamage.type == DamageType.Blast)
            {
                // Blasts use the same break rules as bullets, but need damage of only BreakDamage
                // rather than twice it.
                if (_part.health < 0 && _damage >= _part.BreakDamage)
                {
                    if (GameManager.IsDifficultyReal() || !(_lastHealth > _part.BreakDamage) && !(UnityEngine.Random.value < _part.BreakDamage / 100f))
                        if (entireHealthData.BreakChildren(_part))
                        {
                            if (_part.joint)
                                _thirdPersonController.RemovePartAnimation(_part.joint.transform);
                            if (_part.bleedWhenBroke.from)
                            {
                                newObj = (GameObject)Instantiate(partBrokeEffect, _part.bleedWhenBroke.from.TransformPoint(_part.bleedWhenBroke.pos)
                                    , Quaternion.LookRotation(_part.bleedWhenBroke.from.TransformDirection(_part.bleedWhenBroke.fwd)));
                                newObj.transform.parent = _part.bleedWhenBroke.from;
                            }
                            entireHealthData.BreakChildren(_part);
                            BroadcastMessage("BreakSomePart");
                        }
                }
                if (GameManager.IsDifficultyReal())
                {
                    if (_damage >= _part.BreakDamage * 2)
                    {
                        if (!_part.IsBroken())
                            _thirdPersonController.Startlying(partDamage.fromPosition);
                    }
                    else if (_damage >= _part.BreakDamage)
                    {
                        if (!_part.IsBroken())
                            _thirdPersonController.SetUnbalance(partDamage.fromPosition);
                    }
                }
            }
            else if (partDamage.type == DamageType.Melee)
            {
                // Melee staggers, smash melee knocks down and stomp melee staggers with the chance
                // of lying down; each is skipped if the part is broken.
                if (!_part.IsBroken())
                    _thirdPersonController.SetUnbalance(partDamage.fromPosition);
            }
            else if (partDamage.type == DamageType.SmashMelee)
            {
                if (!_part.IsBroken())
                    _thirdPersonController.Startlying(partDamage.fromPosition);
            }
            else if (partDamage.type == DamageType.StompMelee)
            {
                if (!_part.IsBroken())
                    _thirdPersonController.SetUnbalanceLieable(partDamage.fromPosition);
            }
            else if (partDamage.type == DamageType.Knife)
            {
            }
            else if (partDamage.type == DamageType.Fall)
            {
                // A fall that takes a part below zero makes it and its children unrecoverable,
                // whatever the difficulty.
                if (_part.health < 0)
                {
                    _part.BecomeUnrecoverble();
                    entireHealthData.UnrecoverableChildren(_part);
                }
            }
            // Only a hit with positive damage builds the message and can trigger a concussion,
            // which starts when rapid ache reaches 1.
            if (_damage > 0)
            {
                informer = Trang.LocalizeFormat(CustomMessage, new string[1] { partName });
                if (entireHealthData.GetRapidAche() >= 1)
                    StartConcussion();
            }
            // Sent after every hit on a known part, even one with zero damage.
            BroadcastMessage("UpdateAllDamageTexture");
            // The on-screen message appears only outside real difficulty and while the part is
            // unbroken; penetrated organs are joined onto it, and Time.time + 10 goes with it.
            if (!GameManager.IsDifficultyReal() && !_part.IsBroken())
            {
                if (_pen.Length > 0)
                    informer = informer + (" " + Trang.LocalizeFormat("Penetrate", new string[1] { Trang.JoinData(_pen) }));
                if (_damage > 0)
                    _informer.SendMessage("AddInfo", new InformMessage(informer, (Time.time + 10)));
            }
            // If this hit took away standing, the player staggers and every component is told via
            // BecomeCantStand.
            if (canStand != CanStand())
            {
                _thirdPersonController.SetUnbalance(partDamage.fromPosition);
                BroadcastMessage("BecomeCantStand");
            }
        }
    }

    public override void UseStamina(float amount)
    {
        // No clamp here; ApplyStamina clamps next frame.
        Stamina -= amount;
    }

    public override void CheckAlive()
    {
        // concussion
        concussionRecoverTime -= Time.deltaTime;
        if (concussionRecoverTime <= 0)
            RecoverConsciousness();

        // heavy bleed
        if (bloodLoss > 0.5f)
            heavyBleedTime += Time.deltaTime * bloodLoss;
        else
            heavyBleedTime = 0;

        // Shock clears only once heavy bleeding has stopped, which resets the timer to 0, and
        // blood is back above half.
        if (heavyBleedTime > hemorrhagicShockTime)
            hemorrhagicShock = true;
        else if (heavyBleedTime == 0 && bloodAmount > 0.5f)
            hemorrhagicShock = false;

        // state trigger
        noO2 = false;
        lowO2 = false;
        if (bloodO2Rate == 0)
            noO2 = true;
        if (bloodO2Rate < 0.8f)
            lowO2 = true;

        // Shock or concussion gives full strength; otherwise it is the worse of the blood and
        // oxygen deficits, so bloodAmount 0.4 with oxygen 0.9 gives max(0.2, -0.125) = 0.2.
        if ((bloodAmount <= 0.5f) || hemorrhagicShock || concussion || lowO2)
        {
            if (hemorrhagicShock || concussion)
                bloodLossStrength = 1;
            else
                bloodLossStrength = Mathf.Max(1 - (bloodAmount / 0.5f), 1 - (bloodO2Rate / 0.8f));
        }
        else
            bloodLossStrength = 0;

        // The suffocation clock runs only while oxygen is zero and stamina is exhausted; either
        // one resets it.
        if ((bloodO2Rate > 0) || Stamina > 0)
            noO2Time = 0;
        else
            noO2Time += Time.deltaTime;

        if (noO2Time > deadWithoutO2Time)
            entireHealthData.Brain.health -= noO2BrainDamage * Time.deltaTime;

        // Repeats every frame while the brain is at or below zero; YouAreKilled acts only on the
        // first call.
        if (entireHealthData.Brain.health <= 0)
            BroadcastMessage("YouAreKilled");
    }

    public override void CheckTired()
    {
        // Fixed threshold of 50, independent of StaminaMax.
        isTired = Stamina < 50;
    }

    public override void HeatBeatNow()
    {
        // Refreshes the ache pulse on each beat while alive and awake.
        if (!isDead && !concussion)
            ahceAlpha = Mathf.Max(entireHealthData.GetRapidAche(), entireHealthData.GetLongAche());
        foreach (var item in entireHealthData.GetBodyPartsInherit())
        {
            newObj = null;
            // Tiers by bleeding rate: above 0.5 uses the deadly effect only while blood remains,
            // otherwise falling to the heavy one; above 0.3 heavy, above 0.1 medium, above 0.05
            // light, and below that nothing spawns.
            if (item.nowBleeding > 0.5f && bloodAmount > 0)
                newObj = DeadlyBleedEffect;
            else if (item.nowBleeding > 0.3f)
                newObj = heavyBleedEffect;
            else if (item.nowBleeding > 0.1f)
                newObj = mediumBleedEffect;
            else if (item.nowBleeding > 0.05f)
                newObj = bleedEffect;

            if (newObj)
            {
                // An intact part bleeds from its normal point; a broken part, or one without a
                // normal point, uses its broken-bleed point.
                if (item.bleed.from && !item.IsBroken())
                {
                    newObj = (GameObject)Instantiate(newObj, item.bleed.from.TransformPoint(item.bleed.pos), Quaternion.LookRotation(item.bleed.from.TransformDirection(item.bleed.fwd)));
                    newObj.transform.parent = item.bleed.from;
                }
                else if (item.bleedWhenBroke.from)
                {
                    newObj = (GameObject)Instantiate(newObj, item.bleedWhenBroke.from.TransformPoint(item.bleedWhenBroke.pos), Quaternion.LookRotation(item.bleedWhenBroke.from.TransformDirection(item.bleedWhenBroke.fwd)));
                    newObj.transform.parent = item.bleedWhenBroke.from;
                }
            }
        }
    }

    public override void CalcVitals()
    {
        // A dead heart stops at once and pins the heart's long ache at 1.
        if (entireHealthData.Heart.health <= 0)
        {
            StopHeartBeat();
            entireHealthData.Heart.longAcheTarget = 1;
            entireHealthData.Heart.longAche = 1;
        }
        // The doubling keeps oxygen intake full until the chest drops below half health; chest
        // 30/100 gives 0.6. Any upper-body state other than NoProblem gives 0.
        o2Quality = Mathf.Clamp01((entireHealthData.Chest.health / entireHealthData.Chest.healthMax) * 2.0f);
        bloodQuality = Mathf.Clamp01(entireHealthData.Stomach.health / entireHealthData.Stomach.healthMax);
        if (entireHealthData.BodyUp.state != PartBodyStat.NoProblem)
            o2Quality = 0;

        if (heartBeatStop)
        {
            targetHeartBeat = 0;
            heartBeat = 0;
        }
        else
        {
            // With defaults, full stamina and full blood give (2 - 1 - 0.2) * 1 = 0.8; zero
            // stamina gives 1.8. The clamp is [0.8, 2], and shock multiplies afterwards, so it can
            // reach 3.
            targetHeartBeat = Mathf.Clamp((maxHeartBeat - Stamina / StaminaMax - (1 - minHeartBeat)) * bloodAmount, minHeartBeat, maxHeartBeat);
            if (hemorrhagicShock)
                targetHeartBeat *= 1.5f;
            // Falling is 20 times slower than rising; with heartBeatSmooth 1000 at 50 fps, the
            // rising factor is 0.00002 per frame.
            if (heartBeat - targetHeartBeat > 0)
                heartBeat = Mathf.Lerp(heartBeat, targetHeartBeat, Time.deltaTime / heartBeatSmooth / 20);
            else
                heartBeat = Mathf.Lerp(heartBeat, targetHeartBeat, Time.deltaTime / heartBeatSmooth);
        }
        float _torqueUsage = 0;
        // Movement costs oxygen only while grounded, not while jumping or falling.
        if (_thirdPersonController)
            if (_thirdPersonController.characterState != CharacterState.Jumping && _thirdPersonController.characterState != CharacterState.Falling)
                _torqueUsage = _thirdPersonController.torque * o2UsagePerTorque * o2UsagePerTorque;

        float _o2Rate = 0;
        // Gain is zero once breathing has stopped, so only the usage terms remain.
        if (!stopBreath)
            _o2Rate = o2IdleGain * heartBeat * breathSpeed * bloodAmount * o2Quality;
        _o2Rate -= o2IdleUsage * Time.deltaTime;
        _o2Rate -= _torqueUsage;
        bloodO2Rate = Mathf.Clamp(bloodO2Rate + _o2Rate, 0, 1);

        // Blood regeneration, scaled by how much blood is left.
        float rate = bloodGain * bloodAmount;
        entireHealthData.UpdateBleedingAll(bloodGain, bloodQuality);

        // A broken lower body bleeds at the full rate.
        if (!HasUnderBody())
            entireHealthData.BodyDown.nowBleeding = 1;
        bloodLoss = Mathf.Clamp01(entireHealthData.GetAllBleeding());

        // Net per-second change before the heartbeat: with full blood and bloodLoss 0.2, 0.0001 -
        // 0.005 = -0.0049, so about half a percent is lost each second at heartBeat 1.
        rate -= bloodLoss * 0.025f * bloodLossRate;
        bloodAmount = Mathf.Clamp01(bloodAmount + rate * heartBeat * Time.deltaTime);

        // All factors at 1 give 10 per second, which ApplyStamina then multiplies by o2Quality.
        GeneratedStamina = bloodAmount * bloodQuality * bloodO2Rate * heartBeat * StaminaGenerater;
    }

    public override void YouAreKilled()
    {
        // isDead makes this act only once. Breathing stops now, and the heart stops after 0 to 4
        // seconds, since integer Range excludes 5.
        if (!isDead)
        {
            isDead = true;
            StartCoroutine(StopHeartBeat(UnityEngine.Random.Range(0, 5)));
            bloodLossStrength = 0;
        }
    }

    public override void StopHeartBeat()
    {
        // If the heart already stopped through this overload, the delayed stop from YouAreKilled
        // does nothing.
        if (!stoppingHeartBeat)
        {
            stoppingHeartBeat = true;
            heartBeatStop = true;
            stopBreath = true;
        }
    }

    public override IEnumerator StopHeartBeat(float after)
    {
        // Breathing stops when the coroutine starts; the heart keeps beating, and HeatBeatNow
        // keeps spawning bleed effects, until the delay ends.
        if (!stoppingHeartBeat)
        {
            stoppingHeartBeat = true;
            stopBreath = true;
            yield return new WaitForSeconds(after);
            heartBeatStop = true;
        }
    }

    public override void ApplyStamina()
    {
        float _stamina;
        // Example: GeneratedStamina 10, o2Quality 1, idle 1 and torque 3 with spend 1 give 10 - 1
        // - 3 = 6 per second.
        _stamina = GeneratedStamina * o2Quality;
        _stamina -= StaminaIdleUsage;

        if (_thirdPersonController)
            if (_thirdPersonController.characterState != CharacterState.Jumping && _thirdPersonController.characterState != CharacterState.Falling)
                _stamina -= _thirdPersonController.torque * StaminaSpendPerSpeed * StaminaSpendPerSpeed;

        Stamina += _stamina * Time.deltaTime;
        Stamina = Mathf.Clamp(Stamina, 0, StaminaMax);
    }

    public override float GetStamina()
    {
        return Stamina;
    }

    public override void DidJump()
    {
        Stamina -= StaminaSpendJump;
    }

    public override void HardLand(float velocity)
    {
        // 0 at or below 12, 1 at or above 20; an impact speed of 16 gives 0.5.
        float damage = Mathf.InverseLerp(startDamageVerticalSpeed, deadlyVerticalSpeed, Mathf.Abs(velocity));
        // Upper body takes twice the factor of its healthMax, the lower body once, and each leg a
        // random share of up to once; all are falls, so damage is never halved.
        ApplyPartDamage(new PartDamage(DamageParts.UpBody, entireHealthData.BodyUp.healthMax * damage * 2,
            1000f, transform.position + Vector3.down, DamageType.Fall, false));
        ApplyPartDamage(new PartDamage(DamageParts.DownBody, entireHealthData.BodyDown.healthMax * damage,
            1000f, transform.position + Vector3.down, DamageType.Fall, false));
        ApplyPartDamage(new PartDamage(DamageParts.LeftLeg, entireHealthData.LegLeft.healthMax * damage * UnityEngine.Random.Range(0f, 1f),
            1000f, transform.position + Vector3.down, DamageType.Fall, false));
        ApplyPartDamage(new PartDamage(DamageParts.RightLeg, entireHealthData.LegRight.healthMax * damage * UnityEngine.Random.Range(0f, 1f),
            1000f, transform.position + Vector3.down, DamageType.Fall, false));
    }

    public override void HardLandLying(float velocity)
    {
        float damage = Mathf.InverseLerp(startDamageVerticalSpeed, deadlyVerticalSpeed, Mathf.Abs(velocity));
        // Landing while lying also hits the head and both arms; each arm and leg takes a random
        // share.
        ApplyPartDamage(new PartDamage(DamageParts.Head, entireHealthData.Head.healthMax * damage, 1000f, transform.position + Vector3.down, DamageType.Fall, false));
        ApplyPartDamage(new PartDamage(DamageParts.UpBody, entireHealthData.BodyUp.healthMax * damage * 2, 1000f, transform.position + Vector3.down, DamageType.Fall, false));
        ApplyPartDamage(new PartDamage(DamageParts.DownBody, entireHealthData.BodyDown.healthMax * damage, 1000f, transform.position + Vector3.down, DamageType.Fall, false));
        ApplyPartDamage(new PartDamage(DamageParts.LeftArm, entireHealthData.ArmLeft.healthMax * damage * UnityEngine.Random.Range(0f, 1f), 1000f, transform.position + Vector3.down, DamageType.Fall, false));
        ApplyPartDamage(new PartDamage(DamageParts.RightArm, entireHealthData.ArmRight.healthMax * damage * UnityEngine.Random.Range(0f, 1f), 1000f, transform.position + Vector3.down, DamageType.Fall, false));
        ApplyPartDamage(new PartDamage(DamageParts.LeftLeg, entireHealthData.LegLeft.healthMax * damage * UnityEngine.Random.Range(0f, 1f), 1000f, transform.position + Vector3.down, DamageType.Fall, false));
        ApplyPartDamage(new PartDamage(DamageParts.RightLeg, entireHealthData.LegRight.healthMax * damage * UnityEngine.Random.Range(0f, 1f), 1000f, transform.position + Vector3.down, DamageType.Fall, false));
    }

    public override void SuppressNow(SuppressData suppressData)
    {
        // Passes the offset from the first head collider to the bullet's hit point.
        closeBulletEffect.GotClose(suppressData.hit.point - entireHealthData.Head.cols[0].transform.position);
    }

    public override float GetFaceState()
    {
        // Conscious faces show 1 when tired or in deadly pain, otherwise the stamina deficit;
        // unconscious faces show 0.3.
        if (hasConsciouns())
            return (isTired || DeadlyPain()) ? 1 : (1 - Stamina / StaminaMax);
        else
            return 0.3f;
    }

    public override float GetHealthyParam()
    {
        float a = 1;
        if (hasConsciouns())
        {
            // Stamina 800/1000 with a broken lower body gives 0.4; one lost arm then gives 0.16.
            a *= Stamina / StaminaMax;

            if (!HasUnderBody())
                a *= 0.5f;
            // One working arm multiplies by 0.4; reaching the else branch with not both alive
            // means no arm works, which multiplies by 0.25.
            if (OneHandAlive() && !BothHandAlive())
                a *= 0.4f;
            else if (!BothHandAlive())
                a *= 0.25f;
        }
        else
            a = 0;
        return a;
    }

    /// <summary>
    /// Returns blur: 0 is clear and 1 is fully blurred. Full stamina, no ache, full blood and
    /// oxygen 0.8 give 1 - 0.8 = 0.2; unconsciousness gives 1.
    /// </summary>
    public override float GetVisibleValue()
    {
        float a = 1;
        if (hasConsciouns())
        {
            a *= (Stamina / StaminaMax / 2 + 0.5f);
            a *= (1 - entireHealthData.GetRapidAche());
            a *= (1 - entireHealthData.GetLongAche());
            a *= (bloodAmount);
            a *= (bloodO2Rate);
        }
        else
            a = 0;
        return Mathf.Clamp01(1 - a);
    }

    public override bool hasConsciouns()
    {
        // Shock, concussion, no oxygen or death each remove consciousness.
        return (!hemorrhagicShock && !concussion && !noO2 && !isDead);
    }

    public override bool LOCOnlyPain()
    {
        // True when dead, or when deadly pain is the only thing wrong among shock, concussion and
        // oxygen.
        return (!hemorrhagicShock && !concussion && !noO2 && DeadlyPain()) || isDead;
    }

    public override string GetHealthString()
    {
        return "1.0";
    }

    public override void SetInitialize(string initMessage)
    {
        // Expects "Key=value" entries separated by commas. Keys are case-sensitive, unrecognised
        // keys are ignored, and each recognised key must be followed by "=" and a value.
        char[] entrySeparator = null;
        char[] valueSeparator = null;
        entrySeparator = new char[1] { char.Parse(",") };
        valueSeparator = new char[1] { char.Parse("=") };
        string[] entries = initMessage.Split(entrySeparator);
        for (int i = 0; i < entries.Length; i++)
        {
            string[] pair = entries[i].Split(valueSeparator);
            if (pair[0] == "BloodAmount") bloodAmount = UnityBuiltins.parseFloat(pair[1]);
            if (pair[0] == "HeartBeat") heartBeat = UnityBuiltins.parseFloat(pair[1]);
            if (pair[0] == "leftArmHP")
            {
                entireHealthData.ArmLeft.health = UnityBuiltins.parseFloat(pair[1]);
                // Health at or below minus half of healthMax marks the part Unrecoverable;
                // otherwise its state is left as it was.
                if (entireHealthData.ArmLeft.health <= -entireHealthData.ArmLeft.healthMax / 2)
                    entireHealthData.ArmLeft.state = PartBodyStat.Unrecoverable;
            }
            if (pair[0] == "rightArmHP")
            {
                entireHealthData.ArmRight.health = UnityBuiltins.parseFloat(pair[1]);
                if (entireHealthData.ArmRight.health <= -entireHealthData.ArmRight.healthMax / 2)
                    entireHealthData.ArmRight.state = PartBodyStat.Unrecoverable;
            }
            if (pair[0] == "leftLegHP")
            {
                entireHealthData.LegLeft.health = UnityBuiltins.parseFloat(pair[1]);
                if (entireHealthData.LegLeft.health <= -entireHealthData.LegLeft.healthMax / 2)
                    entireHealthData.LegLeft.state = PartBodyStat.Unrecoverable;
            }
            if (pair[0] == "rightLegHP")
            {
                entireHealthData.LegRight.health = UnityBuiltins.parseFloat(pair[1]);
                if (entireHealthData.LegRight.health <= -entireHealthData.LegRight.healthMax / 2)
                    entireHealthData.LegRight.state = PartBodyStat.Unrecoverable;
            }
            if (pair[0] == "UpBodyHP")
            {
                entireHealthData.BodyUp.health = UnityBuiltins.parseFloat(pair[1]);
                if (entireHealthData.BodyUp.health <= -entireHealthData.BodyUp.healthMax / 2)
                    entireHealthData.BodyUp.state = PartBodyStat.Unrecoverable;
            }
            if (pair[0] == "DownBodyHP")
            {
                entireHealthData.BodyDown.health = UnityBuiltins.parseFloat(pair[1]);
                if (entireHealthData.BodyDown.health <= -entireHealthData.BodyDown.healthMax / 2)
                    entireHealthData.BodyDown.state = PartBodyStat.Unrecoverable;
            }
            if (pair[0] == "HeadHP")
            {
                entireHealthData.Head.health = UnityBuiltins.parseFloat(pair[1]);
                if (entireHealthData.Head.health <= -entireHealthData.Head.healthMax / 2)
                    entireHealthData.Head.state = PartBodyStat.Unrecoverable;
            }
            if (pair[0] == "BrainHP")
            {
                entireHealthData.Brain.health = UnityBuiltins.parseFloat(pair[1]);
                if (entireHealthData.Brain.health <= -entireHealthData.Brain.healthMax / 2)
                    entireHealthData.Brain.state = PartBodyStat.Unrecoverable;
            }
            if (pair[0] == "ChestHP")
            {
                entireHealthData.Chest.health = UnityBuiltins.parseFloat(pair[1]);
                if (entireHealthData.Chest.health <= -entireHealthData.Chest.healthMax / 2)
                    entireHealthData.Chest.state = PartBodyStat.Unrecoverable;
            }
            if (pair[0] == "StomachHP")
            {
                entireHealthData.Stomach.health = UnityBuiltins.parseFloat(pair[1]);
                if (entireHealthData.Stomach.health <= -entireHealthData.Stomach.healthMax / 2)
                    entireHealthData.Stomach.state = PartBodyStat.Unrecoverable;
            }
            if (pair[0] == "HeartHP")
            {
                entireHealthData.Heart.health = UnityBuiltins.parseFloat(pair[1]);
                if (entireHealthData.Heart.health <= -entireHealthData.Heart.healthMax / 2)
                    entireHealthData.Heart.state = PartBodyStat.Unrecoverable;
            }
            if (pair[0] == "leftArmBleeding") entireHealthData.ArmLeft.nowBleeding = UnityBuiltins.parseFloat(pair[1]);
            if (pair[0] == "rightArmBleeding") entireHealthData.ArmRight.nowBleeding = UnityBuiltins.parseFloat(pair[1]);
            if (pair[0] == "leftLegBleeding") entireHealthData.LegLeft.nowBleeding = UnityBuiltins.parseFloat(pair[1]);
            if (pair[0] == "rightLegBleeding") entireHealthData.LegRight.nowBleeding = UnityBuiltins.parseFloat(pair[1]);
            if (pair[0] == "UpBodyBleeding") entireHealthData.BodyUp.nowBleeding = UnityBuiltins.parseFloat(pair[1]);
            if (pair[0] == "DownBodyBleeding") entireHealthData.BodyDown.nowBleeding = UnityBuiltins.parseFloat(pair[1]);
            if (pair[0] == "HeadBleeding") entireHealthData.Head.nowBleeding = UnityBuiltins.parseFloat(pair[1]);
            if (pair[0] == "BrainBleeding") entireHealthData.Brain.nowBleeding = UnityBuiltins.parseFloat(pair[1]);
            if (pair[0] == "ChestBleeding") entireHealthData.Chest.nowBleeding = UnityBuiltins.parseFloat(pair[1]);
            if (pair[0] == "StomachBleeding") entireHealthData.Stomach.nowBleeding = UnityBuiltins.parseFloat(pair[1]);
            if (pair[0] == "HeartBleeding") entireHealthData.Heart.nowBleeding = UnityBuiltins.parseFloat(pair[1]);
            // Sent once per entry, so a string with N entries refreshes damage textures N times.
            BroadcastMessage("UpdateAllDamageTexture");
        }
    }

    public override bool RightHandAlive()
    {
        // Only the exact NoProblem state counts as alive; any other state, not just broken, fails
        // these checks.
        return entireHealthData.ArmRight.state == PartBodyStat.NoProblem;
    }

    public override bool LeftHandAlive()
    {
        return entireHealthData.ArmLeft.state == PartBodyStat.NoProblem;
    }

    public override bool LeftLegAlive()
    {
        return entireHealthData.LegLeft.state == PartBodyStat.NoProblem;
    }

    public override bool RightLegAlive()
    {
        return entireHealthData.LegRight.state == PartBodyStat.NoProblem;
    }

    public override bool InternalAlive()
    {
        // Every internal part must be in the NoProblem state.
        return entireHealthData.BodyUp.state == PartBodyStat.NoProblem
            && entireHealthData.BodyDown.state == PartBodyStat.NoProblem
            && entireHealthData.Chest.state == PartBodyStat.NoProblem
            && entireHealthData.Heart.state == PartBodyStat.NoProblem
            && entireHealthData.Stomach.state == PartBodyStat.NoProblem;
    }

    public override bool RightHandAche()
    {
        return entireHealthData.ArmRight.IsHeavyAche();
    }

    public override bool LeftHandAche()
    {
        return entireHealthData.ArmLeft.IsHeavyAche();
    }

    public override bool LeftLegAche()
    {
        return entireHealthData.LegLeft.IsHeavyAche();
    }

    public override bool RightLegAche()
    {
        return entireHealthData.LegRight.IsHeavyAche();
    }

    public override bool InternalAche()
    {
        // Any one internal part in heavy ache is enough.
        return entireHealthData.BodyUp.IsHeavyAche()
            || entireHealthData.BodyDown.IsHeavyAche()
            || entireHealthData.Chest.IsHeavyAche()
            || entireHealthData.Heart.IsHeavyAche()
            || entireHealthData.Stomach.IsHeavyAche();
    }

    public override bool BothHandAlive()
    {
        return RightHandAlive() && LeftHandAlive();
    }

    public override bool OneHandAlive()
    {
        return RightHandAlive() || LeftHandAlive();
    }

    public override bool BothLegAlive()
    {
        return LeftLegAlive() && RightLegAlive();
    }

    public override bool OneLegAlive()
    {
        return LeftLegAlive() || RightLegAlive();
    }

    public override bool HasUnderBody()
    {
        return !entireHealthData.BodyDown.IsBroken();
    }

    public override void HearBlastSound(float level)
    {
        earSim.StartBuzzing(level);
    }

    public override bool CanStand()
    {
        // Needs one leg in NoProblem, neither leg broken and the lower body in NoProblem; a leg
        // can be non-NoProblem without being broken.
        return OneLegAlive() && !entireHealthData.LegLeft.IsBroken() &&
            !entireHealthData.LegRight.IsBroken() && entireHealthData.BodyDown.state == PartBodyStat.NoProblem;
    }

    public override bool CanFreeLook()
    {
        // Free look works while standing, or with an intact lower body and at least one arm out of
        // action.
        return CanStand() || (HasUnderBody() && !BothHandAlive());
    }

    public override bool DeadlyPain()
    {
        return deadlyAche;
    }

    public override void StartConcussion()
    {
        // Repeated calls during a concussion neither extend the timer nor restart the ragdoll.
        if (!concussion)
        {
            concussion = true;
            // Two integer draws of 15 to 59 each give 30 to 118 seconds.
            concussionRecoverTime = UnityEngine.Random.Range(15, 60) + UnityEngine.Random.Range(15, 60);
            ragdoller.StartRagdoll();
        }
    }

    public override void RecoverConsciousness()
    {
        // Blends out of the ragdoll over 2, as passed to CrossFadeRagdoll.
        if (concussion)
        {
            concussion = false;
            ragdoller.CrossFadeRagdoll(2);
        }
    }

    public override float HowLooksDead()
    {
        if (!isDead)
        {
            // Alive and unconscious or without oxygen gives 1, shock or deadly pain gives 2, and
            // otherwise 1; dead gives 0.
            if (concussion || noO2)
                return 1;
            else if (hemorrhagicShock || DeadlyPain())
                return 2;
            else
                return 1;
        }
        else
            return 0;
    }

    public override float HowLooksAlive()
    {
        if (!isDead)
        {
            // Alive values fall from 3.5 to 1.5 to 0.5 as the condition improves; dead gives 1.
            if (concussion || noO2)
                return 3.5f;
            else if (hemorrhagicShock || DeadlyPain())
                return 1.5f;
            else
                return 0.5f;
        }
        else
            return 1;
    }

    public override FPSSaveData GetSaveData()
    {
        // Copies vitals, status flags and timers, plus a snapshot of the per-part data built from
        // entireHealthData.
        AliceHealthSaveData saveData = new AliceHealthSaveData();
        saveData.isDead = isDead;

        saveData.Stamina = Stamina;
        saveData.bloodAmount = bloodAmount;
        saveData.breathSpeed = breathSpeed;
        saveData.bloodQuality = bloodQuality;
        saveData.bloodO2Rate = bloodO2Rate;
        saveData.o2Quality = o2Quality;
        saveData.heartBeat = heartBeat;

        saveData.hemorrhagicShock = hemorrhagicShock;
        saveData.concussion = concussion;
        saveData.concussionRecoverTime = concussionRecoverTime;

        saveData.lowO2 = lowO2;
        saveData.noO2 = noO2;
        saveData.noO2Time = noO2Time;
        saveData.heartBeatStop = heartBeatStop;

        saveData.heavyBleedTime = heavyBleedTime;
        saveData.hemorrhagicShockTime = hemorrhagicShockTime;
        saveData.currentVisible = currentVisible;
        saveData.entireHealthSaveData = new EntireHealthSaveData(entireHealthData);
        return saveData;
    }

    public override void LoadSaveData(FPSSaveData dat)
    {
        // dat must be an AliceHealthSaveData; the `as` cast yields null for any other type, and
        // the next line would throw.
        AliceHealthSaveData saveData = dat as AliceHealthSaveData;
        isDead = saveData.isDead;

        Stamina = saveData.Stamina;
        bloodAmount = saveData.bloodAmount;
        breathSpeed = saveData.breathSpeed;
        bloodQuality = saveData.bloodQuality;
        bloodO2Rate = saveData.bloodO2Rate;
        o2Quality = saveData.o2Quality;
        heartBeat = saveData.heartBeat;

        hemorrhagicShock = saveData.hemorrhagicShock;
        concussion = saveData.concussion;
        concussionRecoverTime = saveData.concussionRecoverTime;

        lowO2 = saveData.lowO2;
        noO2 = saveData.noO2;
        noO2Time = saveData.noO2Time;
        heartBeatStop = saveData.heartBeatStop;

        heavyBleedTime = saveData.heavyBleedTime;
        hemorrhagicShockTime = saveData.hemorrhagicShockTime;
        currentVisible = saveData.currentVisible;
        entireHealthData.LoadDat(saveData.entireHealthSaveData);

        // Re-sends the same two messages that damage handling sends, so listeners refresh from the
        // loaded state.
        BroadcastMessage("UpdateAllDamageTexture");
        BroadcastMessage("BreakSomePart");
    }
}
