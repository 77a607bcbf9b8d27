/*
 * Controls the round's ice map, which shrinks every physics step between StartScaleDown and
 * StopScaleDown. It scatters two groups of child objects: sub objects in an outer ring and
 * on-objects near the centre. ResetMap restores the scale, positions and effector for a new round,
 * and the child lists are built once in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapCtrl : MonoBehaviour
{
    Transform iceMap;
    bool isStartScale = false;
    Vector3 downScaleVec = new Vector3(0.0003f, 0.0003f, 0);
    float defaultSize;

    SubObjectCtrl subCtrl;

    List<GameObject> subObjList = new List<GameObject>();
    Transform subObject;

    List<GameObject> onObjList = new List<GameObject>();
    Transform onObject;


    private void Awake()
    {
        iceMap = transform.Find("iceMap");
        subObject = transform.Find("subObject");
        onObject = transform.Find("onObject");
        subCtrl = transform.Find("moveEffector").GetComponent<SubObjectCtrl>();
        // The original scale is stored so that ResetMap can restore it.
        defaultSize = iceMap.localScale.x;
        for (int i = 0; i < subObject.childCount; i++)
        {
            subObjList.Add(subObject.GetChild(i).gameObject);
        }
        for (int i = 0; i < onObject.childCount; i++)
        {
            onObjList.Add(onObject.GetChild(i).gameObject);
        }
        ResetPosSubObjects();
    }

    public void StartScaleDown()
    {
        isStartScale = true;
    }
    public void StopScaleDown()
    {
        isStartScale = false;
    }
    public void ResetMap()
    {
        ResetPosSubObjects();
        ResetPosOnObjects();
        subCtrl.ResetEffector();
        iceMap.localScale = new Vector3(defaultSize, defaultSize, 1);
    }

    void FixedUpdate()
    {
        if (!isStartScale)
        {
            return;
        }
        // Shrinks by 0.0003 per fixed step, which is 0.015 per second at the default 0.02 s step.
        iceMap.localScale -= downScaleVec;
    }

    public void ResetPosSubObjects()
    {
        for (int i = 0; i < subObjList.Count; i++)
        {
            Vector2 newPos = Random.insideUnitCircle;
            // The distance from the centre is 6+5r for a random r between 0 and 1, which places
            // each object in a ring from 6 to 11. For example, r=0.5 puts it at 8.5.
            subObjList[i].transform.position = newPos.normalized * 6 + newPos * 5;
            // Adds to the current rotation rather than setting it.
            subObjList[i].transform.Rotate(0, 0, Random.Range(0f, 360f));
        }
    }
    public void ResetPosOnObjects()
    {
        for (int i = 0; i < onObjList.Count; i++)
        {
            Vector2 newPos = Random.insideUnitCircle;
            // Places the object within 2.5 units of the centre, and ActiveObj makes it visible
            // again.
            onObjList[i].transform.position = newPos * 2.5f;
            onObjList[i].GetComponent<OnObjectCtrl>().ActiveObj();
        }
    }
}
