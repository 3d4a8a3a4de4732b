/*
 * Undoes property changes by reflection, keeping for each object the original values of named
 * properties. Execute first reads the current values of those same properties into a new
 * PropertyChangeUndoInfo added to the session, which becomes the step that reverses this one. It
 * then writes the stored values back and adds each object to the session's selection.
 */
using System.Reflection;

namespace dormeTix.Core.Undo;

public class PropertyChangeUndoInfo : UndoInfoBase
{
	/// <summary>
	/// Copies both the outer dictionary and each inner dictionary, so later changes to the caller's
	/// dictionaries do not alter the recorded values.
	/// </summary>
	public PropertyChangeUndoInfo(Dictionary<object, Dictionary<string, object?>> origValues)
	{
		this.origValues = new(origValues.Count);
		foreach (KeyValuePair<object, Dictionary<string, object?>> pair in origValues)
			this.origValues.Add(pair.Key, new(pair.Value));
	}
	public PropertyChangeUndoInfo(object obj, string propName, object? origValues)
	{
		this.origValues = [];
		Dictionary<string, object?> values = new() { { propName, origValues } };
		this.origValues.Add(obj, values);
	}

	/// <summary>
	/// Pairs names and values by index; a values array shorter than the names throws, and a
	/// repeated name makes Dictionary.Add throw.
	/// </summary>
	public PropertyChangeUndoInfo(object obj, string[] propName, object?[] origValues)
	{
		this.origValues = [];
		Dictionary<string, object?> values = [];
		for (int lp = 0; lp < propName.Length; lp++)
			values.Add(propName[lp], origValues[lp]);
		this.origValues.Add(obj, values);
	}

	public override void Execute(UndoSession session)
	{
		Dictionary<object, Dictionary<string, object?>> curValues = [];

		// Save current value
		foreach (KeyValuePair<object, Dictionary<string, object?>> pair in this.origValues)
		{
			object o = pair.Key;
			Dictionary<string, object?> values = [];

			foreach (string propName in pair.Value.Keys)
				values.Add(propName, GetValue(o, propName));

			curValues.Add(o, values);
		}
		session.Add(new PropertyChangeUndoInfo(curValues));

		// Rollback value
		foreach (KeyValuePair<object, Dictionary<string, object?>> pair in this.origValues)
		{
			object o = pair.Key;
			foreach (KeyValuePair<string, object?> inner in pair.Value)
				SetValue(o, inner.Value, inner.Key);
			session.SelectionInfo.AddSelectItem(o);
		}
	}

	/// <summary>
	/// A missing property, or any exception from the getter, yields null.
	/// </summary>
	private static object? GetValue(object o, string propName)
	{
		try
		{
			PropertyInfo? pi = o.GetType().GetProperty(propName);
			return pi?.GetValue(o, BindingFlags.Public | BindingFlags.GetProperty, null, null, null);
		}
		catch (Exception)
		{
			return null;
		}
	}

	/// <summary>
	/// A missing property or a failing setter leaves the object unchanged and raises no error.
	/// </summary>
	private static void SetValue(object o, object? v, string propName)
	{
		try
		{
			PropertyInfo? pi = o.GetType().GetProperty(propName);
			pi?.SetValue(o, v, BindingFlags.Public | BindingFlags.SetProperty, null, null, null);
		}
		catch (Exception)
		{
		}
	}

	private readonly Dictionary<object, Dictionary<string, object?>> origValues;
}
