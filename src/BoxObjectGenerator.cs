/*
 * Spawns randomly chosen prefabs at random intervals, at random points inside the world-space box
 * of this object's renderer. Start launches an endless coroutine that waits a random time, then
 * picks a prefab from ObjectToGenerate and passes it to GenerateObject. GenerateObject sets the
 * clone's scale, then its position from GetSpawnPos and its rotation from GetRandRotation.
 * AllowGenerate can pause spawning at any time without stopping the loop.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Генератор объектов внутри объекта-параллелипипеда
/// </summary>
public class BoxObjectGenerator : MonoBehaviour {

    private Renderer _renderer;
  

    public float  MinGenerateTime = 1f;           //Минимальное время генерации
    public float  MaxGenerateTime = 2f;           //Максимальное время генерации

    public bool AllowGenerate = true;             //Разрешить генерировать элемнты

    public bool RandomX = true;
    public bool RandomY = true;
    public bool RandomZ = true;

    public int Id;                //ID генератора

    public List<Transform> ObjectToGenerate;  //Какие объекты генерировать

    public float RandomRotationXFromMin;
    public float RandomRotationXFromMax;
    public float RandomRotationYFromMin;
    public float RandomRotationYFromMax;
    public float RandomRotationZFromMin;
    public float RandomRotationZFromMax;

    public Renderer Renderer {
        get {
            return _renderer ?? (_renderer = GetComponent<Renderer>());
        }
    }

    private void Start() {
        StartCoroutine(GenerateCor());
    }

    /// <summary>
    /// Searches all active generators in the scene on every call and returns the first with a
    /// matching Id, or null if none matches.
    /// </summary>
    public BoxObjectGenerator GetBoxObjectGeneratorById(int id) {
        return FindObjectsOfType<BoxObjectGenerator>().FirstOrDefault(x => x.Id == id);
    }

    private IEnumerator GenerateCor()
    {
        while (true) {
            // A fresh delay is drawn each cycle, e.g. with the defaults 1 and 2 any value such as
            // 1.4 seconds.
            var waitTime = Random.Range(MinGenerateTime, MaxGenerateTime);
            yield return new WaitForSeconds(waitTime);

            // The delay is still spent while disabled, so spawning resumes within one interval
            // after AllowGenerate is set again.
            if (!AllowGenerate) {
                continue;
            }
            var randObj = GetRandObject();
            // Unity's object test skips the step when the list yields null or a destroyed prefab.
            if (randObj) {
                GenerateObject(randObj);
            }
        } 
    }

    /// <summary>
    /// Возващает случаный объект из списка для дальнйешей генерации
    /// </summary>
    public Transform GetRandObject() {
        return Helper.GetRandomElement(ObjectToGenerate);
    }

    /// <summary>
    /// Генириует объект
    /// </summary>
    public Transform GenerateObject(Transform prefab) {
        Debug.Log("GenerateObject Cloud");
        var el      = Instantiate(prefab);
        var scaller = el.GetComponent<PrefabScaler>();
        // A PrefabScaler on the clone overrides the prefab's own scale; without one the scale is
        // reset to 1.
        el.localScale    = scaller != null ? scaller.Scale : new Vector3(1, 1, 1);

        el.position           = GetSpawnPos();
        el.localEulerAngles   = GetRandRotation();
        return el;
    }

    /// <summary>
    /// Axes whose Random flag is off keep the generator's own coordinate.
    /// </summary>
    private Vector3 GetSpawnPos() {
        var x = transform.position.x;
        var y = transform.position.y;
        var z = transform.position.z;

        if (RandomX) {
            // The offset is drawn from 0 to the bounds size and shifted back by half of it around
            // the pivot, e.g. pivot x 10 and size 4 give x between 8 and 12.
            x = Random.Range(0, Renderer.bounds.size.x) + transform.position.x - Renderer.bounds.extents.x;
        }
        if (RandomY) {
            y = Random.Range(0, Renderer.bounds.size.y) + transform.position.y - Renderer.bounds.extents.y;
        }
        if (RandomZ) {
            z = Random.Range(0, Renderer.bounds.size.z) + transform.position.z - Renderer.bounds.extents.z;
        }
        return new Vector3(x,y,z);
    }

    private Vector3 GetRandRotation()
    {
        // Each axis is drawn independently; equal min and max give a fixed angle.
        var rotationX = Random.Range(RandomRotationXFromMin, RandomRotationXFromMax);
        var rotationY = Random.Range(RandomRotationYFromMin, RandomRotationYFromMax);
        var rotationZ = Random.Range(RandomRotationZFromMin, RandomRotationZFromMax);
        return new Vector3(rotationX,rotationY,rotationZ);
    }
}
