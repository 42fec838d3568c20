using System;
using System.Reflection;

[Serializable]
public class DefBase : IDefinition
{
	public void SetProperty(string propertyName, object value)
	{
		PropertyInfo property = base.GetType().GetProperty(propertyName);
		if (property == null)
		{
			Debug.LogError("DefBase.SetProperty - could not find property '{0}' for type '{1}'", new object[]
			{
				propertyName,
				base.GetType()
			});
			return;
		}
		property.SetValue(this, value, null);
	}

	public object GetProperty(string propertyName)
	{
		PropertyInfo property = base.GetType().GetProperty(propertyName);
		object result;
		if (property == null)
		{
			result = null;
			return result;
		}
		result = property.GetValue(this, null);
		return result;
	}

	public override string ToString()
	{
		PropertyInfo[] properties = base.GetType().GetProperties();
		string text = string.Format("{0}: ", base.GetType());
		PropertyInfo[] array = properties;
		for (int i = 0; i < array.Length; i++)
		{
			PropertyInfo propertyInfo = array[i];
			text += string.Format("{0} = {1}, ", propertyInfo.Name, propertyInfo.GetValue(this, null));
		}
		return text;
	}
}
