/*
 * An empty component with no fields or behaviour of its own.
 */
using ContainerCore.Main;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PanelSelector : MonoBehaviour
{

}
