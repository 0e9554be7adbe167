using UnityEngine;

public class gamefinishScripts : MonoBehaviour {

    // Set when the aircraft reaches the finish.
    public static bool comp;

    void OnTriggerEnter(Collider other) {

        comp = true;
    }
}
