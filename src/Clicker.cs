/*
 * While the fire button is held and the pointer is not over UI, it raycasts from the main camera
 * every frame, with no throttling, and raises ElementClicked with the hit.
 */
using System;
using UnityEngine;

public class Clicker : MonoBehaviour
{
    public event Action<CameraRayResult> ElementClicked;
    void Update () {
        if (Input.GetButton("Fire1"))
        {
            if (InputManager.IsTouchOverGui())
                return;

            CameraRayResult pointOnMesh = ObjectPlacer.GetPointOnMesh(Camera.main);
            if (pointOnMesh != null && ElementClicked != null)
            {
                ElementClicked(pointOnMesh);
            }
        }
    }
}
