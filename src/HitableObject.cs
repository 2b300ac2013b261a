/*
 * Declares a single damage-receiving contract for objects that can be hit.
 */
using UnityEngine;

public interface HitableObject {
    void GetHit(float damage);
}
