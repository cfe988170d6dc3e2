/*
 * Flies the player plane. Start loads saved best times and keeps the Rigidbody kinematic until the
 * first Pitch press calls StartLevel. Each Update reads Pitch and Space input to apply pitch
 * torque, fuel-burning thrust, or a roll torque whose sign follows rotState, then adds lift and
 * drag and refreshes the HUD text and indicator transforms. Fuel pickups, collisions and an
 * outside call to WinLevel change fuelLeft, the flight state and the saved best time through
 * GameManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

public class Airplane : MonoBehaviour
{

    public float thrustSpeed = 1;
    public float liftStrength = 1;
    public float rotateSpeed = 1;
    [Space]
    public float fuelRate = 3;
    [Space]
    public Transform levelVector;
    public Transform velocityVector;
    public Transform fuelVector;
    public Renderer rotRender;

    public MoveEffect thrust;
    public MoveEffect thrustF;
    public MoveEffect hurt;
    public MoveEffect wind;
    public AudioSource stateSound;

    [Space]
    public UnityEvent OnStart;
    public UnityEvent OnWin;
    public Text textSpeed;
    public Text textHeight;
    public Text textFuel;
    public Text textTimer;

    public GameObject restartText;
    public Text textStats;

    [Space]
    public Transform fuelParent;

    /// <summary>
    /// Flight time shown on the HUD and submitted as the score; it advances only while the body is
    /// non-kinematic and the level is not won.
    /// </summary>
    private float timer = 0;
    /// <summary>
    /// Seconds since the start or the last Space press, with 2 added per pickup; it scales thrust
    /// and ramps roll torque in.
    /// </summary>
    private float waitStart = 0;

    bool started = false;
    bool win = false;
    /// <summary>
    /// Picks the roll sign in Update (1 gives +2 on z, 0 gives -2), the wings entry and the
    /// rotRender pose; NextState toggles it between 0 and 1.
    /// </summary>
    int rotState = 0;
    public MoveEffect[] wings = new MoveEffect[2];
    private float fuelLeft = 100;
    bool paused;

    [System.NonSerialized]
    public Rigidbody rb;


    public void ReloadScene()
    {
        // timeScale survives a scene load, so reloading while paused would otherwise leave time
        // stopped.
        Time.timeScale = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    void Start()
    {
        GameManager.Load();
        SetStatsText();

        rb = GetComponent<Rigidbody>();
        rb.isKinematic = true;
    }

    void Update()
    {
        if(win || started)
        {
            if (Input.GetKeyDown(KeyCode.R))
            {
                ReloadScene();
            }
        }
        // After a win, only the thrust effect is switched off; all flight input and physics are
        // skipped.
        if(win)
        {
            if(thrust && thrust.GetActive())
            {
                thrust.Activate(false);
            }
            return;
        }

        if(Input.GetKeyDown(KeyCode.P))
        {
            Pause();
        }
        // The return comes after the P check, so P can still unpause.
        if (paused)
            return;

        Vector3 rotation = Vector3.zero;

        if (!rb.isKinematic && !win)
        {
            timer += Time.deltaTime;
        }
        waitStart += Time.deltaTime;

        rotation.z = (rotState == 1 ? 2 : -2);

        if (!started && Input.GetButtonDown("Pitch"))
        {
            StartLevel();
        }

        if (Input.GetButton("Pitch") && started)
        {
            Rotate(new Vector3(-2, 0, 0));
        }

        // Thrust ends on Space release, or when thrust is flagged active without Space held more
        // than 1 s after the last press; NextState(false) then turns the current wing effect back
        // on if it is off.
        if ((Input.GetKeyUp(KeyCode.Space) || (thrust.GetActive() && (!Input.GetKey(KeyCode.Space) && waitStart > 1))) && started)
        {
            if(started && !win)
            {
                if (thrust)
                    thrust.Activate(false);

                NextState(false);
            }
        }
        // Holding Space thrusts; otherwise, once flying, the wind effect stops and roll torque
        // applies.
        if (Input.GetKey(KeyCode.Space) && started)
        {
            Thrust();
        }
        else if (!rb.isKinematic)
        {
            if (wind && wind.GetActive())
                wind.Activate(false);

            Rotate(rotation);
        }
        // A fresh press resets waitStart, adds a 12x burst on top of this frame's thrust and flips
        // the roll direction.
        if (Input.GetKeyDown(KeyCode.Space) && started)
        {
            waitStart = 0;
            Thrust(12);
            NextState();
        }

        // Lift runs on every unpaused frame, including before the start while the body is
        // kinematic.
        Lift();
        
        UpdateUI();
        UpdateVectors();
    }


    void OnTriggerEnter(Collider other)
    {
        if(other.transform.tag == "Pickup")
        {
            if(other.GetComponent<Fuel>())
                FuelGet(other.GetComponent<Fuel>());
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // Only the first contact normal is used as the knock-back direction.
        Hurt(collision.GetContact(0).normal);
    }

    void Hurt(Vector3 back)
    {
        hurt.PlayOnce(20);
        // fuelLeft can go below 0 here; the next Thrust call resets it to 0.
        fuelLeft -= 2;

        rb.AddForce((back - transform.forward) * thrustSpeed/5, ForceMode.Impulse);
    }

    public void FuelGet(Fuel fuel)
    {
        // Super fuel snaps the plane to the pickup's pose with zero velocity before a 200x burst;
        // normal fuel gives 50x. Both bursts come before the fuel is added, so with an empty tank
        // they are skipped.
        if (fuel.superFuel)
        {
            rb.velocity = Vector3.zero;
            transform.rotation = fuel.transform.rotation;
            transform.position = fuel.transform.position;
            Thrust(200);
        }
        else
        {
            Thrust(50);
        }

        fuel.Get();
        thrustF.PlayOnce(30);
        fuelLeft += fuel.fuelAmount;
        // Raising waitStart delays the automatic thrust cutoff and boosts the thrust ramp.
        waitStart += 2;

        // For example, 98 plus a fuelAmount of 5 is capped to 100.
        if (fuelLeft > 100)
            fuelLeft = 100;
    }

    /// <summary>
    /// Returns the offset to the nearest Fuel under fuelParent that is within 500 units, or
    /// Vector3.zero if none is. Zero also marks that nothing has been found yet.
    /// </summary>
    Vector3 ClosestFuel()
    {
        Vector3 closest = Vector3.zero;

        foreach(Fuel fuel in fuelParent.GetComponentsInChildren<Fuel>())
        {
            Vector3 dir = fuel.transform.position - transform.position;

            if(dir.magnitude < closest.magnitude || closest == Vector3.zero)
            {
                if(dir.magnitude < 500)
                    closest = dir;
            }
        }

        return closest;
    }

    void Pause()
    {
        paused = !paused;
        if (paused)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    void StartLevel()
    {
        rb.isKinematic = false;
        started = true;
        waitStart = 0;
        // Turns on the wing effect for the current rotState before OnStart fires.
        wings[rotState].Activate(true);

        OnStart.Invoke();
    }

    public void WinLevel()
    {
        rb.isKinematic = true;

        win = true;
        OnWin.Invoke();

        // Stores timer as this build index's best if it beats the saved time.
        bool isNew = GameManager.AddNewBest(SceneManager.GetActiveScene().buildIndex, timer);
        SetStatsText(isNew);
    }

    void SetStatsText(bool isNew = false)
    {
        int stage = SceneManager.GetActiveScene().buildIndex;
        if (textStats)
        {
            // A negative saved time means there is no best yet, so the Best line is left out.
            string statText =  GameManager.GetTime(stage) < 0 ? "" : ("Best\t-\t" + FormatTime(GameManager.GetTime(stage)) + "\n");
            textStats.text = "Time\t-\t" + FormatTime(timer) + "\n" + statText + (isNew ? "NEW BEST SCORE!" : "");
        }
    }

    static string FormatTime(float t)
    {
        // Gives minutes:seconds with the fraction dropped, so 125.7 becomes 02:05.
        return ((int)t / 60).ToString("00") + ":" + ((int)t % 60).ToString("00");
    }

    void Thrust(float m = 1)
    {
     
        // At fuelRate 3, a full tank of 100 lasts about 33 s of thrust. An empty tank shows
        // restartText and applies no force.
        fuelLeft -= fuelRate * Time.deltaTime;
        if(fuelLeft <= 0)
        {
            if(thrust && thrust.GetActive())
                thrust.Activate(false);

            if(restartText)
                restartText.SetActive(true);

            fuelLeft = 0;
            return;
        }

        // Thrusting switches off both wing effects.
        if (wings[1])
        {
            if (wings[1].GetActive() || wings[0].GetActive())
            {
                wings[1].Activate(false);
                wings[0].Activate(false);
            }
        }

        
        if (thrust && !thrust.GetActive())
            thrust.Activate(true);
        thrust.SetPitch(rb.velocity.magnitude);

        if (wind && !wind.GetActive())
            wind.Activate(true);

        // The factor grows with waitStart from thrustSpeed to twice it. With thrustSpeed 1 and
        // waitStart 5 it is 1 + 0.5 = 1.5, and it reaches the cap of 2 at 10 s. m scales the
        // bursts.
        rb.AddForce(transform.forward * Mathf.Clamp(thrustSpeed +  waitStart*(thrustSpeed/10), thrustSpeed, thrustSpeed*2) * Time.deltaTime * 10 * m);
  
        // Velocity minus its projection on forward (sideslip); above 10 in magnitude it is damped.
        Vector3 sideslip = rb.velocity - transform.forward * Vector3.Dot(rb.velocity, transform.forward);
        if(sideslip.magnitude > 10)
            rb.AddForce(-sideslip * 3 * Time.deltaTime);
    }

    void Lift()
    {

        Vector3 relativeAirflowDir = transform.InverseTransformDirection(rb.velocity);
        // The angle of attack is the atan2 of local downward airflow against local forward
        // airflow.
        float atanAoA = Mathf.Atan2(-relativeAirflowDir.y, relativeAirflowDir.z);


        float span = 10;
        float chordLength = span * 2;

        // With span 10 and chord 20, the aspect ratio is 100 / 20 = 5.
        float aspectRatio = span * span / chordLength;


        // This gives AoA * 5/7 * 2π, about 4.49 times the angle in radians; induced drag is its
        // square over 5π.
        float finalAoA = atanAoA * (aspectRatio / (aspectRatio + 2)) * 2 * Mathf.PI;
        float inducedDrag = finalAoA * finalAoA / (aspectRatio * Mathf.PI);


        // This is 0.635 * v² * chord, so at 40 m/s it is 1600 * 0.635 * 20 = 20320.
        float dynamicPressure = rb.velocity.sqrMagnitude * 1.27f * .5f * chordLength;

        float liftForceMagnitude = finalAoA * dynamicPressure;
        float dragForceMagnitude = (0.021f+inducedDrag) * dynamicPressure;



        // Lift acts perpendicular to both velocity and the wing axis, and drag opposes velocity.
        Vector3 liftDirection = Vector3.Cross(rb.velocity.normalized, transform.right);
        Vector3 liftForce = liftDirection * liftForceMagnitude - rb.velocity.normalized * dragForceMagnitude;
        rb.AddForce(liftForce * liftStrength * Time.deltaTime);
    }

    void Rotate(Vector3 eulers)
    {
        eulers = transform.TransformDirection(eulers);
        // Clamp01(waitStart*5) fades the torque in over 0.2 s after each waitStart reset.
        rb.AddTorque(eulers * rotateSpeed * Time.deltaTime * 10 * Mathf.Clamp01(waitStart*5));
    }



    void NextState(bool inc = true)
    {
        // With inc, it plays the state sound, toggles rotState, and switches off the new and
        // previous wing effects if the new one is inactive. Without inc, it only reactivates the
        // current wing effect.
        int last = rotState;
        if(inc)
        {
            stateSound.PlayOneShot(stateSound.clip);
            rotState++;
            if (rotState > 1)
            {
                rotState = 0;
            }
        }
        if (wings[rotState] && !wings[rotState].GetActive())
        {
            if (inc)
            {
                wings[rotState].Activate(false);
                wings[last].Activate(false);
            }
            else
            {
                wings[last].Activate(true);
            }
        }
    }

    void UpdateUI()
    {
        if(textTimer)
        {
            textTimer.text = FormatTime(timer);
        }
        if (textSpeed)
        {
            float val = rb.velocity.magnitude;
            textSpeed.text = val.ToString("F2") + " m/s";
            textSpeed.color = val > 40 ? Color.green : Color.yellow;
        }
        if(textHeight)
        {
            textHeight.text = transform.position.y.ToString("F2") + " m";
        }
        if (textFuel)
        {
            textFuel.text = fuelLeft.ToString("F0") + " %";
            // Fuel text is green above 50, yellow above 20 and red otherwise.
            textFuel.color = fuelLeft > 50 ? Color.green : fuelLeft > 20 ? Color.yellow : Color.red;
        }
    }

    void UpdateVectors()
    {
        Vector3 fuelOffset = ClosestFuel();

        Vector3 f = transform.forward;
        // Forward flattened onto the horizontal plane drives the level indicator.
        f.y = 0;

        if (levelVector)
        {
            levelVector.LookAt(levelVector.position + f * 10, Vector3.up);
        }

        if (velocityVector)
        {
            velocityVector.LookAt(velocityVector.position + rb.velocity.normalized * 10, transform.up);
        }

        // The fuel arrow shows only when ClosestFuel found a pickup in range.
        if (fuelVector && fuelOffset != Vector3.zero)
        {
            if (!fuelVector.gameObject.activeSelf)
                fuelVector.gameObject.SetActive(true);
            fuelVector.LookAt(fuelVector.position + fuelOffset * 10, transform.up);
        }
        else
        {
            if (fuelVector)
                fuelVector.gameObject.SetActive(false);
        }

        if (rotRender)
        {
            Vector3 rForward = transform.forward;
            Color c = Color.red;

            // rotState 0 points the indicator backward and 1 points it forward; any other value
            // would turn it blue.
            switch (rotState)
            {
                case 0:
                    rForward = -transform.forward;
                    break;
                case 1:
                    rForward = transform.forward;
                    break;
                default:
                    rForward = transform.forward;
                    c = Color.blue;
                    break;
            }

            rotRender.transform.rotation = Quaternion.LookRotation(rForward, transform.up - transform.forward * .1f);            
            rotRender.sharedMaterial.color = c;
        }

    }
}
