/*
 * Chooses one of three inspector-set Values presets by difficulty and pushes its treasure rate,
 * enemy cap and eagle health into TreasureManager, EnemySpawner and EagleHealthy. SetEnemyValue
 * then applies the preset's enemy tuning to each enemy passed in.
 */
using UnityEngine;

namespace TankMission
{
    public class ValueManager : MonoBehaviour
    {
        private enum Difficulty
        {
            easy=0,normal,difficult
        }

        public static ValueManager Instance { get; private set; }

        [Header("简单难度数值")]
        public Values easy;
        [Header("一般难度数值")]
        public Values normal;
        [Header("困难难度数值")]
        public Values difficult;

        [HideInInspector]
        public Values targetValues;

        private void Awake()
        {
            Instance = this;
        }

        public void SetClassical(string currentMapName)
        {
            int stage;
            // Numeric map names are classic stages; any other name is treated as difficult.
            if (int.TryParse(currentMapName, out stage))
            {
                SetValue(GetDifficulty(stage));
            }
            else
            {
                SetValue(Difficulty.difficult);
            }

        }

        public void SetCustom()
        {
            SetValue(Difficulty.difficult);
        }

          
        public void SetEnemyValue(EnemyHandler enemy)
        {
            enemy.AimRate = targetValues.enemyValues.aimRate;
            // Aim rate is replaced but the other four are multiplied, so a move speed of 4 with
            // multiple 1.5 becomes 6, and applying this twice to one enemy compounds it.
            enemy.RotateSpeed *= targetValues.enemyValues.rotateSpeedMultiple;
            enemy.MoveSpeed *= targetValues.enemyValues.moveSpeedMultiple;
            enemy.AimSpeed *= targetValues.enemyValues.aimSpeedMultiple;
            enemy.ReloadTime *= targetValues.enemyValues.reloadTimeMultiple;
        }

        private Difficulty GetDifficulty(int stage)
        {
            // Stages up to 10 are easy, 11 to 25 normal, 26 and above difficult.
            if (stage < 11) return Difficulty.easy;
            else if(stage<26) return Difficulty.normal;
            else return Difficulty.difficult;
        }

        void SetValue(Difficulty difficulty)
        {
            if (difficulty==Difficulty.easy)
            {
                targetValues = easy;
            }
            else if(difficulty == Difficulty.normal)
            {
                targetValues = normal;
            }
            else
            {
                targetValues = difficult;
            }

            TreasureManager.Instance.probability = targetValues.treasureRate;
            EnemySpawner.Instance.maxCount = targetValues.maxEnemyCountSameTime;
            EagleHealthy.maxHealthy = targetValues.eagleHealthy;
        }
    }
}
