/*
 * Keeps the history of map edits as two stacks of operations. AddOperate pushes an operation and
 * clears the redo history. Undo and redo each pop from one stack, run the operation, push it onto
 * the other and, if asked, outline the edited cell. The buttons are refreshed after every change,
 * so a click handler is reachable only when its stack is non-empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace TankMission
{
    public class UndoRedoManager : MonoBehaviour
    {
        //撤销和重做按钮
        public Button undoButton;
        public Button redoButton;
        //用于显示撤销、重做之后所在位置的选框
        public ConstructionCameraManager constructionCameraManager;

        //撤销和重做栈
        private Stack<UndoableOperate> undoStack = new Stack<UndoableOperate>();
        private Stack<UndoableOperate> redoStack = new Stack<UndoableOperate>();

        //判断栈是否不为空
        private bool CanUndo { get { return undoStack.Count !=0; } }
        private bool CanRedo { get { return redoStack.Count !=0; } }


        //更新按钮是否可点击
        private void UpdateButtonInteractable()
        {
            undoButton.interactable = CanUndo;
            redoButton.interactable = CanRedo;
        }

        //添加操作
        public void AddOperate(UndoableOperate operate)
        {
            undoStack.Push(operate);//压入撤销栈
            // A new edit makes the undone operations stale, so they can no longer be redone.
            redoStack.Clear();//清空重做栈
            UpdateButtonInteractable();
        }
        //清除所有操作
        public void ClearOperates()
        {
            undoStack.Clear();
            redoStack.Clear();
            UpdateButtonInteractable();
        }

        public void OnUndoButtonClick()
        {
            // Pop throws on an empty stack, so this handler relies on the button having been
            // disabled by UpdateButtonInteractable.
            UndoableOperate lastOperate = undoStack.Pop();//弹出上个操作
            lastOperate.Undo();//撤销
            redoStack.Push(lastOperate);//压入重做栈

            //显示选框
            if (lastOperate.isShowOutline)
            {
                // The operation's row and column mark the cell it touched.
                constructionCameraManager.ShowGridOutline(lastOperate.row, lastOperate.col);
            }
            UpdateButtonInteractable();
        }

        public void OnRedoButtonClick()
        {
            // Same pattern as undo, in the opposite direction; the redo button is enabled only
            // while redoStack has entries.
            UndoableOperate lastOperate = redoStack.Pop();//弹出上个操作
            lastOperate.Redo();//重做
            undoStack.Push(lastOperate);//压入撤销栈

            //显示选框
            if(lastOperate.isShowOutline)
            {
                constructionCameraManager.ShowGridOutline(lastOperate.row, lastOperate.col);
            }
            UpdateButtonInteractable();
        }
    }

    //操作
    abstract public class UndoableOperate
    {
        public int row;
        public int col;

        /// <summary>
        /// Set by single-cell operations; clearing the whole map leaves it false, so no cell is
        /// outlined.
        /// </summary>
        public bool isShowOutline;//撤销和重做之后是否显示选框

        protected GameMapManager gameManager;
        /// <summary>
        /// Holds the map array that gameManager.currentMap referred to when the operation was
        /// created.
        /// </summary>
        protected MapElement[,] currentMap;

        public abstract void Undo();//撤销方法
        public abstract void Redo();//重做方法

        /// <summary>
        /// The base constructor runs before the derived constructor body, so gameManager and
        /// currentMap are set before derived constructors read the map or call Redo.
        /// </summary>
        public UndoableOperate()
        {
            gameManager = GameMapManager.GetInstance();
            currentMap = gameManager.currentMap;
        }
    }
}
