/*
 * Asset holding camera tuning: look sensitivity, pitch limits, walk sway speed and strength, and a
 * punch curve with its force.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CamConfig", menuName = "Configs/CamConfig")]
public class CamConfig : ScriptableObject
{
    public float sensivity = 0.1f;
    public float maxX = 80f;
    public float minX = -80f;
    public float walkRotateSpeed = 10.0f;
    public float walkRotateStrength = 3f;
    public AnimationCurve punch;
    public float punchForce;
}
