/*
 * An empty behaviour; Scene attaches one to Frighting as RiskerObjScript.
 */
using UnityEngine;

public class Risker_obj_script : MonoBehaviour
{
}
