/*
 * Drives a wheeled car each physics step from the generated input class: FixedUpdate copies
 * steering, throttle and brake into fields, then Drive turns them into per-wheel motor torque,
 * brake torque and suspension squat, Stering eases the front wheels toward the input, and
 * EngineSound maps average rpm to pitch. Turbo runs a coroutine that pushes the body through a
 * ConstantForce and drains turboTime, while Drive drains fuel and ends the game through
 * GameManager when it runs out. A layer-19 trigger lowers wheel friction for eight seconds, and a
 * flag stops Drive from overwriting the trails that state sets. Most work is gated by
 * driveEnabled; with it off, all wheels get full brake torque.
 */
using System.Collections;
using System.Collections.Generic;
using NWH.WheelController3D;
using Unity.Mathematics;
using UnityEngine;

public class CarControll : MonoBehaviour
{
    /// <summary>
    /// Filled by GetWheels in Start; wheelsF and wheelsR split the same controllers that
    /// allWheelControllers holds, and CarWeapons reads the first two when the car explodes.
    /// </summary>
    public List<WheelController> wheelsF, wheelsR, allWheelControllers;
    List<Transform> wheelsFModels, wheelsRModels;
    CarsStats carsStats;
    Rigidbody rb;
    CarController inputs;
    ConstantForce constantForce;
    public bool driveEnabled;
    /// <summary>
    /// Assigned from outside; speedometrArrow may be left unset, but SetUiArrows uses the turbo and
    /// fuel arrows without checking.
    /// </summary>
    [HideInInspector]
    public RectTransform speedometrArrow, turboTimerArrow, fuelArrow;
    /// <summary>
    /// Used when fuel runs out, when Drive calls Finish on it.
    /// </summary>
    [HideInInspector]
    public GameManager gameManager;
    public AudioSource engineSound, wheelSound;
    /// <summary>
    /// Pitch is engineStandartPitch at zero rpm and adds the full engineAddPitch when average rpm
    /// equals carsStats.wheelSpeed.
    /// </summary>
    public float engineStandartPitch, engineAddPitch;


