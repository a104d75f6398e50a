/*
 * An empty component: a constructor and a kill method with no body.
 */
using UnityEngine;

public class StreamBundle : MonoBehaviour {
    public StreamBundle() {
    }
    public void kill() {
    }
}
