/*
 * Gathers the game's shared constants: map geometry, where MAP_WIDTH is MAP_LENGTH times
 * GRID_WIDTH (13 × 2.5 = 32.5) and GRID_OFFSET is half a cell; the setting key names with their on
 * and off values; and the enemy type indices. It also holds one mutable static sound flag.
 */
namespace TankMission
{
	public class Config
	{
		public static bool openSound = true;
		//游戏命名空间
		public const string GAME_NAMESPACE = "TankMission";
		//地图长宽
		public const int MAP_LENGTH = 13;
		//格子宽度
		public const float GRID_WIDTH = 2.5f;
		//地图宽度
		public const float MAP_WIDTH = 32.5f;
		//格子偏移量
		public const float GRID_OFFSET = 1.25f;
		//地图文件拓展名
		public const string MAP_FILENAME_EXTENSION = "bytes";

		//受到伤害
		public const string TAKE_DAMAGE = "TakeDamage";

		public const float UI_DURATION = 0.1f;

		public const string NAV_MESH = "NavMesh";
		//经典地图解锁关卡
		public const string CLASSICAL_MAP_UPLOCK_STAGE_KEY = "ClassicalMapUnlockStage";
		//是否开启阴影
		public const string SHADOW_OPEN_KEY = "IsShadowOpen";
		//是否开启音效
		public const string SOUND_OPEN_KEY = "IsSoundOpen";
		public const int OPEN = 1;
		public const int DISABLE = 0;

		//------------------------
		//Enemy Settings
		public const int ENEMY_TYPE_COUNT = 4;
		//敌方坦克类型
		public const int ENEMY_1 = 0;
		public const int FAST_ENEMY = 1;
		public const int FOLLOW_ENEMY = 2;
		/// <summary>
		/// The four enemy indices run from 0 to 3, matching ENEMY_TYPE_COUNT.
		/// </summary>
		public const int STRONG_ENEMY = 3;
	}
}