    void Awake()
    {
        inputs = new CarController();
        // Turbo reacts only to performed events, while steering, throttle and brake are polled in
        // FixedUpdate.
        inputs.Car.Turbo.performed += c =>
        {
            Turbo(c.ReadValue<float>());
        };
    }
    void Start()
    {
        GetWheels();
        carsStats = GetComponent<CarsStats>();
        rb = GetComponent<Rigidbody>();
        constantForce = GetComponent<ConstantForce>();
        rb.centerOfMass = carsStats.centerOfMass;
    }
    void OnEnable()
    {
        inputs.Car.Enable();
    }
    void OnDisable()
    {
        inputs.Car.Disable();
    }
    /// <summary>
    /// Only controllers named exactly "wheelF" count as front wheels; any other name goes to the
    /// rear lists, and child 0 of each is kept as its model transform.
    /// </summary>
    void GetWheels()
    {
        wheelsF = new List<WheelController>();
        wheelsR = new List<WheelController>();
        allWheelControllers = new List<WheelController>();
        wheelsFModels = new List<Transform>();
        wheelsRModels = new List<Transform>();
        foreach (WheelController w in transform.GetComponentsInChildren<WheelController>())
        {          
            if (w.name == "wheelF")
            {
                wheelsF.Add(w);
                wheelsFModels.Add(w.transform.GetChild(0));
            }
            else
            {
                wheelsR.Add(w);
                wheelsRModels.Add(w.transform.GetChild(0));
            }
            allWheelControllers.Add(w);
        }
    }
    void FixedUpdate()
    {
        // Inputs are read before Drive, so a brake forced inside Drive and a throttle set by Turbo
        // last only until the next step reads the actions again; Drive re-applies full throttle
        // itself while turbo is held.
        SteringDir(inputs.Car.Stering.ReadValue<float>());
        DriveDir(inputs.Car.Drive.ReadValue<float>());
        Break(inputs.Car.Break.ReadValue<float>());
        Drive();
        Stering();
        EngineSound();       
    }
    private void OnTriggerEnter(Collider other)
    {
        // Entering a layer-19 trigger starts or restarts the slippery state.
        if(other.gameObject.layer == 19)
        {
            ActivateWheelsToxicLine(true);
        }
    }
    void ActivateWheelsToxicLine(bool active)
    {
        if (active)
        {
            // A running timer is stopped first, so a second hit restarts the full eight seconds
            // instead of ending early.
            if (toxicWheelLineTimer != null)
            {
                StopCoroutine(toxicWheelLineTimer);
            }
            toxicWheelLineTimer = ToxicWheelLineTimer();
            StartCoroutine(toxicWheelLineTimer);
        }
        foreach (WheelController w in allWheelControllers)
        {
            if (active)
            {
                // Trails follow grounding only at the moment of the switch; friction drops to a
                // fifth of normal in both directions.
                w.lineToxic.emitting = w.isGrounded;
                w.lineBlack.emitting = false;
                w.forwardFriction.forceCoefficient = 0.2f;
                w.forwardFriction.slipCoefficient = 0.2f;
                w.sideFriction.forceCoefficient = 0.2f;
                w.sideFriction.slipCoefficient = 0.2f;
            }
            else
            {
                // Restores friction to 1 and swaps back to the black trail.
                w.lineBlack.emitting = w.isGrounded;
                w.lineToxic.emitting = false;
                w.forwardFriction.forceCoefficient = 1;
                w.forwardFriction.slipCoefficient = 1;
                w.sideFriction.forceCoefficient = 1;
                w.sideFriction.slipCoefficient = 1;
            }
        }
    }
    /// <summary>
    /// While true, Drive leaves lineBlack alone so the slippery state keeps control of the trails.
    /// </summary>
    bool toxicTimerWorking;
    IEnumerator toxicWheelLineTimer;
    System.Collections.IEnumerator ToxicWheelLineTimer()
    {
        toxicTimerWorking = true;
        yield return new WaitForSeconds(8);
        toxicTimerWorking = false;
        ActivateWheelsToxicLine(false);
    }
    /// <summary>
    /// Arrows move 2% of the way to their target per call. The speedometer target is 116 - 166 ×
    /// rpm/400, so 200 rpm aims at 33 degrees and 400 rpm at -50.
    /// </summary>
    void SetUiArrows(float rpm)
    {
        // Reversing reads on the same scale as driving forward.
        if (rpm < 0)
        {
            rpm = -rpm;
        }
        // Zero rpm leaves the speedometer where it is.
        if (speedometrArrow && rpm != 0)
        {
            speedometrArrow.transform.rotation = Quaternion.Euler(0,0, Mathf.LerpAngle(speedometrArrow.transform.localEulerAngles.z, 116 + -166 * (rpm / 400), 0.02f));
        }
        // Turbo and fuel are shown as a share of the last entry in their level arrays; a full
        // share moves the turbo arrow from 65 to -81 and the fuel arrow from 76 to -70.
        turboTimerArrow.transform.rotation = Quaternion.Euler(0, 0, Mathf.LerpAngle(turboTimerArrow.transform.localEulerAngles.z, 65 + -146 * ((carsStats.turboTime)/(carsStats.turboTimeLevels[carsStats.turboTimeLevels.Length - 1])), 0.02f));
        fuelArrow.transform.rotation = Quaternion.Euler(0, 0, Mathf.LerpAngle(fuelArrow.transform.localEulerAngles.z, 76 + -146 * ((carsStats.fuel) / (carsStats.fuelLevels[carsStats.fuelLevels.Length - 1])), 0.02f));
    }

