using UnityEngine;

public class PlayerCollisionDetect : MonoBehaviour {

    // Set when the aircraft hits something.
    public static bool dead;

    void OnCollisionEnter(Collision collision) {

        dead = true;
    }
}
