/*
 * Deletes the element in one grid cell as an undoable step, keeping the previous element so Undo
 * can instantiate it again.
 */
using UnityEngine;

namespace TankMission
{
	public class DeleteOperate : UndoableOperate 
	{
		private MapElement oldMapElement;

		public DeleteOperate(int row, int col) 
		{
			this.row = row;
			this.col = col;
			isShowOutline = true;
			// This is read before Redo runs, so it holds the element being removed.
			oldMapElement = currentMap[row, col];
			Redo();
		}

		public override void Undo()
		{
			gameManager.InstantiateObject(oldMapElement, row, col);
		}

		public override void Redo()
		{
			gameManager.DeleteObject(row, col);
		}
	}
}
