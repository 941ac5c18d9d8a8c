/*
 * Serializable list parameters whose Data holds the LeaderBoardSlot rows read by the view holder.
 */
using frame8.ScrollRectItemsAdapter.Util;
[System.Serializable]
public class LeaderBoardParams : BaseParamsWithPrefabAndLazyData<LeaderBoardSlot>
{

}
