public enum ZoomType
{
	Operation, Tactical, AreaSelection
}
