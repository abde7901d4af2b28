/*
 * Tracks a knife built by stacking parts end to end. partList holds the knife's own object first
 * and each attached part after it. size adds each part's partSize to the starting value. tipObject
 * is kept as the last list entry, which is where the next part is placed. Slicing compares size
 * against the next object's size.
 */
using System.Collections.Generic;
using UnityEngine;

public class Knife : MonoBehaviour
{
    public int size = 1;
    public List<GameObject> partList = new List<GameObject>();
    [SerializeField] GameObject tipObject;

    private void Start()
    {
        partList.Add(this.gameObject);
        UpdateTip();
    }

    public void Attach(GameObject part)
    {
        if(part.GetComponent<KnifePart>().connected == true)
        {
            return;
        }
        // Rotation is zeroed during placement so that the axis-aligned collider bounds and the
        // vertical offset are measured in the knife's unrotated frame. The saved angle is restored
        // afterward.
        Vector3 savedRotation = transform.eulerAngles;
        transform.eulerAngles = Vector3.zero;
        part.transform.parent = transform;
        part.transform.localRotation = Quaternion.identity;
        size += part.GetComponent<KnifePart>().partSize;
        Collider2D tipCollider = tipObject.GetComponent<Collider2D>();
        Collider2D partCollider = part.GetComponent<Collider2D>();
        // The offset is the half-height of the tip plus the half-height of the part. For example,
        // extents of 0.5 and 0.3 put the part's centre 0.8 above the tip's centre, so the two
        // touch.
        float totalExtent = tipCollider.bounds.extents.y + partCollider.bounds.extents.y;

        part.transform.position = new Vector2(tipObject.transform.position.x, tipObject.transform.position.y + totalExtent);

        partList.Add(part);

        transform.eulerAngles = savedRotation;

        UpdateTip();
    }

    public void Detach(GameObject part)
    {
        if (partList.Contains(part))
        {
            size -= part.GetComponent<KnifePart>().partSize;
            partList.Remove(part);
            part.transform.parent = null;
            // The remaining parts are copied before the list is cleared, so they can be re-stacked
            // in their old order.
            List<GameObject> tempList = new List<GameObject>(partList);
            foreach (GameObject obj in partList)
            {
                if (obj != gameObject)
                {
                    // Each remaining part has its size removed and its connected flag cleared, so
                    // that Attach accepts it again. Re-attaching then closes the gap left by the
                    // removed part.
                    obj.GetComponent<KnifePart>().connected = false;
                    size -= obj.GetComponent<KnifePart>().partSize;

                }
            }
            partList.Clear();
            tempList.Remove(gameObject);
            partList.Add(this.gameObject);
            UpdateTip();
            foreach (GameObject obj in tempList)
            {
                Attach(obj);
                UpdateTip();
                obj.GetComponent<KnifePart>().connected = true;

            }


        }
    }

    void UpdateTip()
    {
        tipObject = partList[partList.Count - 1];
    }
}
