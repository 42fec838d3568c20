public interface IDefData
{
}
