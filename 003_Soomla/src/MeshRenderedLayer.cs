/*
 * Copies orderInLayer into the MeshRenderer's sortingOrder on Start, in edit mode as well.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshRenderer))]
public class MeshRenderedLayer : MonoBehaviour {

    public int orderInLayer;

	void Start () {
        this.GetComponent<MeshRenderer>().sortingOrder = orderInLayer;
    }
}
