using UnityEngine;

/// <summary>
/// Movement tuning; speeds are in units per second.
/// </summary>
[CreateAssetMenu(fileName = "PlayerConfig", menuName = "Configs/PlayerConfig")]
public class PlayerConfig : ScriptableObject
{
    /// <summary>
    /// Added to the vertical speed every airborne frame; negative pulls down, and a positive
    /// jumpVelocity goes up.
    /// </summary>
    public float gravity = -9.8f;
    
    public float speed = 5;
    public float runSpeed = 7;
    public float sitSpeed = 2;
    public float acceleration = 10;
    public float breakPunch = 10;

    public float jumpVelocity = 10;
    
    /// <summary>
    /// Time in seconds for the crouch or stand change, whatever the distance.
    /// </summary>
    public float sitLenght = 0.2f;
    public float sitHeight = 1;
    public float sitCenter = -0.5f;
}
