using System;
using System.Reflection;

using UnityEngine;

/// <summary>
/// Base of the game's scripts: on Awake links the [NonSerialized] component fields to the
/// components of this object and logs every public field left unset in the editor.
/// </summary>
public class CheckedMonoBehaviour : MonoBehaviour
{
	private bool isCheckedMonoBehaviourInitialized = false;

	protected void Awake()
	{
		InitCheckedMonoBehaviour();
		OnAwake();
	}

	protected virtual void OnAwake()
	{
	}

	/// <summary>
	/// Runs once per instance, so it may be called on a prefab before any Awake.
	/// </summary>
	public void InitCheckedMonoBehaviour()
	{
		if (isCheckedMonoBehaviourInitialized)
			return;
		isCheckedMonoBehaviourInitialized = true;

		for (Type type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (field.IsDefined(typeof(NonSerializedAttribute), false) && typeof(Component).IsAssignableFrom(field.FieldType))
					field.SetValue(this, GetComponent(field.FieldType));
			}
		}

		if (GetType().IsDefined(typeof(CanBeAddedInRuntime), true))
			return;

		for (Type type = GetType(); type != typeof(CheckedMonoBehaviour); type = type.BaseType)
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				CheckField(field, type);
		}
	}

	private void CheckField(FieldInfo field, Type type)
	{
		object value = field.GetValue(this);
		string sProblem = null;
		if (IsNull(value))
		{
			if (!field.IsDefined(typeof(CanBeNull), false))
				sProblem = "is null";
		}
		else if (value is string || value is Array)
		{
			Array array = value as Array;
			if ((array == null ? ((string)value).Length : array.Length) == 0)
			{
				if (!field.IsDefined(typeof(CanBeEmpty), false))
					sProblem = "is empty";
			}
			else if (array != null && !array.GetType().GetElementType().IsValueType && !field.IsDefined(typeof(CanHaveNullElements), false))
			{
				for (int n = 0; n < array.Length && sProblem == null; ++n)
				{
					if (IsNull(array.GetValue(n)))
						sProblem = "has a null element at " + n;
				}
			}
		}
		else if (value is int || value is float || value is double || value is long)
		{
			double number = Convert.ToDouble(value);
			if (number == 0 && !field.IsDefined(typeof(CanBeZero), false))
				sProblem = "is zero";
			else if (number < 0 && !field.IsDefined(typeof(CanBeNegative), false))
				sProblem = "is negative";
		}

		if (sProblem != null)
			Debug.LogError("Field '" + field.Name + "' of class '" + type.Name + "' on object '" + name + "' " + sProblem);
	}

	/// <summary>
	/// A destroyed or missing engine object counts as null.
	/// </summary>
	private static bool IsNull(object value)
	{
		return value == null || (value is UnityEngine.Object && (UnityEngine.Object)value == null);
	}
}
