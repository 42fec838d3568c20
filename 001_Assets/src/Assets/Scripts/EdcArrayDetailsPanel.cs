using System.Collections.Generic;
using UnityEngine;

public class EdcArrayDetailsPanel : MonoBehaviour
{
  public tk2dTextMesh nameLabel;
  public tk2dTextMesh costLabel;
  public tk2dTextMesh[] statLabels;
  public Color statColor = MatchColors.ClandestineCyan;
  public Color buffedStatColor = Color.green;

  private Dictionary<int, DefEdcArray.EdcArrayDetails> mDetails = new Dictionary<int, DefEdcArray.EdcArrayDetails>();

  public void CacheData()																			// the details of the equipped arrays, upgrades don't change during a match
  {
    mDetails.Clear();
    foreach (DefEdcArray def in Singleton<PlayerDataManager>.Instance.GetEquippedEdcArrayDefs())
    {
      mDetails[def.defId] = DefEdcArray.GetDetails(def.defId);
    }
  }

  public void SetUp(int defId, bool right, BuffStats buffStats)
  {
    DefEdcArray.EdcArrayDetails details;
    if (!mDetails.TryGetValue(defId, out details))
    {
      details = mDetails[defId] = DefEdcArray.GetDetails(defId);
    }

    nameLabel.text = details.name;
    costLabel.text = Singleton<DefDataManager>.Instance.GetEdcArrayDef(defId).costString;
    for (int i = 0; i < statLabels.Length; i++)
    {
      bool shown = i < details.stats.Count;
      statLabels[i].gameObject.SetActive(shown);
      if (shown)
      {
        int buff = (int)details.buffTypes[i];
        statLabels[i].text = details.stats[i];
        statLabels[i].color = buffStats != null && buff != (int)BuffType.None && buffStats.mBuffed[buff] ? buffedStatColor : statColor;
      }
    }

    float x = Mathf.Abs(transform.localPosition.x);									// the side of the screen away from the array
    transform.SetLocalPositionX(right ? x : -x);
  }
}
