/*
 * Clears the whole map as one undoable step. The constructor snapshots every cell of the current
 * map and then clears it; Undo reloads the snapshot and Redo clears again.
 */
using UnityEngine;

namespace TankMission
{
    public class DeleteAllOperate : UndoableOperate
    {
        private MapElement[,] oldMap = new MapElement[Config.MAP_LENGTH, Config.MAP_LENGTH];

        public DeleteAllOperate()
        {
            // The snapshot is taken before Redo so that it holds the map as it was before
            // clearing.
            CopyToOldMap();
            Redo();
        }

        private void CopyToOldMap()
        {
            // Both bounds come from the snapshot array, which is Config.MAP_LENGTH square.
            for (int i = 0; i < oldMap.GetLength(0); i++)
            {
                for (int j = 0; j < oldMap.GetLength(1); j++)
                {
                    oldMap[i, j] = currentMap[i, j];
                }
            }
        }

        public override void Undo()
        {
            gameManager.LoadMap(oldMap);
        }

        public override void Redo()
        {
            gameManager.ClearMap();
        }
    }
}
