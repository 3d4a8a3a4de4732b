/*
 * Tests UndoManager using a Box whose Value changes are recorded as property-change entries
 * grouped into sessions. It covers commit, undo, redo, rollback and the modified flag, then the
 * limit on stored groups.
 */
using dormeTix.Core.Undo;

using Xunit;

namespace dormeTix.Core.Tests;

public class UndoManagerTests
{
	private sealed class Box
	{
		public int Value { get; set; }
	}

	// One commit of two changes, each recorded before it is made, as an editor does; modified is
	// the state before the commit, which Undo restores.
	private static void Edit(UndoManager manager, Box box, int first, int second, bool modified = false)
	{
		UndoSession session = new();
		session.Add(new PropertyChangeUndoInfo(box, nameof(Box.Value), box.Value));
		box.Value = first;
		session.Add(new PropertyChangeUndoInfo(box, nameof(Box.Value), box.Value));
		box.Value = second;
		manager.Commit(session, modified);
	}

	[Fact]
	public void CommitUndoRedoRollback()
	{
		Box box = new();
		UndoManager manager = new();
		Edit(manager, box, 1, 2);
		Edit(manager, box, 3, 4, true);

		// Undoing the second commit gives back 2 and that commit's recorded modified flag, true.
		manager.Undo(true);
		Assert.Equal(2, box.Value);
		Assert.True(manager.IsModified);
		Assert.Contains(box, manager.SelectionInfo!.Items);
		manager.Redo();
		Assert.Equal(4, box.Value);
		manager.Undo(true);
		manager.Undo(true);
		Assert.Equal(0, box.Value);
		Assert.False(manager.IsModified);
		Assert.False(manager.CanUndo);

		UndoSession session = new();
		session.Add(new PropertyChangeUndoInfo(box, nameof(Box.Value), box.Value));
		box.Value = 9;
		// Rollback undoes the uncommitted session, putting back 0, and keeps the redo history;
		// only the next commit clears it.
		manager.Rollback(session);
		Assert.Equal(0, box.Value);
		Assert.True(manager.CanRedo);
		Edit(manager, box, 5, 6);
		Assert.False(manager.CanRedo);
	}

	[Fact]
	public void LimitDropsTheOldestWholeGroup()
	{
		Box box = new();
		UndoManager manager = new() { Limit = 2 };
		Edit(manager, box, 1, 2);
		Edit(manager, box, 3, 4);
		Edit(manager, box, 5, 6);

		// With Limit 2, the first commit was dropped whole, so two undos stop at 2 instead of
		// reaching 0.
		manager.Undo();
		manager.Undo();
		Assert.Equal(2, box.Value);
		Assert.False(manager.CanUndo);
	}
}
