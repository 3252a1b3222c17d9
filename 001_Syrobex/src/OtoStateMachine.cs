/*
 * Base for components whose state logic lives in an Animator controller. Awake hashes the
 * "Layer.State" names from _stateActionsDefinition into _stateActions, then calls _onAwake;
 * derived classes drive the machine by calling UpdateState. UpdateState remembers each layer's
 * last fullPathHash in _layerStates and reports a change through _onStateTransition. It then runs
 * the current state's action on every call, not only when the state is entered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Animator のステートマシンで動くコンポーネントの基底。
/// 遷移は Animator（コントローラ）が bool パラメータを見て行い、ここでは UpdateState のたびに各レイヤーの
/// 今の状態を読んで、変わっていれば _onStateTransition を、続けてその状態のアクション
/// （_stateActionsDefinition の "レイヤー名.状態名"）を (state, prevState) で呼ぶ。
/// 状態とパラメータは Animator.StringToHash の値で表す。
/// </summary>
[RequireComponent(typeof(Animator))]
public abstract class OtoStateMachine : OtoBehavior
{
	/// <summary>まだどの状態でもないこと</summary>
	public const int StateInvalid = 0;

	protected Animator _animator;

	/// <summary>
	/// Keys are Animator.StringToHash of "Layer.State", which matches a state's fullPathHash.
	/// </summary>
	private Dictionary<int, Action<int, int>> _stateActions;
	private int[] _layerStates;

	/// <summary>ベースレイヤーの今の状態</summary>
	public int State { get; private set; }

	protected int _hash(string stateName)
	{
		return Animator.StringToHash(stateName);
	}

	/// <summary>
	/// Only hashes the name; nothing is added to the Animator.
	/// </summary>
	protected int _addParam(string paramName)
	{
		return Animator.StringToHash(paramName);
	}

	protected bool _getBool(int param)
	{
		return _animator.GetBool(param);
	}

	protected void _setBool(int param, bool value)
	{
		_animator.SetBool(param, value);
	}

	protected override void Awake()
	{
		base.Awake();
		_animator = GetComponent<Animator>();
		State = StateInvalid;
		_stateActions = new Dictionary<int, Action<int, int>>();
		foreach (KeyValuePair<string, Action<int, int>> action in _stateActionsDefinition())
		{
			// Duplicate names overwrite each other, and the later entry wins.
			_stateActions[_hash(action.Key)] = action.Value;
		}
		_onAwake();
	}

	protected override void Start()
	{
		base.Start();
		StartCoroutine(_onStart());
	}

	protected void OnDisable()
	{
		_onDisable();
	}

	protected void OnDestroy()
	{
		_onDestroy();
	}

	protected virtual void _onAwake() { }

	protected virtual IEnumerator _onStart()
	{
		yield break;
	}

	protected virtual void _onDisable() { }

	protected virtual void _onDestroy() { }

	/// <summary>
	/// 状態名（"レイヤー名.状態名"）ごとのアクション
	/// </summary>
	protected abstract Dictionary<string, Action<int, int>> _stateActionsDefinition();

	/// <summary>
	/// いずれかのレイヤーの状態が変わった直後、その状態のアクションより前に呼ばれる
	/// </summary>
	protected virtual void _onStateTransition(int state, int prevState) { }

	/// <summary>
	/// 各レイヤーの今の状態を読み、遷移とアクションを処理する。毎フレーム呼ぶ。
	/// </summary>
	protected void UpdateState()
	{
		int layerCount = _animator.layerCount;
		if (_layerStates == null || _layerStates.Length != layerCount)
		{
			// New entries are 0, which equals StateInvalid, so the first update reports a
			// transition on each layer whose state hash is not 0.
			_layerStates = new int[layerCount];
		}
		for (int layer = 0; layer < layerCount; layer++)
		{
			int prevState = _layerStates[layer];
			int state = _animator.GetCurrentAnimatorStateInfo(layer).fullPathHash;
			_layerStates[layer] = state;
			if (layer == 0)
			{
				State = state;
			}
			if (state != prevState)
			{
				_onStateTransition(state, prevState);
			}
			Action<int, int> action;
			if (_stateActions.TryGetValue(state, out action))
			{
				// After the first frame in a state, prevState equals state, which lets an action
				// tell entering a state from staying in it.
				action(state, prevState);
			}
		}
	}
}
