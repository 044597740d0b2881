/*
 * Hides a wall's child pieces at start, then when a "PickAble" object enters the trigger, shrinks
 * it and tweens the pieces back into place one by one before reporting the mission done.
 */
using UnityEngine;
using DG.Tweening;

public class MakeWall : MonoBehaviour {

    /// <summary>
    /// Index of the next child to restore; the arrays hold each child's starting local values in
    /// child order.
    /// </summary>
    int current;
    int total;
    Vector3[] pos;
    Vector3[] rot;
    Vector3[] scale;
    Vector3 zero = Vector3.zero;
    float delay;

	// Use this for initialization
	void Start () {
        total = transform.childCount;
        delay = .5f;
        current = 0;
        pos = new Vector3[total];
        rot = new Vector3[total];
        scale = new Vector3[total];
        for (int i = 0; i < total; i++)
        {
            pos[i] = transform.GetChild(i).localPosition;
            rot[i] = transform.GetChild(i).localEulerAngles;
            scale[i] = transform.GetChild(i).localScale;
            transform.GetChild(i).localScale = zero;
            transform.GetChild(i).localPosition = zero;
            transform.GetChild(i).localEulerAngles = zero;
        }
	}

    void OnTriggerEnter (Collider other)
    {
        if (other.tag == "PickAble")
        {
            // Retagging stops the same object from starting the build twice.
            other.tag = "Untagged";
            GetComponent<MeshRenderer>().enabled = false;
            other.transform.DOScale(zero, 1);
            MakeItNow();
        }
        
    }

    void MakeItNow()
    {
        // Grows 0.25 per call, so pieces start at 0.75 s, 1.0 s, 1.25 s and so on.
        delay += .25f;
        if (current >= total)
        {
            // Runs right after the last child is scheduled, before its tweens finish.
            MissionAI.instance.MissionDone();
            return;
        }
            transform.GetChild(current).DOScale(scale[current], .5f).SetDelay(delay).SetEase(Ease.InBounce);
            transform.GetChild(current).DOLocalRotate(rot[current], .5f).SetDelay(delay).SetEase(Ease.InBounce);
            transform.GetChild(current).DOLocalMove(pos[current], .5f).SetDelay(delay).SetEase(Ease.InBounce);
            transform.GetChild(current).GetComponent<MeshRenderer>().enabled = true;
            current++;
            MakeItNow();
        
    }
}
