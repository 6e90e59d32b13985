// Project class (was missing): the finite state machine (Common.Fsm) that drives the game-server session states.
using System;
using System.Collections.Generic;

namespace Common.Fsm
{
	/// <summary>
	/// States and transitions are enum values (or ints), kept by their int value. A transition is
	/// named per source state: ApplyTransition moves only when the current state has that
	/// transition; otherwise nothing changes. Safe to use from more than one thread.
	/// </summary>
	public class FiniteStateMachine
	{
		public delegate void OnStateChangeDelegate(int fromState, int toState, int transition);

		public OnStateChangeDelegate onStateChange;

		private readonly Dictionary<int, Dictionary<int, int>> transitions = new Dictionary<int, Dictionary<int, int>>();
		private readonly object locker = new object();
		private int currentState = -1;

		private void AddState(object state)
		{
			lock (locker)
			{
				int id = ToId(state);
				if (!transitions.ContainsKey(id))
					transitions.Add(id, new Dictionary<int, int>());
			}
		}

		public void AddAllStates(Type statesEnumType)
		{
			foreach (object state in Enum.GetValues(statesEnumType))
				AddState(state);
		}

		/// <summary>
		/// Adds "from --transition--> to". Both states must have been added. A second transition
		/// with the same name from the same state replaces the first.
		/// </summary>
		public void AddStateTransition(object from, object to, object transition)
		{
			lock (locker)
			{
				int fromId = ToId(from);
				int toId = ToId(to);
				if (!transitions.ContainsKey(fromId))
					throw new ArgumentException("Unknown state: " + from);
				if (!transitions.ContainsKey(toId))
					throw new ArgumentException("Unknown state: " + to);
				transitions[fromId][ToId(transition)] = toId;
			}
		}

		/// <summary>
		/// Returns the state after the call: the target state, or the unchanged current state when
		/// the current state has no such transition.
		/// </summary>
		public int ApplyTransition(object transition)
		{
			int from;
			int to;
			int transitionId = ToId(transition);
			lock (locker)
			{
				Dictionary<int, int> outgoing;
				if (!transitions.TryGetValue(currentState, out outgoing) || !outgoing.TryGetValue(transitionId, out to))
					return currentState;

				from = currentState;
				currentState = to;
			}

			if (onStateChange != null)
				onStateChange(from, to, transitionId);
			return to;
		}

		public int GetCurrentState()
		{
			lock (locker)
			{
				return currentState;
			}
		}

		/// <summary>
		/// Jumps to a state without a transition, so onStateChange is not called.
		/// </summary>
		public void SetCurrentState(object state)
		{
			lock (locker)
			{
				int id = ToId(state);
				if (!transitions.ContainsKey(id))
					throw new ArgumentException("Unknown state: " + state);
				currentState = id;
			}
		}

		private static int ToId(object value)
		{
			return Convert.ToInt32(value);
		}
	}
}
