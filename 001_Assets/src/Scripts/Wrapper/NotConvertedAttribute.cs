public class NotConvertedAttribute : System.Attribute
{
}
