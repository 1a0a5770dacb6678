/*
 * Damaging trigger for Player colliders. A hit that would bring health to zero or below stops
 * input and loads LoseGameScene without applying damage; any other hit deals the damage and
 * respawns the player.
 */
using Lean.Pool;
using UnityEngine;

public class RespawnOnContact : MonoBehaviour
{
    [SerializeField] private LocationBootstraper locationBootstraper;

    [SerializeField] private int damage = 20;

    private void OnTriggerEnter(Collider other) {
        if(other.TryGetComponent(out Player player)){
            // With 20 health and damage 20, 20 - 20 = 0, so the lose scene loads.
            if(player.PlayerChar.CurrentHealth - damage <= 0) {
                player.Input.StopGameControl();
                SceneLoader.Instance.LoadScene("LoseGameScene");
            }
            else{
                player.PlayerChar.GetDamage(damage, null);
                locationBootstraper.Respawn();
            }
        }    
    }

}
