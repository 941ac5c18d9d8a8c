// Stand-in for the frame8 scroll-view adapter (SRIA, "ScrollRectItemsAdapter"): plain, one views holder per item
// made from the prefab under the content, then updated through the adapter's methods; no recycling.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace frame8.Logic.Misc.Visual.UI.MyListView { class NamespaceMarker { } }
namespace frame8.Logic.Misc.Visual.UI.MonoBehaviours { class NamespaceMarker { } }

namespace frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter
{
    public abstract class AbstractViewsHolder
    {
        public RectTransform root;
        public int ItemIndex { get; set; }

        // Copies the prefab as this holder's root, then collects the views from it.
        public virtual void Init(RectTransform rootPrefab, int itemIndex, bool activateRootGameObject = true, bool callCollectViews = true)
        {
            GameObject go = UnityEngine.Object.Instantiate(rootPrefab.gameObject);
            root = go.transform as RectTransform;
            if (activateRootGameObject) go.SetActive(true);
            ItemIndex = itemIndex;
            if (callCollectViews) CollectViews();
        }

        public virtual void CollectViews() { }
    }

    public abstract class BaseItemViewsHolder : AbstractViewsHolder { }

    [Serializable]
    public class BaseParams
    {
        public RectTransform content;
    }

    [RequireComponent(typeof(ScrollRect))]
    public abstract class SRIA<TParams, TItemViewsHolder> : MonoBehaviour
        where TParams : BaseParams, new() where TItemViewsHolder : AbstractViewsHolder
    {
        [SerializeField] protected TParams _Params = new TParams();
        readonly List<TItemViewsHolder> holders = new List<TItemViewsHolder>();
        int itemsCount;

        protected virtual void Awake() { }
        /// <summary>
        /// Awake and Start do nothing in this stub, while in SRIA Start sets the adapter up.
        /// </summary>
        protected virtual void Start() { }

        protected abstract TItemViewsHolder CreateViewsHolder(int itemIndex);
        protected abstract void UpdateViewsHolder(TItemViewsHolder newOrRecycled);

        // Drops the old holders and makes one per item under the content (all made first, then all updated in order).
        public virtual void ResetItems(int itemsCount, bool contentPanelEndEdgeStationary = false, bool keepVelocity = false)
        {
            foreach (var vh in holders) if (vh.root != null) Destroy(vh.root.gameObject);
            holders.Clear();
            this.itemsCount = itemsCount;
            RectTransform parent = _Params.content != null ? _Params.content : GetComponent<ScrollRect>().content;
            if (parent == null) parent = transform as RectTransform;
            for (int i = 0; i < itemsCount; i++)
            {
                var vh = CreateViewsHolder(i);
                vh.root.SetParent(parent, false);
                holders.Add(vh);
            }
            foreach (var vh in holders) UpdateViewsHolder(vh);
        }

        public void Refresh() { Refresh(false); }
        public virtual void Refresh(bool contentPanelEndEdgeStationary = false, bool keepVelocity = false) { ResetItems(itemsCount, contentPanelEndEdgeStationary, keepVelocity); }

        public TItemViewsHolder GetItemViewsHolder(int vhIndex) => vhIndex >= 0 && vhIndex < holders.Count ? holders[vhIndex] : null;
    }
}

namespace frame8.ScrollRectItemsAdapter.Util
{
    using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;

    [Serializable]
    public class BaseParamsWithPrefab : BaseParams
    {
        public RectTransform itemPrefab;
    }

    [Serializable]
    public class BaseParamsWithPrefabAndLazyData<T> : BaseParamsWithPrefab
    {
        public Func<int, T> NewModelCreator;
        LazyList<T> data;
        public LazyList<T> Data { get => data ??= new LazyList<T>(i => NewModelCreator(i), 0); set => data = value; }
    }

    // A list of a given length whose models are made by the creator when first read.
    public class LazyList<T>
    {
        readonly Func<int, T> creator;
        readonly List<T> items = new List<T>();
        readonly List<bool> made = new List<bool>();

        public LazyList(Func<int, T> newValueCreator, int initialCount = 0) { creator = newValueCreator; Add(initialCount); }

        public int Count => items.Count;

        public T this[int index]
        {
            get
            {
                if (!made[index]) { items[index] = creator(index); made[index] = true; }
                return items[index];
            }
            set { items[index] = value; made[index] = true; }
        }

        public void Add(int count) { for (int i = 0; i < count; i++) { items.Add(default(T)); made.Add(false); } }
        public void InitWithNewCount(int newCount) { Clear(); Add(newCount); }
        public void Clear() { items.Clear(); made.Clear(); }
    }

    public interface ILazyListSimpleDataManager<T>
    {
        LazyList<T> Data { get; }
        void Refresh();
    }

    public static class LazyListSimpleDataManagerExtensions
    {
        // Adds count models (made when first read) and refreshes the views.
        public static void LazyAddItems<T>(this ILazyListSimpleDataManager<T> manager, int count)
        {
            manager.Data.Add(count);
            manager.Refresh();
        }
    }
}

namespace frame8.ScrollRectItemsAdapter.Util.GridView
{
    using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;

    [Serializable]
    public class GridParams : BaseParams
    {
        public RectTransform cellPrefab;
    }

    public abstract class CellViewsHolder : AbstractViewsHolder
    {
        // The cell's views: by default the root's first child.
        protected virtual RectTransform GetViews() => root.childCount > 0 ? root.GetChild(0) as RectTransform : root;
    }

    // A grid of _CellsCount cells, each made from the params' cell prefab.
    public abstract class GridAdapter<TParams, TCellVH> : SRIA<TParams, TCellVH>
        where TParams : GridParams, new() where TCellVH : CellViewsHolder, new()
    {
        protected int _CellsCount;

        protected abstract void UpdateCellViewsHolder(TCellVH viewsHolder);

        protected sealed override TCellVH CreateViewsHolder(int itemIndex)
        {
            var vh = new TCellVH();
            vh.Init(_Params.cellPrefab, itemIndex);
            return vh;
        }

        protected sealed override void UpdateViewsHolder(TCellVH newOrRecycled) { UpdateCellViewsHolder(newOrRecycled); }

        public override void Refresh(bool contentPanelEndEdgeStationary = false, bool keepVelocity = false) { ResetItems(_CellsCount, contentPanelEndEdgeStationary, keepVelocity); }

        public TCellVH GetCellViewsHolder(int cellViewHolderIndex) => GetItemViewsHolder(cellViewHolderIndex);
    }
}
