/*
 * Every frame lays out rows of primitive cubes from the serialized row settings: row i sits i
 * times its own vertical gap above this object, and its cubes step right from the left offset by
 * the column gap. A row's cube array is rebuilt, destroying old cubes, when its count changes, and
 * missing cubes are created on demand.
 */
using System;
using UnityEngine;

[Serializable]
public class CubeColRaw
{
    public float left;
    //行里的列
    public int count = 1;
    //一列的间隔
    public float colGap = 1f;
    //行间隔
    public float velGap = 1f;
    public GameObject[] gos;

}


public class CubePositionSetting : MonoBehaviour
{
    Transform trans;
    // Start is called before the first frame update
    void Start()
    {
        trans = transform;
    }

    public CubeColRaw[] cubeColRaws;
    // Update is called once per frame
    void Update()
    {
        if (cubeColRaws == null) return;
        for (int i = 0; i < cubeColRaws.Length; i++)
        {
            CubeColRaw cubeColRaw = cubeColRaws[i];
            for (int j = 0; j < cubeColRaw.count; j++)
            {
                var pos = trans.position;
                // E.g. left 0.5, colGap 1 and j = 2 put the cube 2.5 right of this object.
                pos.x = pos.x + cubeColRaw.left + (j) * cubeColRaw.colGap;
                pos.y = pos.y + i * cubeColRaw.velGap;
                if (cubeColRaw.gos == null)
                {
                    cubeColRaw.gos = new GameObject[cubeColRaw.count];
                }
                else
                if (cubeColRaw.count != cubeColRaw.gos.Length)
                {
                    // Old cubes are destroyed before reallocating so none stay in the scene
                    // untracked.
                    for (int k = 0; k < cubeColRaw.gos.Length; k++)
                    {
                        Destroy(cubeColRaw.gos[k]);
                    }
                    cubeColRaw.gos = new GameObject[cubeColRaw.count];
                }
                if (cubeColRaw.gos[j] == null)
                {
                    cubeColRaw.gos[j] = GameObject.CreatePrimitive(PrimitiveType.Cube);
                }
                cubeColRaw.gos[j].transform.position = pos;
            }
        }
    }
}
