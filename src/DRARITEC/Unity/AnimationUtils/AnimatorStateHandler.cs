/*
 * Tracks which animator states are active on each layer and calls registered callbacks when states
 * are entered, left or kept running. States are keyed by the hash of their full path and are
 * created on demand, either by the Add methods or when the animator reports an unknown current
 * state. Each Update call compares the current and next state of every layer with the list saved
 * from the previous call, then runs leave handlers, enter handlers and per-state updates in that
 * order. When speed curves are given, the animator's speed is also set from the state that is
 * playing or being transitioned into.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Generic.Monads;
using UnityEngine;

namespace DRARITEC.Unity.AnimationUtils
{
	public class AnimatorStateHandler
	{
		// Class

		private class TaggedHandler
		{
			/// <summary>
			/// The tag is hashed once here, so Update can match it against the tag hash of each
			/// entered or left state by integer comparison.
			/// </summary>
			public TaggedHandler(string tag, Action handler)
			{
				Handler = handler;
				TagHash = Animator.StringToHash(tag);
			}

			public int TagHash { get; private set; }
			public Action Handler { get; private set; }
		}

		// Fields

		private readonly Animator _animator;
		/// <summary>
		/// Set whenever the constructor receives a curve list, even an empty one; after that, every
		/// Update writes the animator speed.
		/// </summary>
		private readonly bool _updateSpeedFromCurves;
		private readonly Dictionary<int, AnimatorState> _states = new Dictionary<int, AnimatorState>();
		private readonly Dictionary<string, bool> _flags = new Dictionary<string, bool>();
		private readonly List<TaggedHandler> _taggedEnterHandlers = new List<TaggedHandler>();
		private readonly List<TaggedHandler> _taggedLeaveHandlers = new List<TaggedHandler>();
		/// <summary>
		/// Per layer index, the states seen in the previous Update; enters and leaves are found by
		/// comparing against it. It starts empty, so the first Update enters every state it sees.
		/// </summary>
		private Dictionary<int, List<AnimatorState>> _lastStates = new Dictionary<int, List<AnimatorState>>();

		// Constructor

		public AnimatorStateHandler(Animator animator, List<SpeedCurveParameters> curves = null)
		{
			_animator = animator;
			if (curves != null)
			{
				// Dictionary.Add throws on two entries with the same animation name, and the name
				// must be a full state path so its hash matches the animator's fullPathHash.
				curves.ForEach(c => _states.Add(Animator.StringToHash(c.AnimationName), new AnimatorState(c.AnimationName, c.Curve)));
				_updateSpeedFromCurves = true;
			}
		}

		// Properties

		public Animator Animator
		{
			get { return _animator; }
		}

		// Events

		public event Action<Animator, int> OnTransitionBegin;

		// Indexers

		public bool this[string flagName]
		{
			// Writes both the local cache and the animator parameter; the getter reads only the
			// cache, so a flag that was never set through this indexer reads as false.
			set
			{
				_flags[flagName] = value;
				_animator.SetBool(flagName, value);
			}

			get
			{
				bool v;
				return _flags.TryGetValue(flagName, out v) && v;
			}
		}

		// Methods

		public void AddTaggedEnterHandler(string tag, Action handler)
		{
			_taggedEnterHandlers.Add(new TaggedHandler(tag, handler));
		}

		public void AddTaggedLeaveHandler(string tag, Action handler)
		{
			_taggedLeaveHandlers.Add(new TaggedHandler(tag, handler));
		}

		/// <summary>
		/// The path must be the full state path, such as the layer and state name joined by a dot,
		/// so its hash matches fullPathHash; an unknown path registers a new state, so handlers can
		/// be attached before it plays.
		/// </summary>
		public void AddHandlerEveryTick(string fullPath, Action handler)
		{
			int hash = Animator.StringToHash(fullPath);
			if (!_states.ContainsKey(hash))
			{
				_states.Add(hash, new AnimatorState(fullPath));
			}

			_states[hash].AddHandlerEveryTick(handler);
		}

		public void AddEnterHandler(string fullPath, Action handler)
		{
			int hash = Animator.StringToHash(fullPath);
			if (!_states.ContainsKey(hash))
			{
				_states.Add(hash, new AnimatorState(fullPath));
			}

			_states[hash].AddEnterHandler(handler);
		}

		public void AddLeaveHandler(string fullPath, Action handler)
		{
			int hash = Animator.StringToHash(fullPath);
			if (!_states.ContainsKey(hash))
			{
				_states.Add(hash, new AnimatorState(fullPath));
			}

			_states[hash].AddLeaveHandler(handler);
		}

		/// <summary>
		/// The default normalizedTime of 1 is the end of one loop of the state.
		/// </summary>
		public void AddHandler(string fullPath, Action handler, float normalizedTime = 1f)
		{
			int hash = Animator.StringToHash(fullPath);
			if (!_states.ContainsKey(hash))
			{
				_states.Add(hash, new AnimatorState(fullPath));
			}

			_states[hash].AddHandler(normalizedTime, handler);
		}

		public bool HasHandler(string fullPath, Action handler)
		{
			int hash = Animator.StringToHash(fullPath);
			AnimatorState state;
			if (!_states.TryGetValue(hash, out state))
			{
				return false;
			}

			return state.HasHandler(handler);
		}

		/// <summary>
		/// Unlike the Add methods, the Remove methods use the dictionary indexer, which throws
		/// KeyNotFoundException when nothing was ever registered for the path.
		/// </summary>
		public void RemoveHandler(string fullPath, Action handler)
		{
			int hash = Animator.StringToHash(fullPath);
			_states[hash].RemoveHandler(handler);
		}

		public void RemoveEnterHandler(string fullPath, Action handler)
		{
			int hash = Animator.StringToHash(fullPath);
			_states[hash].RemoveEnterHandler(handler);
		}

		public void RemoveLeaveHandler(string fullPath, Action handler)
		{
			int hash = Animator.StringToHash(fullPath);
			_states[hash].RemoveLeaveHandler(handler);
		}

		/// <summary>
		/// Handlers fire only from inside this method, and only for changes between two calls, so a
		/// state entered and left between calls is never seen.
		/// </summary>
		public void Update()
		{
			for (int i = 0; i < _animator.layerCount; ++i)
			{
				// This is non-null only during a transition into a state already in _states; an
				// unregistered target is not tracked until it becomes current.
				AnimatorState next = GetNextAnimatorState(i);
				AnimatorState current = GetCurrentAnimatorState(i);
				List<AnimatorState> all = new List<AnimatorState>(2) { current };
				// While a transition is running, the speed follows the target state; otherwise it
				// follows the current one.
				if (next != null && next != current)
				{
					all.Add(next);
					UpdateSpeed(next);
				}
				else
				{
					UpdateSpeed(current);
				}

				if (!_lastStates.ContainsKey(i))
				{
					_lastStates[i] = new List<AnimatorState>(0);
				}

				// Leaves run before enters, and the tagged handlers for a state run before that
				// state's own Leave or Enter.
				foreach (var state in _lastStates[i])
				{
					if (all.Contains(state))
					{
						continue;
					}

					_taggedLeaveHandlers
						.Where(h => h.TagHash == state.TagHash)
						.ForEach(h => h.Handler());

					state.Leave();
				}

				// Example: layer 0 goes from Idle into a transition to Run, so Run is new in all,
				// gets entered, and OnTransitionBegin fires once for layer 0. When the transition
				// ends, Idle drops out and is left, nothing new is entered, and the event does not
				// fire.
				bool transitionBegan = false;
				foreach (var state in all)
				{
					if (_lastStates[i].Contains(state))
					{
						continue;
					}

					_taggedEnterHandlers
						.Where(h => h.TagHash == state.TagHash)
						.ForEach(h => h.Handler());

					state.Enter();
					transitionBegan = true;
				}

				if (transitionBegan && OnTransitionBegin != null)
				{
					OnTransitionBegin(_animator, i);
				}

				foreach (var state in all)
				{
					state.Update();
				}

				// The new list replaces the old one, so the next call compares against this call's
				// states.
				_lastStates[i] = all;
			}
		}

		private AnimatorState GetCurrentAnimatorState(int layer)
		{
			var animatorInfo = _animator.GetCurrentAnimatorStateInfo(layer);
			AnimatorState state;
			if (_states.TryGetValue(animatorInfo.fullPathHash, out state))
			{
				state.AnimatorStateInfo = animatorInfo;
				state.TagHash = animatorInfo.tagHash;
				return state;
			}

			var newState = new AnimatorState(animatorInfo);
			_states.Add(animatorInfo.fullPathHash, newState);
			return newState;
		}

		private AnimatorState GetNextAnimatorState(int layer)
		{
			if (!_animator.IsInTransition(layer))
			{
				return null;
			}

			var animatorInfo = _animator.GetNextAnimatorStateInfo(layer);
			AnimatorState state;
			if (_states.TryGetValue(animatorInfo.fullPathHash, out state))
			{
				state.AnimatorStateInfo = animatorInfo;
				state.TagHash = animatorInfo.tagHash;
				return state;
			}

			return null;
		}

		private void UpdateSpeed(AnimatorState state)
		{
			if (_updateSpeedFromCurves)
			{
				_animator.speed = state.Speed;
			}
		}

		private float GetDecimalFraction(float floatValue)
		{
			return floatValue > 1 ? floatValue - (int)floatValue : floatValue;
		}
	}
}
