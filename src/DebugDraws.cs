/*
 * MonoBehaviour whose OnDrawGizmos hook draws nothing.
 */
using UnityEngine;

public class DebugDraws : MonoBehaviour
{
    private void OnDrawGizmos()
    {

    }
}
