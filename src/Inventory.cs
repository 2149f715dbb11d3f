using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tank's ammunition: how many of each weapon it holds, -1 or less for no count.
/// </summary>
public class Inventory : MonoBehaviour
{
    public List<int> WeaponCount;

    public void CloseInventory()
    {
        GetComponent<Initialization>().inventoryOpen = false;
    }
}
