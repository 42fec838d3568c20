public enum ProjectileType
{
	STRIKE_MISSILE = 1
}
