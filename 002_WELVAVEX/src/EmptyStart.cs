/*
 * Loads the scene named Start on this component's first frame.
 */
using UnityEngine;

public class EmptyStart : MonoBehaviour
{
    public EmptyStart()
    {
    }

    private void Start()
    {
        Application.LoadLevel("Start");
    }

    private void Update()
    {
    }
}
