public interface ITransition {
	void Initialize(StateMachine runner, System.Action onEnterComplete, System.Action onExitComplete);
	void Enter();
	void Exit();
}
