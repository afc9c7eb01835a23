/*
 * Runs the unit deployment phase. Clicking a unit entry makes it the placement tool, and
 * SelectDeleteTool switches to removal. TryExecuteCommand acts only in the Deployment game state.
 * It places the selected prefab inside a deployment zone after charging that side's CashManager,
 * or removes a unit this manager placed and refunds its price. Each change raises UnitPlaced,
 * UnitDeleted, UnitDeploymentSelected or ToolChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Levels;
using UnityEngine;

public class UnitDeploymentManager:
    MonoBehaviour
{
    /// <summary>
    /// Passed unchanged to UnitDeploymentConfigurationHelper.Configure in Start.
    /// </summary>
    public bool ForceAllUnitsAvailiable;
    public UnitConfigurationListSO UnitConfigurationListSo;
    /// <summary>
    /// Holds the marks of units spawned through CreateObject. The delete tool only removes units
    /// listed here, and DeleteAll destroys all of them.
    /// </summary>
    private readonly List<UnitDeploymentMark> _placedObjects = new List<UnitDeploymentMark>();

    private GameManager _gameManager;

    public GameManager GameManager
    {
        // The first access runs FindObjectOfType and caches the result. If nothing is found, the
        // search runs again on each later access.
        get { return _gameManager ?? (_gameManager = FindObjectOfType<GameManager>()); }
    }

    public Color ActiveEntryColorMark;

    public Transform UnitDeploymentPanel;


    public UnitEntryUI SelectedTool { get; private set; }
    public bool IsDeleteToolSelected { get; private set; }
    private List<UnitEntryUI> _unitEntryUis;

    public List<UnitEntryUI> UnitEntryUis
    {
        get
        {
            // The true argument includes inactive children, so disabled entries are still
            // collected and wired.
            return _unitEntryUis ??
                   (_unitEntryUis = UnitDeploymentPanel.GetComponentsInChildren<UnitEntryUI>(true).ToList());
        }
    }

    private List<UnitDeploymentZone> _deploymentZones;

    public List<UnitDeploymentZone> UnitDeploymentZones
    {
        get
        {
            // This list is cached on first access, so zones that appear later are never included.
            return _deploymentZones ??
                   (_deploymentZones = FindObjectsOfType<UnitDeploymentZone>().ToList());
        }
    }

    private DeploymentUI _deploymentUI;

    public DeploymentUI DeploymentUI
    {
        get { return _deploymentUI ?? (_deploymentUI = FindObjectOfType<DeploymentUI>()); }
    }

    private LevelConfiguration _levelConfiguration;

    public LevelConfiguration LevelConfiguration
    {
        get { return _levelConfiguration ?? (_levelConfiguration = FindObjectOfType<LevelConfiguration>()); }
    }

    private DeploymentInfoUI _deploymentInfoUI;

    public DeploymentInfoUI DeploymentInfoUI
    {
        get { return _deploymentInfoUI ?? (_deploymentInfoUI = FindObjectOfType<DeploymentInfoUI>()); }
    }

    private List<CashManager> _cashManagers;

    /// <summary>
    /// The cash managers are looked up once. First throws InvalidOperationException when no manager
    /// has the requested side.
    /// </summary>
    public CashManager GetCashManager(int side)
    {
        if (_cashManagers == null)
        {
            _cashManagers = FindObjectsOfType<CashManager>().ToList();
        }

        return _cashManagers.First(x => x.Side == side);
    }


    public event Action<UnitDeploymentMark> UnitPlaced;
    public event Action<UnitDeploymentMark> UnitDeleted;
    public event Action<UnitEntryUI> UnitDeploymentSelected;
    public event Action ToolChanged;

    void Start()
    {
        // Clicking any entry routes to UnitEntry_Click.
        UnitEntryUis.ForEach(x => { x.Click += UnitEntry_Click; });
        int maxUnlockedLevel = GameStorageManager.MaxUnlockedLevel();

        UnitDeploymentConfigurationHelper.Configure(UnitEntryUis, LevelConfiguration, UnitConfigurationListSo,
            LevelInfo.GetCurrentLevel(), maxUnlockedLevel, ForceAllUnitsAvailiable);
    }

    /// <summary>
    /// Switches to placement mode: clears the delete tool, highlights only the clicked entry, then
    /// raises UnitDeploymentSelected followed by ToolChanged.
    /// </summary>
    void UnitEntry_Click(UnitEntryUI entryUI)
    {
        IsDeleteToolSelected = false;
        UnitEntryUis.ForEach(x => x.MarkInactive());
        SelectedTool = entryUI;
        entryUI.MarkActive();
        DeploymentUI.MarkDeleteToolInactive();
        IsDeleteToolSelected = false;
        if (UnitDeploymentSelected != null) UnitDeploymentSelected(entryUI);
        if (ToolChanged != null) ToolChanged();
    }

    public void TryExecuteCommand(Vector3 position, Transform hitObj)
    {
        if (GameManager.GameState != GameStateEnum.Deployment)
        {
            return;
        }

        if (IsDeleteToolSelected)
        {
            // The search starts from the hit object's root, so clicking any child part of a unit
            // still finds its mark.
            var deployment = hitObj.root.GetComponentInChildren<UnitDeploymentMark>();
            if (deployment == null) return;
            // Matching by instance ID limits deletion and refunds to units that this manager
            // placed.
            var item = _placedObjects.FirstOrDefault(x => x.GetInstanceID() == deployment.GetInstanceID());
            if (item == null) return;
            {
                int side = deployment.UnitBase.UnitMark.Side;
                var cashManager = GetCashManager(side);
                // Refunds the entry's price to the unit's own side.
                cashManager.AddCash(deployment.UnitEntryUI.Price);
                cashManager.UnitDeleted();
                _placedObjects.Remove(item);
                if (UnitDeleted != null) UnitDeleted(deployment);
                // Destroys the whole instantiated root. Destroy is deferred, so UnitDeleted
                // handlers above can still use the object.
                Destroy(deployment.RootTransform.gameObject);
            }
        }
        else if (SelectedTool != null)
        {
            // A position outside every deployment zone gives -1, and the click is ignored.
            int side = GetSideFromPosition(position);
            if (side == -1)
            {
                return;
            }
            // For example, a click in a side 2 zone is charged to side 1 and spawns as side 1 when
            // placing on both sides is not allowed.
            if (!LevelConfiguration.AllowPlaceUnitsBothSides)
            {
                side = 1;
            }

            var cashManager = GetCashManager(side);
            // The cash, prefab and unit-limit checks all come before anything is spent, so a
            // rejected click costs nothing.
            if (!cashManager.EnoughtCash(SelectedTool.Price))
            {
                MessageBoxUI.ShowMessage("Not enought cash !", MessageTypeEnum.Warning);
                return;
            }
            if (SelectedTool.Prefab == null)
            {
                return;
            }
            if (cashManager.UnitsLeft == 0)
            {
                MessageBoxUI.ShowMessage("Unit limit exceded !", MessageTypeEnum.Warning);
                return;
            }

            // CreateObject receives the side after the possible override, so ownership matches the
            // cash manager that was charged.
            cashManager.SpendCash(SelectedTool.Price);
            cashManager.UnitPlaced();
            CreateObject(SelectedTool, position, side);
        }
    }

    public int GetSideFromPosition(Vector3 pos)
    {
        // If zones overlap, the first one found that contains the point decides the side.
        var deploymentZone = UnitDeploymentZones.FirstOrDefault(x => x.PointsIsInBounds(pos));
        if (deploymentZone != null)
        {
            return deploymentZone.Side;
        }
        return -1;
    }

    public void CreateObject(UnitEntryUI entryUI, Vector3 position, int side)
    {
        var instance = Instantiate(entryUI.Prefab, position, Quaternion.identity);
        var mark = instance.GetComponentInChildren<UnitDeploymentMark>();
        // Without a mark, the instance stays in the scene but is not tracked, so neither the
        // delete tool nor DeleteAll can remove it. UnitPlaced is still raised, with null.
        if (mark == null)
        {
            Debug.LogError(string.Format("No UnitDeploymentMark for unit {0}", instance.transform.name));
        }
        else
        {
            _placedObjects.Add(mark);
            mark.UnitBase.UnitMark.Side = side;
            // RootTransform must be set before AlignUnitRotation, which rotates through it.
            // Deletion also destroys through it.
            mark.RootTransform = instance;
            mark.UnitEntryUI = entryUI;
            AlignUnitRotation(mark, side);
        }
       
        if (UnitPlaced != null)
            UnitPlaced(mark);
    }



    private void AlignUnitRotation(UnitDeploymentMark mark, int side)
    {
        // Side 2 units are turned 180 degrees around Y to face the other way. Other sides keep the
        // identity rotation from Instantiate.
        if (side == 2)
        {
            mark.RootTransform.localEulerAngles=new Vector3(0,180,0);
        }
    }

    public void DeleteAll()
    {
        // Every placed unit raises UnitDeleted and is destroyed with no refund per unit. Instead,
        // both cash managers are reset afterwards.
        _placedObjects.ForEach(x =>
        {
            if (UnitDeleted != null) UnitDeleted(x);
            Destroy(x.RootTransform.gameObject);
        });
        _placedObjects.Clear();
        // GetCashManager throws when a side has no manager, so sides 1 and 2 must both exist for
        // this call to succeed.
        var cashManager1 = GetCashManager(1);
        var cashManager2 = GetCashManager(2);

        if (cashManager1 != null)
            cashManager1.Reset();

        if (cashManager2 != null)
            cashManager2.Reset();

        DeploymentUI.MarkDeleteToolInactive();
        IsDeleteToolSelected = false;
        if (ToolChanged != null) ToolChanged();
    }

    /// <summary>
    /// Clearing SelectedTool and setting the flag sends TryExecuteCommand down its delete branch.
    /// </summary>
    public void SelectDeleteTool()
    {
        IsDeleteToolSelected = true;
        UnitEntryUis.ForEach(x => x.MarkInactive());
        SelectedTool = null;
        DeploymentUI.MarkDeleteToolActive();
        if (ToolChanged != null) ToolChanged();
    }
}

/// <summary>
/// Sits inside a unit prefab. CreateObject fills RootTransform and UnitEntryUI right after
/// instantiation.
/// </summary>
public class UnitDeploymentMark : MonoBehaviour
{
    private UnitBase _unitBase;

    public Transform RootTransform { get; set; }

    public UnitEntryUI UnitEntryUI { get; set; }

    public UnitBase UnitBase
    {

        get
        {
            // Looks for UnitBase on the hierarchy root first, then among its children, and caches
            // the result.
            return _unitBase ??
                   (_unitBase = transform.root.GetComponent<UnitBase>() ??
                                transform.root.GetComponentInChildren<UnitBase>());
        }
    }
}
