/*
 * Spawns one zombie at each child of this object, picking the point nearest the player each time
 * and waiting two seconds between spawns. Awake gathers the children as spawn points, Start marks
 * the game state as in play and starts the coroutine, and the coroutine empties that list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class level : MonoBehaviour {

    private void Awake() {
        zombiePoints = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++) {
            zombiePoints.Add(transform.GetChild(i));
        }
    }

    public GameObject zombiePref;
    private List<Transform> zombiePoints;

    void Start() {
        Game.Instance.state = Game.GameState.Game;
        StartCoroutine(LoadZombies());
    }

    void FixedUpdate() {
        
    }

    private IEnumerator LoadZombies() {
        while(zombiePoints.Count>0) {
            float[] dsts = new float[zombiePoints.Count];
            Vector3 playerPos = Survival.PlayerController.Instance.transform.position;
            for(int i=0;i<zombiePoints.Count;i++) {
                Vector3 dv = zombiePoints[i].transform.position - playerPos;
                // Squared distance is enough to compare points, so no square root is taken.
                dsts[i] = dv.x * dv.x + dv.y * dv.y + dv.z * dv.z;
            }

            int index = 0;
            // The while condition guarantees at least one entry here.
            float minDst = dsts[0];
            for (int i=1;i<zombiePoints.Count;i++) {
                if(dsts[i] < minDst) {
                    index = i;
                    minDst = dsts[i];
                }
            }

            Quaternion rot = Quaternion.Euler(new Vector3(0, Random.Range(0, 360f), 0));
            // Each zombie appears one unit above its point with a random yaw.
            Instantiate<GameObject>(zombiePref, zombiePoints[index].position+Vector3.up, rot);
            // Removing the used point means each point spawns once, which lets the loop end.
            zombiePoints.RemoveAt(index);
            yield return new WaitForSeconds(2);
        }
        // Runs once every point has spawned.
        Destroy(gameObject);
    }
}
