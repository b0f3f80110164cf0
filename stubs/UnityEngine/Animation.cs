// Stand-in for the Unity engine: the animator keeps its parameters and calls its state machine behaviours; it has no state machine of its own.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		string name;

		public AnimatorStateInfo(string name) { this.name = name; }

		public bool IsName(string name) => this.name == name;
	}

	public abstract class StateMachineBehaviour : Object
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }

		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class Animator : Behaviour
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		string state;
		// Host side: the state machine behaviours that the animator holds.
		public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

		public void SetBool(string name, bool value) => parameters[name] = value;

		public void SetTrigger(string name) => parameters[name] = true;

		public void SetFloat(string name, float value) => parameters[name] = value;

		public bool GetBool(string name) => parameters.TryGetValue(name, out object value) && (bool)value;

		public float GetFloat(string name) => parameters.TryGetValue(name, out object value) ? (float)value : 0;

		public void Play(string stateName)
		{
			foreach (StateMachineBehaviour b in behaviours)
				if (state != null)
					b.OnStateExit(this, new AnimatorStateInfo(state), 0);
			state = stateName;
			foreach (StateMachineBehaviour b in behaviours)
				b.OnStateEnter(this, new AnimatorStateInfo(state), 0);
		}
	}
}
