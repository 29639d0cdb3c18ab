using UnityEngine;

/// <summary>
/// The rank list's grid. Its children are the rows: when it starts it shows one row per entry,
/// cloning the first row when there are too few and hiding the rest, and fills each shown row
/// through updateChildrenCallback with its index.
/// </summary>
public class InfinityGridLayoutGroupRank : MonoBehaviour
{
    public delegate void UpdateChildrenCallbackDelegateRank(int index, Transform item);
    public UpdateChildrenCallbackDelegateRank updateChildrenCallback = null;
    private int amount = 0;

    public void SetAmount(int count)
    {
        amount = count;
    }

    private void Start()
    {
        while (transform.childCount < amount)
        {
            Instantiate(transform.GetChild(0).gameObject, transform);
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform item = transform.GetChild(i);
            item.gameObject.SetActive(i < amount);
            if (i < amount && updateChildrenCallback != null)
            {
                updateChildrenCallback(i, item);
            }
        }
    }
}
