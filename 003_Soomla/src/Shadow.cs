/*
 * Keeps a shadow under its target. Each frame it takes the target's x and z, and y comes from
 * World.GetYFromZ plus offset. The shadow is hidden while the target is inactive or gone, and it
 * is moved under the world's game parent at Start.
 */
using UnityEngine;

public class Shadow : MonoBehaviour {
	public float offset;
	public Transform target;
	public SpriteRenderer sprite;
	private bool spriteExists;

	void Awake() {
		if (target == null) {
			target = transform.parent;
		}

		sprite = GetComponent<SpriteRenderer>();
		spriteExists = sprite != null;
	}

	void Start() {
		transform.SetParent(World.instance.gameParent, true);
	}

	void Update() {
		if (target == null) {
			if (spriteExists) sprite.enabled = false;
			return;
		}

		if (spriteExists && target.gameObject.activeInHierarchy != sprite.enabled) {
			sprite.enabled = target.gameObject.activeInHierarchy;
		}

		Vector3 pos = target.position;
		pos.y = World.instance.GetYFromZ(pos.z) + offset;
		// Offsets depth by 0.01 so the shadow and the target never share the same z.
		pos.z += 0.01f;
		transform.position = pos;
	}
}
