/*
 * An empty component: its constructor and Unity callbacks do nothing.
 */
using UnityEngine;

public class DebugLevels : MonoBehaviour
{
    public DebugLevels()
    {
    }

    void Start()
    {
    }

    void Update()
    {
    }

    void OnGUI()
    {
    }
}
