using UnityEngine;

/// <summary>
/// One party slot's damage share on the bottom bar of a special dungeon (GameMain.
/// mBottomRankingObject, filled by DungeonObject). rank is how many other slots scored the same
/// or higher (0 = alone at the top); percent is the slot's whole-percent share of all damage.
/// </summary>
public class BottomRankingObject : MonoBehaviour
{
    public HDLabel RankingLabel;
    public HDLabel PercentLabel;
    public UISlider PercentSlider;
    public GameObject TopObject;

    public int mRank;
    public int mPercent;

    public void Setting(int rank, int percent)
    {
        mRank = rank;
        mPercent = percent;

        // Shown counting from 1, e.g. rank 0 reads "1".
        RankingLabel.ForceText((rank + 1).ToString());
        PercentLabel.ForceText(string.Format("{0}%", percent));
        if (PercentSlider != null)
        {
            PercentSlider.value = Mathf.Clamp01(percent / 100f);
        }
        if (TopObject != null)
        {
            TopObject.SetActive(rank == 0 && percent > 0);
        }
    }
}
