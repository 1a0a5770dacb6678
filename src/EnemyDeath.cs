/*
 * Spawns visual effects for an enemy Character: a hit effect on every non-zero damage event, and a
 * death effect when it dies, after which the Character's object is destroyed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.VFX;

public class EnemyDeath : MonoBehaviour
{
    [SerializeField] Character character;

    private void OnEnable()
    {
        character.OnGetDamage += OnGetDamage;
        character.OnDeath += OnDeath;
    }

    private void OnDisable()
    {
        character.OnGetDamage -= OnGetDamage;
        character.OnDeath -= OnDeath;
    }

    private void OnGetDamage(int damage, Character sender)
    {
        // Zero-damage hits show no effect.
        if (damage == 0)
            return;

        VisualEffect visual = Instantiate(Resources.Load<VisualEffect>("GetDamageEffect"), character.transform.position, Quaternion.identity);
        // Instantiate puts new objects in the active scene, so each effect is moved into the
        // character's own scene.
        SceneManager.MoveGameObjectToScene(visual.gameObject, character.gameObject.scene);
        visual.Play();
    }

    private void OnDeath(Character sender)
    {

        VisualEffect visual = Instantiate(Resources.Load<VisualEffect>("DeathEffect"), character.transform.position, Quaternion.identity);
        SceneManager.MoveGameObjectToScene(visual.gameObject, character.gameObject.scene);
        visual.Play();

        Destroy(character.gameObject);
    }

}
