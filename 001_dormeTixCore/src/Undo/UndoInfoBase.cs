/*
 * Base of every undo step; Flags marks the first step of each group.
 */
namespace dormeTix.Core.Undo;

public abstract class UndoInfoBase
{
	public abstract void Execute(UndoSession session);

	internal UndoInfoFlags Flags { get; set; }

	protected UndoInfoBase()
	{
		this.Flags = 0;
	}
}
