/*
 * Sets up an arena room: it starts the shared battle music if it is silent, and on the first visit
 * fills each spawn point with a random enemy and locks all four doors. It then runs the base spawn
 * logic and, from a coroutine, unlocks the doors once every enemy in the shared array is gone.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ArenaLocationBootstraper : LocationBootstraper
{
    [SerializeField]
    private Transform[] enemySpawns;

    private GameObject[] enemies;

    public override void LoadData(Location loc, LocationDoors playerSpawn)
    {
        var musicSer = ServiceLocator.Instance.GetService<AudioSource>();
        if (!musicSer.isPlaying)
        {
            musicSer.Play();
        }


        var l = loc as ArenaLocation;
        // Rebuilt on each call; on a revisit it stays all null, so the wait below ends at once.
        enemies = new GameObject[enemySpawns.Length];
        if (!l.IsVisit)
        {
            l.IsVisit = true;

            // Caches each prefab so that a name drawn twice is loaded only once.
            var resources = new Dictionary<string, GameObject>();
            for (int i = 0; i < enemySpawns.Length; i++)
            {
                var name = l.EnemyNames[Random.Range(0, l.EnemyNames.Length)];
                if (!resources.ContainsKey(name))
                    resources[name] = Resources.Load<GameObject>(name);

                enemies[i] = Instantiate(resources[name], enemySpawns[i].position, enemySpawns[i].rotation);
                // Instantiate puts the enemy in the active scene; moving it ties the enemy to the
                // spawn point's scene instead.
                SceneManager.MoveGameObjectToScene(enemies[i], enemySpawns[i].gameObject.scene);
            }

            DoorFWD.isCanOpen = false;
            DoorBWD.isCanOpen = false;
            DoorLFT.isCanOpen = false;
            DoorRGT.isCanOpen = false;
        }

        base.LoadData(loc, playerSpawn);

        StartCoroutine(WaitKillEnemy());
    }

    private IEnumerator WaitKillEnemy()
    {
        // Unity's == null is also true for destroyed objects, so this counts dead enemies; with no
        // spawn points, 0 == 0 passes at once.
        yield return new WaitUntil(() => enemies.Sum(x => x == null ? 1 : 0) == enemies.Length);
        DoorFWD.isCanOpen = true;
        DoorBWD.isCanOpen = true;
        DoorLFT.isCanOpen = true;
        DoorRGT.isCanOpen = true;
    }

    private void OnDisable()
    {
        Resources.UnloadUnusedAssets();
    }
}
