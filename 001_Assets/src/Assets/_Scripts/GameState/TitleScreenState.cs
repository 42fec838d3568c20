/// <summary>
/// Passes straight through: entry runs the end-of-game phone check, the first Update requests
/// SaveSlotSelect, and leaving removes the splash quad.
/// </summary>
public class TitleScreenState : IState
{
	private bool isInitialized = false;

	public TitleScreenState() {
	}

	public void Enter( StateMachine runner ) {
		isInitialized = true;

		Singleton<PlayerDataManager>.Instance.CheckForEndOfGameRestartPhone();
	}

	public void Exit() {
		GameStateMachine.HideSplash();
	}

	public int Update( float delta ) {
		if( isInitialized ) {
			return GameStateType.SaveSlotSelect;
		}
		
		return GameStateType.None;
	}
}