    private float tempTurbo;
    private float tempDriveDir;
    private float TempBreak;
    private float tempBreakTorque;   
    bool ground;
    /// <summary>
    /// Average wheel rpm set by Drive each step; TurboTimer and EngineSound read it.
    /// </summary>
    public float tempRpm;
    /// <summary>
    /// Grows by 0.01 in each physics step in which no wheel touches the ground, and is not reset
    /// here.
    /// </summary>
    public float airTime;
    /// <summary>
    /// Only a value of exactly 1 starts turbo, and only while driving is enabled. The enumerator
    /// is created once and reused, so stopping and then starting resumes it rather than
    /// restarting.
    /// </summary>
    public void Turbo(float turbo)
    {
        // Stored so Drive can force full throttle while the turbo input stays held.
        tempTurbo = turbo;
        if (turboTimer == null)
        {
            turboTimer = TurboTimer();           
        }
        if (turbo == 1 && driveEnabled)
        {
            StartCoroutine(turboTimer);
            TurboParticle(true);
            DriveDir(1);
        }
        else
        {
            // Any value other than 1, or disabled driving, clears the push at once and drops
            // throttle to zero.
            StopCoroutine(turboTimer);
            constantForce.relativeForce = new Vector3(0, 0, 0);
            DriveDir(0);
            TurboParticle(false);
        }
    }
    IEnumerator turboTimer;
    /// <summary>
    /// Every 0.1 s this spends 0.1 of turboTime, until it runs out or driving is disabled. It
    /// pushes only while average rpm is below 1.3 × wheelSpeed; for example, a wheelSpeed of 300
    /// cuts the push at 390 rpm.
    /// </summary>
    System.Collections.IEnumerator TurboTimer()
    {
        while (carsStats.turboTime > 0 && driveEnabled)
        {
            yield return new WaitForSeconds(0.1f);           
            if (tempRpm < carsStats.wheelSpeed * 1.3f)
            {
                constantForce.relativeForce = new Vector3(0, 0, carsStats.turboSpeed);              
            }
            else
            {
                constantForce.relativeForce = new Vector3(0, 0, 0);            
            }
            carsStats.turboTime -= 0.1f;
        }
        // Reached when turboTime runs out or driving stops; clears the push, particles and
        // throttle as a release does.
        constantForce.relativeForce = new Vector3(0, 0, 0);
        TurboParticle(false);
        DriveDir(0);
        yield return null;
    }
    void TurboParticle(bool emiting)
    {
        if (emiting)
        {
            // Play(true) also starts child systems; stopping only turns off emission, so particles
            // already emitted finish.
            foreach (ParticleSystem p in carsStats.turboParticle)
            {
                p.Play(true);
                p.enableEmission = true;
            }
        }
        else
        {
            foreach (ParticleSystem p in carsStats.turboParticle)
            {
                p.enableEmission = false;
            }
        }
    }


