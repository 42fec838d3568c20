public interface IState {
	void Enter(StateMachine runner);
	void Exit();
	int Update(float delta);
}
