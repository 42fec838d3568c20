/*
 * Saves a shuffled order of tip indices. nextTip walks that order and reshuffles after the last
 * entry, so each tip appears once per cycle.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DataTips
{
	public List<int> indices;
	public int curIndex;

	public DataTips()
	{
	}

	public void Init()
	{
		int count = Singleton<DefDataManager>.Instance.GetTips().Count;
		this.indices = new List<int>();
		this.curIndex = 0;
		for (int i = 0; i < count; i++)
		{
			this.indices.Add(i);
		}
		System.Random rng = new System.Random();
		Helpers.Shuffle<int>(this.indices, rng);
	}

	public string nextTip
	{
		get
		{
			List<string> tips = Singleton<DefDataManager>.Instance.GetTips();
			string result = tips[this.indices[this.curIndex]];
			this.curIndex++;
			// With 4 tips, the fourth read returns the last shuffled index, resets curIndex to 0
			// and reshuffles for the next cycle.
			if (this.curIndex >= this.indices.Count)
			{
				this.curIndex = 0;
				System.Random rng = new System.Random();
				Helpers.Shuffle<int>(this.indices, rng);
			}
			return result;
		}
	}
}