    /// <summary>
    /// These setters only store values; Drive and Stering apply them in FixedUpdate.
    /// </summary>
    public void SteringDir(float stering)
    {
        tempSteringDir = stering;
    }
    public void DriveDir(float dir)
    {
        tempDriveDir = dir;
    }
    public void Break(float carBreak)
    {
        TempBreak = carBreak;
    }
    /// <summary>
    /// Averages controller speed over all wheels; with no wheels the float division 0/0 gives NaN.
    /// </summary>
    public float GetSpeed()
    {
        float speed = 0;
        foreach (WheelController w in wheelsF)
        {
            speed += w.speed;
        }
        foreach (WheelController w in wheelsR)
        {
            speed += w.speed;
        }
        return speed / (wheelsF.Count + wheelsR.Count);
    }
    public void EngineSound()
    {
        if (driveEnabled)
        {
            // For example, a standard pitch of 1, an added pitch of 0.5 and rpm at half of
            // wheelSpeed give 1.25.
            engineSound.pitch = engineStandartPitch + engineAddPitch * (tempRpm / carsStats.wheelSpeed);
        }
        else
        {
            // The AudioSource component is disabled, and nothing here turns it back on.
            engineSound.enabled = false;
        }
    }
    public void Drive()
    {
        if (driveEnabled)
        {
            // A held turbo overrides the throttle input with full forward.
            if(tempTurbo > 0)
            {
                tempDriveDir = 1;
            }
            // Running dry disables driving and reports FuelLow, but the rest of this step still
            // runs.
            if(carsStats.fuel < 0)
            {
                driveEnabled = false;
                gameManager.Finish(GameManager.GameEndState.FuelLow);
            }
            ground = false;
            tempRpm = 0;
            foreach (WheelController w in wheelsF)
            {
                if (w.isGrounded)
                {
                    ground = true;
                }
                tempRpm += w.rpm;
                // Torque is cut once a wheel reaches wheelSpeed rpm, and wheelDriveF sets the
                // front share of wheelTorque; reversing wheels have negative rpm, so this check
                // never cuts reverse torque.
                if (w.rpm < carsStats.wheelSpeed)
                {
                    w.motorTorque = carsStats.wheelTorque * carsStats.wheelDriveF * tempDriveDir;
                }
                else
                {
                    w.motorTorque = 0;
                }

                // Sideways slip above 5 shows the skid trail unless the slippery state owns the
                // trails, and above 8 starts the squeal if it is not already playing.
                if (math.abs(w.sideFriction.speed) > 5)
                {
                    if (toxicTimerWorking == false)
                    {                       
                        w.lineBlack.emitting = true;
                    }
                    if (wheelSound.isPlaying == false && math.abs(w.sideFriction.speed) > 8)
                    {
                        wheelSound.Play();
                    }
                }
                else
                {                    
                    if (toxicTimerWorking == false)
                    {                        
                        w.lineBlack.emitting = false;
                    }
                }
            }
            // Rear wheels follow the same rules, using the wheelDriveR share.
            foreach (WheelController w in wheelsR)
            {
                if (w.isGrounded)
                {
                    ground = true;
                }
                tempRpm += w.rpm;
                if (w.rpm < carsStats.wheelSpeed)
                {
                    w.motorTorque = carsStats.wheelTorque * carsStats.wheelDriveR * tempDriveDir;
                }
                else
                {
                    w.motorTorque = 0;
                }
                if (math.abs(w.sideFriction.speed) > 5)
                {
                    if (toxicTimerWorking == false)
                    {                      
                        w.lineBlack.emitting = true;
                    }
                    if (wheelSound.isPlaying == false && math.abs(w.sideFriction.speed) > 8)
                    {
                        wheelSound.Play();
                    }
                }
                else
                {                  
                    if (toxicTimerWorking == false)
                    {                       
                        w.lineBlack.emitting = false;
                    }
                }
            }
            if (!ground)
            {
                airTime += 0.01f;
            }
            // Any throttle, forward or reverse, burns 0.01 fuel per step; braking alone does not.
            if(tempDriveDir != 0)
            {
                carsStats.fuel -= 0.01f;
            }
            // The compound assignment stores the average back into tempRpm for TurboTimer and
            // EngineSound; for example, four wheels at 100, 100, 120 and 120 rpm give 110.
            SetUiArrows(tempRpm /= wheelsF.Count + wheelsR.Count);
            // Throttle against the current front-wheel spin, beyond 3 in angular velocity, becomes
            // a full brake for this step.
            if (tempDriveDir < 0 && wheelsF[0].angularVelocity > 3)
            {
                TempBreak = 1;
            }
            else if(tempDriveDir > 0 && wheelsF[0].angularVelocity < -3)
            {
                TempBreak = 1;
            }
            // Coasting applies a quarter of the brake torque and braking applies full torque.
            // Partial brake values give none, and only the rear wheels are braked here; the front
            // wheels are released.
            if (tempDriveDir == 0 && TempBreak == 0)
            {
                tempBreakTorque = carsStats.wheelBreakTorque / 4;
            }
            else if (TempBreak == 1)
            {               
                tempBreakTorque = carsStats.wheelBreakTorque;
            }
            else
            {
                tempBreakTorque = 0;
            }
            foreach (WheelController w in wheelsF)
            {
                w.brakeTorque = 0;
            }
            foreach (WheelController w in wheelsR)
            {
                w.brakeTorque = tempBreakTorque;
            }           
            // Squat is -1 while braking; otherwise it rises with each wheel's rpm, for example 0
            // at 400 rpm and 1 at 800 rpm.
            if (TempBreak == 1)
            {
                foreach (WheelController w in wheelsF)
                {
                    w.squat = -1;
                }
                foreach (WheelController w in wheelsR)
                {
                    w.squat = -1;
                }
            }
            else
            {
                foreach (WheelController w in wheelsF)
                {
                    w.squat = -1f + 2.5f * w.rpm / 1000;
                }
                foreach (WheelController w in wheelsR)
                {
                    w.squat = -1 + 2.5f * w.rpm / 1000;
                }
            }
        }
        else
        {
            // With driving off, every wheel gets full brake torque each step.
            foreach (WheelController w in wheelsF)
            {
                w.brakeTorque = carsStats.wheelBreakTorque;
            }
            foreach (WheelController w in wheelsR)
            {
                w.brakeTorque = carsStats.wheelBreakTorque;
            }
        }
    }
    /// <summary>
    /// tempStering is the eased steering value carried from step to step.
    /// </summary>
    float tempSteringDir, tempStering;
    public void Stering()
    {
        if (driveEnabled)
        {
            // Moves a steringSpeed fraction of the way to the input each step; with 0.1 and an
            // input of 1 it goes 0, 0.1, 0.19.
            tempStering = math.lerp(tempStering, tempSteringDir, carsStats.steringSpeed);
            // Releasing the input snaps the wheels straight at once instead of easing back.
            if(tempSteringDir == 0)
            {
                tempStering = 0;
            }
            foreach (WheelController w in wheelsF)
            {
                // Only the front wheels steer, reaching wheelSteringAngle at full input.
                w.steerAngle = carsStats.wheelSteringAngle * (tempStering);
            }
        }
    }
}
