/*
 * Spawns a copy of the Resources prefab Prefabs/PE_FikusLeavesBig and draws it on the Default
 * sorting layer at order -404.
 */
using UnityEngine;

public class GAT_Fikus : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }


    public void SpawnLeaves()
    {
        GameObject leaf = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/PE_FikusLeavesBig"));

        leaf.GetComponent<Renderer>().sortingLayerName = "Default";
        leaf.GetComponent<Renderer>().sortingOrder = -404;
    }

    public void CleanUp()
    {

    }

}
