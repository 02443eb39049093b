/*
 * Records in activeCollider the latest collider seen by the chosen event: trigger enter, trigger
 * exit, or each physics step of a non-trigger contact (Stay). With checkOnlySelected, only
 * colliders in the colliders array are accepted. Every accepted event replaces the stored value,
 * and nothing here clears it; SetCollider lets other code set it directly.
 */
using UnityEngine;

public class CollisionBase : MonoBehaviour
{
    public bool checkOnlySelected = false;
    public Collider2D[] colliders;

    public Collider2D activeCollider { get; protected set; }
    public DetectionType detectionType;

    private void TrySetActiveCollider(Collider2D _collider)
    {
        if (checkOnlySelected)
        {
            foreach (Collider2D c in colliders)
            {
                if (c == _collider)
                {
                    SetCollider(_collider);
                }
            }
        }
        else
        {
            activeCollider = _collider;
        }
    }

    public void SetCollider(Collider2D _coll)
    {
        activeCollider = _coll;
    }

    void OnTriggerEnter2D(Collider2D collision)
	{
        if (detectionType == DetectionType.Enter)
        {
            TrySetActiveCollider(collision);
        }
	}

    void OnTriggerExit2D(Collider2D collision)
    {
        if (detectionType == DetectionType.Exit)
        {
            TrySetActiveCollider(collision);
        }
	}

    void OnCollisionStay2D(Collision2D collision)
    {
        if (detectionType == DetectionType.Stay)
        {
            TrySetActiveCollider(collision.collider);
        }
    }
}
