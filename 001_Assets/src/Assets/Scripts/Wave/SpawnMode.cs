public enum SpawnMode
{
	Chance, Exactly, AllocateStrength
}
