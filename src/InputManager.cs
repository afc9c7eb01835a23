/*
 * Turns held fire-button input into deployment commands. It makes at most one attempt per 300 ms,
 * skips input over UI from the pointer or any touch, and sends a command only when a camera ray
 * hits a mesh.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class InputManager : MonoBehaviour
{
    private UnitDeploymentManager _unitDeploymentManager;
    private DateTime _lastClickDt;
    private readonly TimeSpan _placeMinInterval = TimeSpan.FromMilliseconds(300);
    public UnitDeploymentManager UnitDeploymentManager
    {
        get { return _unitDeploymentManager ?? (_unitDeploymentManager = FindObjectOfType<UnitDeploymentManager>()); }
    }

    void Update()
    {
        if (Input.GetButton("Fire1"))
        {
            var e = DateTime.Now - _lastClickDt;
            if (e <= _placeMinInterval)
                return;

            if (IsTouchOverGui())
                return;

            CameraRayResult pointOnMesh = ObjectPlacer.GetPointOnMesh(Camera.main);
            // The timestamp is updated before the null check, so a ray that misses also starts the
            // 300 ms wait.
            _lastClickDt = DateTime.Now;
            if (pointOnMesh == null)
                return;
            
            UnitDeploymentManager.TryExecuteCommand(pointOnMesh.Point, pointOnMesh.HitTransform);
        }
    }

    public static bool IsTouchOverGui()
    {
        if (EventSystem.current.IsPointerOverGameObject())
            return true;
        var isOverGui = false;
        // Each touch index is also checked, because the parameterless call covers only the mouse
        // pointer.
        for (var i = 0; i < Input.touchCount; i++)
        {
            if (EventSystem.current.IsPointerOverGameObject(i))
            {
                isOverGui = true;
            }
        }
        return isOverGui;
    }
}
