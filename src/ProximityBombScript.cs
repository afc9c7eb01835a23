/*
 * Makes its object act as a mine. Once the game enters the Battle state, it checks every half
 * second for colliders within Range that carry an ElementHealth of another side. When it finds
 * one, it lights the flare, waits TriggerDelay seconds, explodes through the Exploder and kills
 * its own unit. The GameManager subscription made in Start is removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ProximityBombScript : MonoBehaviour
{
	UnitMark _unitMark;
	public UnitMark UnitMark
	{
		get
		{
			return _unitMark ?? (_unitMark = transform.root.GetComponentInChildren<UnitMark>());
		}
	}

	GameManager _gameManager;
	public GameManager GameManager
	{
		get
		{
			return _gameManager ?? (_gameManager = FindObjectOfType<GameManager>());
		}
	}

	Exploder _exploder;
	public Exploder Exploder
	{
		get
		{
			return _exploder ?? (_exploder = GetComponent<Exploder>());
		}
	}

	public Transform FlareTransform;
	public float Range = 10;
	public float ExplosionForce = 10;
	public int Damage = 100;
	public float TriggerDelay = 3;

	void Start()
	{
		GameManager.GameStateChanged += GameManager_GameStateChanged;

	}

	void GameManager_GameStateChanged(GameStateEnum state)
	{
		if (state != GameStateEnum.Battle)
		{
			return;
		}

		// Stopping first keeps repeated Battle notifications from starting two polling loops at
		// once.
		StopAllCoroutines();
		StartCoroutine(ProximityCheckCoroutine());
	}

	void OnDestroy()
	{
		GameManager.GameStateChanged -= GameManager_GameStateChanged;
	}

	IEnumerator ProximityCheckCoroutine()
	{
		while (!Exploder.IsExploded)
		{
			bool isEnemyInRange = false;
			// Any exception from the overlap check counts as no enemy in range for this poll.
			try
			{
				isEnemyInRange = CheckEnemyInRange(Range);
			}
			catch (System.Exception)
			{
				;
			}

			if (isEnemyInRange == true)
			{
				FlareTransform.gameObject.SetActive(true);

				yield return new WaitForSeconds(TriggerDelay);

				Exploder.Explode(Range, Damage, true, ExplosionForce, true);

				// After the delay the bomb explodes and self-destructs without checking again,
				// even if the enemy has left.
				UnitMark.UnitBase.Health.ApplyDamage(99999);
			}

			yield return new WaitForSeconds(0.5f);
		}

	}

	public bool CheckEnemyInRange(float range)
	{
		var cols = Physics.OverlapSphere(transform.position, range).ToList();

		return cols.Any(x =>
		{
			var elementHealth = x.GetComponent<ElementHealth>();
			if (elementHealth && elementHealth.UnitMark.Side != UnitMark.Side)
			{
				return true;
			}
			return false;
		});
	}
}
