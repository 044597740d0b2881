using UnityEngine;
using DG.Tweening;
/// <summary>
/// Holds ray and colour settings. This class only looks up the Ignore Raycast layer at start.
/// </summary>
public class RaycastChecking : MonoBehaviour {

	public GameObject raypos;             //raypoint object name
	public string name;                     //set the rayhit object name
	public Color setcolorondetect;          //set color on detect
	public Color setdefaultcolor;           //set default color
	RaycastHit hit;
	public Transform temp;
	int mask;
	void Start()
	{

		mask = LayerMask.NameToLayer ("Ignore Raycast");
	}
}
