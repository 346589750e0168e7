/*
 * Runs callbacks after a delay in seconds, which Update counts down each frame. Each pending call
 * occupies a reusable slot: StartDelayCallFunction fills the first free slot or appends one,
 * Update fires and frees expired slots, and the Stop methods free slots without firing them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
/// <summary>
/// 延时执行的函数管理
/// </summary>
public class DelayCallFunctionManager : SingletonSpawningMonoBehaviour<DelayCallFunctionManager> {
    /// <summary>
    /// Slots are freed but never removed, so the list keeps its largest size.
    /// </summary>
    protected List<DelayCallFunction> _delayCallFunctions;

    protected override void Awake()
    {
        base.Awake();
        //初始化存储数据
        _delayCallFunctions = new List<DelayCallFunction>(20);
        // The list starts empty, since 20 is only its capacity, so slots are created by
        // StartDelayCallFunction.
        for(int i =0;i < _delayCallFunctions.Count;i++)
        {
            _delayCallFunctions[i]=new DelayCallFunction();
            _delayCallFunctions[i].Free();
        }
    }
    void Update () {
        for (int i = 0; i < _delayCallFunctions.Count; i++)
        {
            if (!_delayCallFunctions[i]._free)
            {
                // A time of 0 or less fires on the next Update; 0.5 seconds at 60 frames per
                // second fires after about 30 frames.
                _delayCallFunctions[i]._time -= Time.deltaTime;
                if (_delayCallFunctions[i]._time <= 0)
                {
                    // The callback is skipped when the target is null or destroyed, but the slot
                    // is still freed.
                    if (_delayCallFunctions[i]._target != null)
                    {
                        _delayCallFunctions[i]._function.Invoke();
                    }
                    _delayCallFunctions[i].Free();
                }
            }
        }
    }
    /// <summary>
    /// 开始一个延迟调用的函数
    /// </summary>
    /// <param name="target"></param>
    /// <param name="function"></param>
    /// <param name="time"></param>
    public void StartDelayCallFunction(GameObject target,UnityAction function,float time)
    {
        for(int i = 0 ;i < _delayCallFunctions.Count;i++)
        {
            if(_delayCallFunctions[i]._free)
            {
                _delayCallFunctions[i].Word(target, function, time);
                return;
            }
        }
        DelayCallFunction temp = new DelayCallFunction();
        temp.Word(target, function, time);
        _delayCallFunctions.Add(temp);
    }
    /// <summary>
    /// 停止一个延迟显示函数
    /// </summary>
    /// <param name="target"></param>
    /// <param name="function"></param>
    public void StopDelayCallFunction(GameObject target, UnityAction function)
    {
        for (int i = 0; i < _delayCallFunctions.Count; i++)
        {
            // Matches by target and delegate equality and frees only the first matching slot.
            if (_delayCallFunctions[i]._target == target && _delayCallFunctions[i]._function == function)
            {
                _delayCallFunctions[i].Free();
                return;
            }
        }
    }
    public void StopAllDelayCallFunction()
    {
        for (int i = 0; i < _delayCallFunctions.Count; i++)
        {
            _delayCallFunctions[i].Free();
        }
    }
    #region 内部类
    /// <summary>
    /// Word fills a slot and marks it busy; Free clears it and marks it free.
    /// </summary>
    public class DelayCallFunction
    {
        public bool _free;
        public GameObject _target;
        public UnityAction _function;
        public float _time;
        public void Word(GameObject target, UnityAction function, float time)
        {
            _free = false;
            _target = target;
            _function = function;
            _time = time;
        }
        public void Free()
        {
            _free = true;
            _target = null;
            _function = null;
            _time = 0;
        }
    }
    #endregion
}
