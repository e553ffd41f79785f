namespace TankMission
{
	//界面动画播放完后的回调
	public delegate void AnimationOver();
}
