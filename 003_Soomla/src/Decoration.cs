/*
 * Registers itself with World's decoration list, then destroys its GameObject if its position plus
 * or minus width lies past the room's right or left edge.
 */
using UnityEngine;

public class Decoration : MonoBehaviour {
    public float width = 4;
    void Start() {
        World.instance.decorations.Add(this);
        Init();
    }
    
    public void Init() {
        if(transform.position.x + width > World.instance.roomWidthRight) {
            Destroy(gameObject);
        }

        if(transform.position.x - width < -World.instance.roomWidthLeft) {
            Destroy(gameObject);
        }
    }
}
