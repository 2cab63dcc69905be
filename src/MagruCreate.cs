/*
 * Builds the chain of ruler segments from the count, color and shape held in MagruMoving's static
 * fields. Each new segment is nested under the mcP child of the one before it. Alternate segments
 * swap which of their two materials gets the chosen color and which gets white. Removing the chain
 * only takes destroying the first segment, since the rest are its descendants.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MagruCreate
{
    bool colorS = true;
    public GameObject mrPrefab;
    /// <summary>
    /// This lookup runs when the object is constructed, so Parent/MrP/Cur must already exist in the
    /// scene at that point.
    /// </summary>
    public Transform mrParent = GameObject.Find("Parent/MrP/Cur").transform;
    public int rank = 3;//层数
    public int shape;
    public Color color1, color2;
    public List<GameObject> CreateMagicRuler()
    {
        var tra = mrParent;
        rank = MagruMoving.rulerCount;
        color1 = MagruMoving.rulerColor;
        color2 = Color.white;
        shape = MagruMoving.rulerShape;
        colorS = true;
        mrPrefab = Resources.Load<GameObject>("Prefab/MagicRuler/MrP/MrC");
        List<GameObject> childs = new List<GameObject>();
        for (int i = 0; i < rank; i++)
        {
            var mrobj = GameObject.Instantiate(mrPrefab, tra);
            // The next segment is parented to this one's mcP child, so the segments form a nested
            // chain rather than a row of siblings.
            tra = mrobj.transform.Find("mcP");
            mrobj.name = "Mrc" + (i + 1);
            mrobj.transform.localEulerAngles = Vector3.zero;
            // Shape 0 loads the magicruler prefab. Any other shape n loads magRuMol followed by
            // n+1, so shape 2 loads magRuMol3.
            var magicrulerobj = GameObject.Instantiate(Resources.Load("Prefab/MagicRuler/MrP/"+(shape==0?"magicruler": "magRuMol" + (shape + 1))) as GameObject, mrobj.transform);
            magicrulerobj.name = "magicruler";
            magicrulerobj.transform.localPosition = Vector3.zero;
            magicrulerobj.transform.localRotation = Quaternion.identity;
            mrobj.transform.GetComponentInChildren<MeshRenderer>().materials[0].color = colorS ? color1 : color2;
            mrobj.transform.GetComponentInChildren<MeshRenderer>().materials[1].color = !colorS ? color1 : color2;
            // Flipping the flag here swaps the two materials' colors on every second segment,
            // which gives the alternating pattern.
            colorS = !colorS;
            childs.Add(mrobj);
        }
        return childs;
    }
    public void DeleteMagicruler()
    {
        if (mrParent.Find("Mrc1"))
            mrParent.Find("Mrc1").gameObject.AddComponent<Destorying>();
    }
}
