/*
 * Gathers the steps of one change or one replay; Add clears Cluster, so only the manager marks
 * where groups begin.
 */
namespace dormeTix.Core.Undo;

public class UndoSession
{
	public UndoSession()
	{
		this.SelectionInfo = new();
	}

	public bool IsEmpty => this.items.Count == 0;
	internal List<UndoInfoBase> Items => this.items;
	public object? Context { get; set; }
	public UndoSelectionInfo SelectionInfo { get; }

	public void Add(UndoInfoBase item)
	{
		item.Flags &= ~UndoInfoFlags.Cluster;
		this.items.Add(item);
	}

	public void Clear()
	{
		this.items.Clear();
	}

	private readonly List<UndoInfoBase> items = [];
}
