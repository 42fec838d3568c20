/// <summary>
/// Plain data: a flashbang count plus minimum and maximum X and Z bounds.
/// </summary>
public class FlashbangBarrageData
{
    public int numFlashbangs;
	public float maxX;
	public float minX;
	public float maxZ;
	public float minZ;
}
