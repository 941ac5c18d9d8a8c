/*
 * Serializable scroll-list parameters holding the row prefab and lazily created ThemeSlot models.
 */
using System;
using UnityEngine;
using DG.Tweening;
using frame8.ScrollRectItemsAdapter.Util;

[Serializable]
public class ThemeParams : BaseParamsWithPrefabAndLazyData<ThemeSlot>
{
   
}
