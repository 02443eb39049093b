/*
 * An empty MonoBehaviour that the hint and scheme display components derive from.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplayBase : MonoBehaviour
{
}
