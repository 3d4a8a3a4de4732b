/*
 * Keeps undo and redo history as two flat lists of steps, where the Cluster flag marks the first
 * step of each group. Commit appends a session's steps as one group. Undo and Redo pop steps from
 * the end of one list and run them until they reach a Cluster step, and the reversing steps those
 * runs add to a fresh session become one group on the other list.
 */
namespace dormeTix.Core.Undo;

public class UndoManager
{
	public UndoManager()
	{
		this.undoList = [];
		this.redoList = [];
		this.modified = false;
		this.SelectionInfo = null;
		this.limit = -1;
		this.undoCount = 0;
	}

	public bool CanUndo => this.undoList.Count != 0;
	public bool CanRedo => this.redoList.Count != 0;
	public bool IsModified => this.modified;

	public int Limit
	{
		get => this.limit;
		set => this.limit = value;
	}
	public UndoSelectionInfo? SelectionInfo { get; private set; }

	public void Clear()
	{
		this.undoList.Clear();
		this.redoList.Clear();
		this.undoCount = 0;
		this.SelectionInfo = null;
	}

	public void Commit(UndoSession session, bool modified)
	{
		if (session.IsEmpty)
			return;

		// Any new group discards what could be redone.
		this.redoList.Clear();

		UndoInfoBase item = session.Items[0];
		item.Flags |= UndoInfoFlags.Cluster | (modified ? UndoInfoFlags.Modified : 0);
		this.undoList.AddRange(session.Items);
		this.undoCount++;

		// A limit of zero or below, with -1 as the default, means no limit; with a limit of 2, the
		// third commit drops the oldest group so that two remain.
		if (this.limit > 0 && this.undoCount > this.limit)
		{
			for (int lp = 0; lp < this.undoList.Count - 1; lp++)
			{
				if ((this.undoList[lp].Flags & UndoInfoFlags.Cluster) == 0)
					continue;

				// The whole oldest group goes, up to the next group's Cluster item.
				do this.undoList.RemoveAt(lp);
				while ((this.undoList[lp].Flags & UndoInfoFlags.Cluster) == 0);
				this.undoCount--;
				break;
			}
		}
	}

	/// <summary>
	/// Runs an uncommitted session's steps from last to first; steps added through UndoSession.Add
	/// carry no Cluster flag, so all of them run, IsModified keeps its value, and the reversing
	/// steps go to a list that is then discarded.
	/// </summary>
	public void Rollback(UndoSession session, object? context = null)
	{
		List<UndoInfoBase> list = [];
		this.PlayList(session.Items, list, false, context);
	}

	/// <summary>
	/// IsModified is false until the next Undo or Redo. Every stored group is marked modified, so
	/// any later Undo or Redo leaves IsModified true.
	/// </summary>
	public void ResetModified()
	{
		this.modified = false;

		foreach (UndoInfoBase item in this.undoList)
			item.Flags |= UndoInfoFlags.Modified;

		foreach (UndoInfoBase item in this.redoList)
			item.Flags |= UndoInfoFlags.Modified;
	}

	public void Undo(bool modified = false, object? context = null)
	{
		if (this.undoList.Count > 0)
			this.undoCount--;

		this.PlayList(this.undoList, this.redoList, modified, context);
	}

	public void Redo(bool modified = false, object? context = null)
	{
		if (this.redoList.Count > 0)
			this.undoCount++;

		this.PlayList(this.redoList, this.undoList, modified, context);
	}

	/// <summary>
	/// The steps of a group run in the reverse of the order they were added, because the group's
	/// Cluster step is its first.
	/// </summary>
	private void PlayList(List<UndoInfoBase> src, List<UndoInfoBase> dst, bool modified, object? context)
	{
		UndoSession session = new() { Context = context };
		UndoInfoBase? item = null;
		this.SelectionInfo = null;

		while (src.Count != 0)
		{
			item = src[^1];
			src.RemoveAt(src.Count - 1);
			item.Execute(session);

			if ((item.Flags & UndoInfoFlags.Cluster) != 0)
			{
				this.modified = (item.Flags & UndoInfoFlags.Modified) != 0;
				break;
			}
		}

		if (item != null)
			this.SelectionInfo = session.SelectionInfo;

		if (session.Items.Count > 0)
		{
			session.Items[0].Flags |= UndoInfoFlags.Cluster | (modified ? UndoInfoFlags.Modified : 0);
			dst.AddRange(session.Items);
		}
	}

	private readonly List<UndoInfoBase> undoList;
	private readonly List<UndoInfoBase> redoList;
	private bool modified;
	private int limit;
	private int undoCount;
}
