/*
 * Drives an excavator's joints from ControlFreak2 input and runs a level-specific load-and-drop
 * mission on top of it. FixedUpdate turns the body, boom, arm and hand within their limits, and
 * how far the hand is opened or closed sets the pickNow and dropNow flags. Trigger and collision
 * callbacks use pickNow to load sand or attach an object. Closing the hand past the drop angle
 * calls DropObject, which advances ProgressBar. ProgressBar tweens the UI fill and, depending on
 * Preferences.Instance.Level, ends the level or hands over to the water tank, the mixture filler
 * or the loader.
 */
using ControlFreak2;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ExcavatorControl1 : MonoBehaviour
{
    [Header("Basic Excvator Controlls")]
    public Transform body;
    public Transform lBow;
    public Transform arm;
    public Transform hand;
    public float minBody;
    public float maxBody;
    public float minLBow;
    public float maxLBow;
    public float minArm;
    public float maxArm;
    public float minHand;
    public float maxHand;
    /// <summary>
    /// FixedUpdate acts on each state only when it is 1 or -1; any other value leaves that joint
    /// still.
    /// </summary>
    public int StateBody;
    public int StateLBow;
    public int StateArm;
    public int StateHand;
    public GameObject sand, sandInhand;
    public GameObject handObject;
    public GameObject sandParticles;

    [Header("Hand Controlls")]

    [Header("Switch To Mixture")]
    public bool pickNow;
    public bool dropNow, picked, throwSand;
    /// <summary>
    /// Starts at 0 and is set to 1 by StopDropping; it chooses which tween target the pick and drop
    /// steps use.
    /// </summary>
    public int attempt;
    public GameObject missionPanel, panelChild;
    public GameObject pickObject;
    public Transform objPosition;
    public Material redTrans, greenTran;
    public GameObject rainParitcles;
    public GameObject progressBar;
    public Text progressCount;
    public Image fillImage;
    public GameObject level3UpcomingObjects, level6UpcomingObj, uperFillerParticles, uperUpcomingPart;
    public GameObject newCamTarget;
    private int randomNumber;
    private float angle;
    /// <summary>
    /// Set to 2 in Start, so each ProgressBar call adds 50 percent.
    /// </summary>
    private int totalObjects;
    private float percentage;
    private int currCount;
    /// <summary>
    /// The last collider named Box that the hand entered or left; FillingFiller destroys it.
    /// </summary>
    private GameObject myBox;
    public GameObject waterTank, tankPosition, extraExcvators, arrows, DownGoing, parentOfDrop, newCatTargetMixture, mixturFillingParticles;
    public GameObject btnLoadMixture, mixture, excvatorFreak;

    [Header("Switch to Loader")]
    public GameObject loader;
    public GameObject laoderControlls;
    public GameObject level17Objects;
    public GameObject level17Arrows;
    public GameObject animatObject;


    void Start()
    {
        // The int overload of Range excludes 4, so rain starts in one run out of four.
        randomNumber = Random.Range(0, 4);
        if (randomNumber == 3)
        {
            rainParitcles.SetActive(true);
        }
        if (Preferences.Instance.Level == 3 || Preferences.Instance.Level == 6 ||
            Preferences.Instance.Level == 15 || Preferences.Instance.Level == 17)
        {
            progressBar.SetActive(true);
        }
        // totalObjects is still 0 here, so currCount starts at 0, and 0 / 2 in integer division
        // leaves the bar at 0%.
        currCount = totalObjects;
        totalObjects = 2;
        percentage = currCount / totalObjects;
        progressCount.text = percentage + "%";
        fillImage.fillAmount = (percentage / 100.0f);
    }

    // Update is called once per frame
    void Update()
    {
        // The cast truncates toward zero, so only a fully pushed axis gives a state that
        // FixedUpdate acts on; 0.9 becomes 0.
        StateBody = (int)(CF2Input.GetAxis("StateBody"));
        StateLBow = (int)(CF2Input.GetAxis("StateLBow"));
    }
    /// <summary>
    /// Lets each sand drop count once: DropObject clears it, and a new pick in OnTriggerStay sets
    /// it again.
    /// </summary>
    bool check = true;
    public void ProgressBar()
    {
        currCount++;
        // With totalObjects at 2, the first call gives 1 / 2 * 100 = 50 and the second gives 100;
        // the float cast avoids integer division.
        percentage = (float)currCount / totalObjects * 100.0f;
        progressCount.text = percentage.ToString();
        bool checkedOnce = false;
        // Tweens the fill over two seconds, and each step rewrites the label with the whole
        // percent the bar shows.
        fillImage.DOFillAmount((percentage / 100.0f), 2f).OnUpdate(() =>
        {
            progressCount.text = ((int)(fillImage.fillAmount * 100.0f)).ToString() + "%";
            // percentage already holds the target value, so these checks run once, on the first
            // tween step.
            if (checkedOnce)
                return;
            checkedOnce = true;
            if (percentage >= 100f)
            {
                if (Preferences.Instance.Level == 6)
                {
                    StartCoroutine(WaitToFillFillingFiller());
                }
                else if (Preferences.Instance.Level == 15)
                {
                    SwitchToWaterTank();
                }
                else if (Preferences.Instance.Level == 17)
                {

                }
                else
                {
                    FindObjectOfType<GameManager>().LevelComplete();
                }
            }
            // On level 17 the second drop reaches 100, which passes 70 and hands control to the
            // loader; the first drop, at 50, does not.
            if (percentage >= 70f && Preferences.Instance.Level == 17)
            {
                print("Switch to Loader");
                SwitchToLoader();
            }
        }).WaitForCompletion();
    }
    /// <summary>
    /// Waits as long as the two-second bar tween before the filler starts.
    /// </summary>
    IEnumerator WaitToFillFillingFiller()
    {
        yield return new WaitForSeconds(2f);
        FillingFiller();
    }
    /// <summary>
    /// Places the water tank at its marker and shows the arrows, then deactivates this excavator's
    /// own object.
    /// </summary>
    void SwitchToWaterTank()
    {
        waterTank.SetActive(true);
        extraExcvators.SetActive(false);

        arrows.SetActive(true);
        excvatorFreak.SetActive(false);
        waterTank.transform.position = tankPosition.transform.position;
        waterTank.transform.rotation = tankPosition.transform.rotation;
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Runs every physics step while overlapping, so clearing pickNow makes a pick happen once per
    /// opening of the hand.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (pickNow)
        {
            if (other.gameObject.tag == "PickAble")
            {
                if (Preferences.Instance.Level == 3 || Preferences.Instance.Level == 6 || Preferences.Instance.Level == 15)
                {
                    // attempt picks the growth for the first load versus later loads: level 15
                    // lowers DownGoing to -2.22 and then -4.22, and the other levels scale the
                    // touched pile to 3.3 and then 2.5.
                    if (attempt == 0)
                    {
                        if (Preferences.Instance.Level == 15)
                        {
                            DownGoing.transform.DOLocalMoveY(-2.22f, 0.5f, false);
                        }
                        else
                        {
                            other.gameObject.transform.DOScale(3.3f, 0.5f);
                        }
                    }
                    else
                    {
                        if (Preferences.Instance.Level == 15)
                        {
                            DownGoing.transform.DOLocalMoveY(-4.22f, 0.5f, false);
                        }
                        else
                        {
                            other.gameObject.transform.DOScale(2.5f, 0.5f);
                        }
                    }
                }
                sandInhand.SetActive(true);
                picked = true;
                pickNow = false;
                // Re-arms the gate so the drop of this load can count on the progress bar.
                check = true;
            }
        }
        // Being inside the Box turns it green and allows a sand drop; OnTriggerExit turns it red
        // and forbids the drop again.
        if (other.gameObject.name == "Box")
        {
            myBox = other.gameObject;
            other.gameObject.GetComponent<MeshRenderer>().material = greenTran;
            throwSand = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.name == "Box")
        {
            myBox = other.gameObject;

            other.gameObject.GetComponent<MeshRenderer>().material = redTrans;
            throwSand = false;
        }
    }
    private void OnCollisionEnter(Collision other)
    {
        if (pickNow)
        {
            if (other.gameObject.tag == "PickAble")
            {
                // Removing the Rigidbody and disabling the collider keep physics from pulling the
                // object out of the hand once it is parented and snapped to objPosition.
                Destroy(other.gameObject.GetComponent<Rigidbody>());
                pickObject = other.gameObject;
                other.gameObject.GetComponent<BoxCollider>().enabled = false;
                other.gameObject.transform.parent = handObject.transform;
                other.gameObject.transform.position = objPosition.transform.position;

                picked = true;
            }
        }

    }
    /// <summary>
    /// Called every physics step while the hand is closed to -50 degrees or less, so each branch
    /// guards against running more than once.
    /// </summary>
    private void DropObject()
    {
        if (dropNow)
        {
            if (attempt == 0 || attempt == 1)
            {
                if (picked)
                {
                    if (throwSand && !(Preferences.Instance.Level == 17))
                    {
                        sandInhand.SetActive(false);
                        sandParticles.SetActive(true);
                        if (attempt == 0)
                        {
                            if (Preferences.Instance.Level == 3)
                            {
                                level3UpcomingObjects.transform.DOLocalMoveY(2.02f, 0.4f, false);
                            }
                            else if (Preferences.Instance.Level == 6)
                            {
                                level6UpcomingObj.SetActive(true);
                                level6UpcomingObj.transform.DOScaleY(1.123588f, 0.4f);
                            }
                        }
                        else
                        {
                            if (Preferences.Instance.Level == 3)
                            {
                                level3UpcomingObjects.transform.DOLocalMoveY(2.56f, 0.4f, false);
                            }
                            else if (Preferences.Instance.Level == 6)
                            {
                                level6UpcomingObj.transform.DOScaleY(1.929012f, 0.4f);
                            }
                        }
                        // Without this gate the repeated calls would count one drop many times;
                        // StopDropping later clears picked and sets attempt to 1.
                        if (check)
                        {
                            StartCoroutine(StopDropping());
                            check = false;
                            ProgressBar();
                        }
                    }
                }
            }
            // Level 17 carries objects instead of sand, so the Box and throwSand play no part
            // here.
            if (Preferences.Instance.Level == 17)
            {
                // Only an object that the collision put in the hand is dropped, and only once.
                if (picked && pickObject != null)
                {
                    picked = false;
                    // Restoring the Rigidbody and collider lets the object fall, and the untagging
                    // below keeps the hand from picking it up again.
                    pickObject.AddComponent<Rigidbody>();
                    pickObject.GetComponent<BoxCollider>().enabled = true;
                    ProgressBar();
                    pickObject.transform.parent = parentOfDrop.transform;
                    pickObject.tag = "Untagged";
                    pickObject = null;
                }
            }
        }
    }
    /// <summary>
    /// Destroys the last box the hand touched. Over eight seconds it shrinks the lower pile back to
    /// 1.123588 while the upper part grows, and when that ends it hides the controls and shows the
    /// load mixture button.
    /// </summary>
    void FillingFiller()
    {
        Destroy(myBox.gameObject);
        uperFillerParticles.SetActive(true);
        uperUpcomingPart.SetActive(true);
        level6UpcomingObj.transform.DOScaleY(1.123588f, 8f);
        uperUpcomingPart.transform.DOScaleY(2.969167f, 8f).OnComplete(() =>
        {
            level6UpcomingObj.SetActive(false);
            uperFillerParticles.SetActive(false);
            excvatorFreak.SetActive(false);
            btnLoadMixture.SetActive(true);
        });
    }
    /// <summary>
    /// Hides the upper part at once and lets the filling particles play for eight seconds before
    /// WaitToFillMixture completes the level.
    /// </summary>
    public void FillMixture()
    {
        mixturFillingParticles.SetActive(true);
        StartCoroutine(WaitToFillMixture());

        uperUpcomingPart.SetActive(false);
    }
    IEnumerator WaitToFillMixture()
    {
        yield return new WaitForSeconds(8f);
        mixturFillingParticles.SetActive(false);
        FindObjectOfType<GameManager>().LevelComplete();
    }
    /// <summary>
    /// Runs two seconds after a counted drop: it stops the sand stream, empties the hand and moves
    /// on to the second attempt.
    /// </summary>
    IEnumerator StopDropping()
    {
        yield return new WaitForSeconds(2f);
        sandParticles.SetActive(false);
        picked = false;
        attempt = 1;
    }
    /// <summary>
    /// Moves driving control from this vehicle's RCC controller to the loader's and swaps in the
    /// loader controls and level 17 guides.
    /// </summary>
    public void SwitchToLoader()
    {
        this.gameObject.GetComponent<RCC_CarControllerV3>().canControl = false;
        loader.GetComponent<RCC_CarControllerV3>().canControl = true;
        excvatorFreak.SetActive(false);
        laoderControlls.SetActive(true);
        level17Arrows.SetActive(true);
        level17Objects.SetActive(true);
        animatObject.SetActive(false);
    }
    private void FixedUpdate()
    {
        // Each joint reads its local Euler angle, which Unity reports from 0 to 360, and maps
        // values above 180 to negative ones so limits compare in -180 to 180. For example, 350
        // becomes -10, and with maxBody at 30 the body turns 0.4 degrees further.
        switch (StateBody)
        {
            //  Turn Left
            case (1):
                angle = body.localEulerAngles.y;
                angle = (angle > 180) ? angle - 360 : angle;
                // The limit is tested before the step, so a joint can pass its limit by at most
                // one step.
                if (angle < maxBody)
                    body.localEulerAngles += new Vector3(0, .4f, 0);
                break;
            //  Reverse Left Turn || Turn Right
            case (-1):
                angle = body.localEulerAngles.y;
                angle = (angle > 180) ? angle - 360 : angle;
                if (angle > minBody)
                    body.localEulerAngles -= new Vector3(0, .4f, 0);
                break;
        }
        switch (StateLBow)
        {
            case (1):
                // The boom turns about z and the arm about y, each by 0.3 degrees per physics
                // step.
                angle = lBow.localEulerAngles.z;
                angle = (angle > 180) ? angle - 360 : angle;
                if (angle < maxLBow)
                    lBow.localEulerAngles += new Vector3(0, 0, 0.3f);
                break;
            case (-1):
                angle = lBow.localEulerAngles.z;
                angle = (angle > 180) ? angle - 360 : angle;
                if (angle > minLBow)
                    lBow.localEulerAngles -= new Vector3(0, 0, 0.3f);
                break;
        }
        switch (StateArm)
        {
            case (1):
                angle = arm.localEulerAngles.y;
                angle = (angle > 180) ? angle - 360 : angle;
                if (angle < maxArm)
                    arm.localEulerAngles += new Vector3(0, 0.3f, 0);
                break;
            case (-1):
                angle = arm.localEulerAngles.y;
                angle = (angle > 180) ? angle - 360 : angle;
                if (angle > minArm)
                    arm.localEulerAngles -= new Vector3(0, 0.3f, 0);
                break;
        }

        // The hand moves one degree per step, and its angle sets the mission flags. Opening it to
        // -20 or more arms pickNow, closing it below -20 clears pickNow, and closing it to -50 or
        // less sets dropNow and calls DropObject.
        switch (StateHand)
        {
            //  Hand Open
            
            case (1):
                angle = hand.localEulerAngles.z;
                angle = (angle > 180) ? angle - 360 : angle;
                if (angle < maxHand)
                {
                    
                    hand.localEulerAngles += new Vector3(0, 0, 1f);

                    // Opening also clears dropNow, so another drop needs a new close past -50.
                    if (angle >= -20)
                    {
                        pickNow = true;
                        dropNow = false;
                        
                    }
                }

                break;
            //  Hand Close
            case (-1):
                angle = hand.localEulerAngles.z;
                angle = (angle > 180) ? angle - 360 : angle;
                if (angle > minHand)
                {
                    hand.localEulerAngles -= new Vector3(0, 0, 1f);

                    if (angle < -20)
                    {
                        pickNow = false;

                    }
                    
                    // Between -20 and -50 dropNow keeps its value, so closing the hand partway
                    // drops nothing.
                    if (angle <= -50)
                    {
                        dropNow = true;
                        pickNow = false;

                        DropObject();
                    }
                }
                break;
        }
    }
}
