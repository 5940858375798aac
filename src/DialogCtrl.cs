/*
 * Empty MonoBehaviour; attaching it to an object adds no behaviour.
 */
using UnityEngine;

public class DialogCtrl : MonoBehaviour {
}
