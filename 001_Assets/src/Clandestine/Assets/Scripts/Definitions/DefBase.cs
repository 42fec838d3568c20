/*
 * Base for definition records. It reads and writes public properties by name through reflection
 * and lists every property in ToString.
 */
using System;
using System.Reflection;

[Serializable]
public class DefBase : IDefinition
{
	public void SetProperty(string propertyName, object value)
	{
		PropertyInfo property = GetType().GetProperty(propertyName);
		// An unknown name is logged and leaves the object unchanged.
		if (property == null)
		{
			Debug.LogError("DefBase.SetProperty - could not find property '{0}' for type '{1}'", propertyName, GetType());
			return;
		}
		// Reflection throws if the value's type does not match the property's type.
		property.SetValue(this, value, null);
	}

	public object GetProperty(string propertyName)
	{
		PropertyInfo property = GetType().GetProperty(propertyName);
		if (property == null)
		{
			// An unknown name returns null, which looks the same as a property whose value is
			// null.
			return null;
		}
		return property.GetValue(this, null);
	}

	public override string ToString()
	{
		PropertyInfo[] properties = GetType().GetProperties();
		string text = string.Format("{0}: ", GetType());
		for (int i = 0; i < properties.Length; i++)
		{
			PropertyInfo propertyInfo = properties[i];
			text += string.Format("{0} = {1}, ", propertyInfo.Name, propertyInfo.GetValue(this, null));
		}
		return text;
	}
}
