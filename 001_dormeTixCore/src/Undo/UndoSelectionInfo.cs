/*
 * Collects the objects an undo pass touched, each reference at most once, plus an optional
 * parameter.
 */
namespace dormeTix.Core.Undo;

public class UndoSelectionInfo
{
	public UndoSelectionInfo()
	{
		this.Items = [];
	}
	public List<object> Items { get; }
	public object? Param { get; set; }

	public void AddSelectItem(object obj)
	{
		if (this.Items.Exists(o => o == obj))
			return;

		this.Items.Add(obj);
	}

	public void RemoveSelectItem(object obj)
	{
		this.Items.Remove(obj);
	}
}
