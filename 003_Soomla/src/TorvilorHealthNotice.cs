/*
 * Makes its own game object active when Start runs.
 */
using UnityEngine;
using UnityEngine.UI;



public class TorvilorHealthNotice : MonoBehaviour
{
	public bool mNeedShow;



	void Start ()
	{
        gameObject.SetActive(true);
	}
}
