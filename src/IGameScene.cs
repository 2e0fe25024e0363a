/*
 * Handler of a game scene, a direct child of the "GameScene" root. Scene sends OnEnterScene with the
 * ChangeTo parameter (or the scene object) and OnLeaveScene when the scene is left.
 */
public interface IGameScene : IHandlerBase
{
	void OnEnterScene(object param);
	void OnLeaveScene();
}
