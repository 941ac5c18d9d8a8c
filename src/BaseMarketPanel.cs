/*
 * Market panel base whose Setup and RefreshInfo do nothing unless overridden.
 */
using TMPro;
using UnityEngine;

public class BaseMarketPanel : MonoBehaviour
{
    public virtual void Setup()
    {

    }

    public virtual void RefreshInfo()
    {

    }
}
