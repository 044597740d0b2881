// Stand-in for the vehicle physics package's car controller: not rebuilt, it only holds whether
// the player controls the vehicle.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public bool canControl = true;
}
