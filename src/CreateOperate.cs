/*
 * Places a map element in one grid cell as an undoable step: the constructor applies it at once
 * through Redo, and Undo deletes the cell's object again.
 */
using UnityEngine;

namespace TankMission
{
	public class CreateOperate : UndoableOperate 
	{
		private MapElement newMapElement;

		public CreateOperate(MapElement newMapElement, int row, int col) {
			this.newMapElement = newMapElement;
			this.row = row;
			this.col = col;
			isShowOutline = true;
			Redo();
		}

		public override void Undo()
		{
			gameManager.DeleteObject(row, col);
		}

		public override void Redo()
		{
			gameManager.InstantiateObject(newMapElement, row, col);
		}
	}
}
