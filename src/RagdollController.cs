/*
 * When this ragdoll belongs to the player and the player is no longer active, it eases the game
 * camera toward a point above the head and keeps it aimed there. Three seconds after waking, it
 * makes every rigidbody under its root kinematic.
 */
using UnityEngine;
using System.Collections;

public class RagdollController : MonoBehaviour
{

    public Transform headT;
    public GUISkin guiSKin;


    private bool gui;


    [HideInInspector]
    public bool isPlayer;
    Game g;
    void Awake()
    {
        g = FindObjectOfType<Game>();

        StartCoroutine(sleepRigidbody());
    }

    void FixedUpdate()
    {
        if (isPlayer && !g.player.isActive)
        {
            // The target sits 20 units above the head, and each physics step covers about half the
            // remaining distance times the step length.
            g.cam.transform.position = Vector3.Lerp(g.cam.transform.position, headT.position + (Vector3.up*20), Time.deltaTime * 0.5f);
            g.cam.transform.LookAt(headT.position);
        }
    }

    IEnumerator sleepRigidbody()
    {
        yield return new WaitForSeconds(3);
        foreach (Rigidbody rg in transform.root.GetComponentsInChildren<Rigidbody>())
        {
            rg.isKinematic = true;
        }
    }
}
