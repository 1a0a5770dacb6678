/*
 * Component whose OnEnable does nothing, so it adds no behavior.
 */
using UnityEngine;

public class ReactOnDamage : MonoBehaviour
{
    private void OnEnable() {
        
    }
}
