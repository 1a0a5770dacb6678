/*
 * When a collider carrying a Player component enters this trigger, respawns through the linked
 * LocationBootstraper.
 */
using UnityEngine;

public class EndGameOnContact : MonoBehaviour
{
    [SerializeField] private LocationBootstraper locationBootstraper;


    private void OnTriggerEnter(Collider other) {
        if(other.TryGetComponent(out Player player)){
            locationBootstraper.Respawn();
        }    
    }

}
