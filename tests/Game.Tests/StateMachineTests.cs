using System.Collections.Generic;
using UnityEngine;
using Xunit;

// StateMachine with the FadeStateTransition that SaveSlotSelectState installs: exit under black, enter, fade in, then updates.
public class StateMachineTests : GameTest
{
	class Probe : IState
	{
		public string name;
		public List<string> log;
		public int next, updates;
		public void Enter(StateMachine runner) { log.Add(name + ".Enter"); }
		public void Exit() { log.Add(name + ".Exit"); }
		public int Update(float delta) { updates++; return next; }
	}

	[Fact]
	public void GotoFadesOutExitsEntersFadesInThenUpdates()
	{
		new GameObject("UICamera").AddComponent<Camera>().gameObject.AddComponent<tk2dCamera>();
		var log = new List<string>();
		var a = new Probe { name = "A", log = log };
		var b = new Probe { name = "B", log = log };
		StateMachine machine = new GameObject("Machine").AddComponent<StateMachine>();
		machine.AddState(1, a);
		machine.AddState(2, b);
		machine.SetTransition(new FadeStateTransition(1f));

		machine.Goto(1);
		Assert.Equal(new[] { "A.Enter" }, log);
		tk2dSlicedSprite quad = GameObject.Find("FadeQuad").GetComponent<tk2dSlicedSprite>();
		Assert.Equal(1f, quad.color.a);
		PlayerLoop.Run(1.3f);
		Assert.Equal(0, a.updates);
		PlayerLoop.Run(0.5f);
		Assert.False(quad.gameObject.activeSelf);
		Assert.True(a.updates > 0);

		machine.OnNextExit = () => log.Add("next exit");
		machine.OnNextEnter = () => log.Add("next enter");
		a.next = 2;
		PlayerLoop.Step();
		int frozen = a.updates;
		PlayerLoop.Run(0.8f);
		Assert.Equal(new[] { "A.Enter" }, log);
		Assert.True(quad.gameObject.activeSelf && quad.color.a > 0.5f && quad.color.a < 1f);
		PlayerLoop.Run(0.3f);
		Assert.Equal(new[] { "A.Enter", "A.Exit", "B.Enter", "next exit" }, log);
		Assert.Equal(1f, quad.color.a);
		PlayerLoop.Run(1.2f);
		Assert.Equal(frozen, a.updates);
		Assert.Equal(0, b.updates);
		PlayerLoop.Run(0.5f);
		Assert.Equal("next enter", log[^1]);
		Assert.True(b.updates > 0 && !quad.gameObject.activeSelf);

		a.next = 0;
		b.next = 1;
		PlayerLoop.Run(4f);
		Assert.Equal(new[] { "A.Enter", "A.Exit", "B.Enter", "next exit", "next enter", "B.Exit", "A.Enter" }, log);
		Assert.Equal(1, machine.currentStateType);
	}
}
