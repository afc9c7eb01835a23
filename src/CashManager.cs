/*
 * Tracks one side's spent cash and placed units against limits read from the scene's
 * LevelConfiguration, and raises an event each time either counter is set. CashLeft and UnitsLeft
 * are worked out as the limit minus the amount used, so Reset, which Start calls, only has to zero
 * the two counters.
 */
using UnityEngine;

public class CashManager : MonoBehaviour
{
	public int Side;
	public event System.Action CashLevelChanged;
	public event System.Action UnitCountChanged;

	LevelConfiguration _levelConfiguration;
	public LevelConfiguration LevelConfiguration
	{
		get
		{
			return _levelConfiguration ?? (_levelConfiguration = FindObjectOfType<LevelConfiguration>());
		}
	}

	public int InitialCash
	{
		get
		{
			return LevelConfiguration.LevelCash;
		}
	}

	public int CashLeft
	{
		get
		{
			return InitialCash - CashSpend;
		}
	}

	int _cashSpend;
	public int CashSpend {
		get
		{
			return _cashSpend;
		}
		private set
		{
			_cashSpend = value;
			if (CashLevelChanged != null)
			{
				CashLevelChanged();
			}
		}
	}

	/// <summary>
	/// Adding cash lowers the spent total, so CashLeft can go above InitialCash; for example, with
	/// LevelCash 100 and nothing spent, AddCash(50) gives CashLeft 150.
	/// </summary>
	public void AddCash(int value)
	{
		CashSpend -= value;
	}

	public bool EnoughtCash(int price)
	{
		return CashLeft >= price;
	}

	public int InitialUnitCount
	{
		get
		{
			return LevelConfiguration.MaxUnitCount;
		}
	}

	public int UnitsLeft
	{
		get
		{
			return InitialUnitCount - UnitsPlaced;
		}
	}

	int _unitsPlaced;

	public int UnitsPlaced {
		get
		{
			return _unitsPlaced;
		}
		private set {
			_unitsPlaced = value;

			if (UnitCountChanged != null)
			{
				UnitCountChanged();
			}
		}
	}

	public void UnitPlaced()
	{
		UnitsPlaced++;
	}

	public void UnitDeleted()
	{
		UnitsPlaced--;
	}

	void Start()
	{
		Reset();	
	}

	public void Reset()
	{
		CashSpend = 0;
		UnitsPlaced = 0;
	}

	/// <summary>
	/// When the price can't be afforded, nothing changes and the caller gets no signal.
	/// </summary>
	public void SpendCash(int price)
	{
		if (EnoughtCash(price))
		{
			CashSpend += price;
		}
	}
}
