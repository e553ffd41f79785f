using UnityEngine;

namespace TankMission
{
	public class RotateOperate : UndoableOperate 
	{
		private TankGameObject tankGameObject;
		
		public RotateOperate(int row, int col) {
			this.row = row;
			this.col = col;
			isShowOutline = true;
			//更新TG所在的单元格
			UpdateTGOInstance();
			Redo();
		}
		
		/// <summary>
		/// 更新TankGameObject实例对象
		/// </summary>
		private void UpdateTGOInstance() {
			// Needs a live instance at the cell; an empty cell makes this throw.
			tankGameObject = gameManager.currentMapInstances[row, col].GetComponent<TankGameObject>();
		}
		
		/// <summary>
		/// 旋转到上一个状态
		/// </summary>
		private void RotateToLast() {
			// Re-fetched because undo or redo of other actions may have replaced the instance.
			UpdateTGOInstance();
			tankGameObject.Rotate();
			tankGameObject.Rotate();
			if (tankGameObject is BrickHalf || tankGameObject is IronHalf) { tankGameObject.Rotate(); tankGameObject.Rotate(); }
			// Three forward steps equal one step back for four states; halves cycle through six, so
			// they take five.
			currentMap[row, col].rotation = tankGameObject.Rotate();
		}
		
		/// <summary>
		/// 旋转到下一个状态
		/// </summary>
		private void RotateToNext() {
			UpdateTGOInstance();
			currentMap[row, col].rotation = tankGameObject.Rotate();
		}
		
		/// <summary>
		/// 撤销操作
		/// </summary>
		public override void Undo() {
			RotateToLast();
		}
		
		/// <summary>
		/// 重做操作
		/// </summary>
		public override void Redo() {
			RotateToNext();
		}
	}
}
