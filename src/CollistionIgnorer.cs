/*
 * When the game manager reports the Battle state, it makes physics ignore contacts between each
 * weapon's colliders and each unit's collider found in the scene. The manager is found lazily and
 * subscribed to in Start. The pass runs on each change into Battle, over whatever weapons and
 * units exist at that moment.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CollistionIgnorer : MonoBehaviour
{
    private GameManager _gameManager;
    private List<WeaponBase> _weaponScripts;
    private List<UnitBase> _units;

    public GameManager GameManager
    {
        get { return _gameManager ?? (_gameManager = FindObjectOfType<GameManager>()); }
    }

    void Start()
    {
        GameManager.GameStateChanged += GameManager_GameStateChanged;
    }

    void GameManager_GameStateChanged(GameStateEnum stateEnum)
    {
        if (stateEnum == GameStateEnum.Battle)
        {
            IgnoreCollision();
        }
    }

    private void IgnoreCollision()
    {
        _weaponScripts = FindObjectsOfType<WeaponBase>().ToList();
        _units = FindObjectsOfType<UnitBase>().ToList();
        _units.ForEach(x =>
        {
            var col = x.Collider;
            if (col == null)
            {
                // A unit without a collider is logged and skipped, and the other units are still
                // processed.
                Debug.LogErrorFormat("Error no character collider for {0}", x.transform.name);
            }
            else
            {
                _weaponScripts.ForEach(w =>
                {
                    w.WeaponColliders.ForEach(wcol =>
                    {
                        Physics.IgnoreCollision(wcol, col);
                    });
                });
            }
        });
    }
    
    public void IgnoreCollisionWithCharacterControllers(ProjectileScript projectileScript)
    {
        _units.ForEach(x =>
        {
        });
    }
}
