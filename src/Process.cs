using System.Collections.Generic;

public class Process : IProcess
{

	private List<IAction> nodes = new List<IAction>();
	private List<IAction> afterNodes = new List<IAction>();

	/// <summary>
	/// 事件：流程控制完成========
	/// <param name="sender">事件源--流程</param>
	/// <param name="paramMessage">ture强制清除等止流程</param>
	/// </summary>
	public event ProcessCompletedHandler ProcessCompleted;


	/// <summary>
	/// 函数说明：启动执行流程
	/// </summary>
	public void Start()
	{
		// An empty queue completes at once with false, the same as a normal finish.
		if (nodes.Count <= 0)
		{
			CompleteProcess();
		}
		else
		{
			RunAllAsyncNodes();
		}
	}
	/// <summary>
	/// 停止 CancelAction();
	/// </summary>
	public void Stop()
	{
		while (afterNodes.Count > 0)
		{
			IAction action = afterNodes[0];
			action.Cancel();
			afterNodes.RemoveAt(0);
		}

		while (nodes.Count > 0)
		{
			IAction action = nodes[0];
			action.Cancel();
			nodes.RemoveAt(0);
		}

		if (ProcessCompleted != null)
		{
			ProcessCompleted(this, true);
		}
	}
	/// <param name="values">操作队列</param>
	public void Add(params IAction[] values)
	{
		foreach (IAction node in values)
		{
			Add(node);
		}
	}
	/// <param name="node">操作队列</param>
	public void Add(IAction node)
	{
		if (node == null)
			return;

		nodes.Add(node);

		if (node.WaitingToCompleted)
		{
			//加入监控Action是否完成
			node.ActionStateChanged += HandleNodeActionStateChanged;
		}
	}
	/// <param name="sender">操作对象</param>
	/// <param name="state">操作状态</param>
	void HandleNodeActionStateChanged(IAction sender, EnumActionState state)
	{
		if (state == EnumActionState.Completed)
		{
			// Unsubscribe first, so a later report from this action cannot advance the queue again.
			sender.ActionStateChanged -= HandleNodeActionStateChanged;
			// The finished action is taken to be the head. When it is the last one left the
			// process ends; otherwise it is dropped and the next run begins.
			if (nodes.Count <= 1)
			{
				CompleteProcess();
			}
			else
			{
				//去除最上面的一个Action。
				nodes.RemoveAt(0);
				RunAllAsyncNodes();
			}
		}
	}
	/// <summary>
	/// 对列中插入操作
	/// </summary>
	/// <param name="node">操作项</param>
	/// <param name="index">插入位置</param>
	public void Insert(IAction node, int index)
	{
	}
	/// <summary>
	/// 移除指定的对象
	/// </summary>
	/// <param name="node">对象</param>
	public bool Remove(IAction node)
	{
		return nodes.Remove(node);
	}
	/// <summary>
	/// 移出指定位置的操作
	/// </summary>
	/// <param name="index">位置</param>
	public bool RemoveAt(int index)
	{
		if (nodes.Count > index)
		{
			nodes.RemoveAt(index);
		}
		else
		{
			return false;
		}
		return true;
	}
	/// <summary>
	/// 清空
	/// </summary>
	public void Clear(bool sendMessage)
	{
		foreach (IAction node in nodes)
		{
			node.Cancel();
			if (node.WaitingToCompleted)
			{
				node.ActionStateChanged -= HandleNodeActionStateChanged;
			}
		}
		nodes.Clear();

		foreach (IAction node in afterNodes)
		{
			node.Cancel();
			if (node.WaitingToCompleted)
			{
				node.ActionStateChanged -= HandleNodeActionStateChanged;
			}
		}
		afterNodes.Clear();
	}
	/// <summary>
	/// 返回主操作
	/// </summary>
	/// <returns>眼下执行是操作</returns>
	public IAction Peek()
	{
		if (nodes.Count > 0)
			return nodes[0];

		return null;
	}
	/// <summary>
	/// 流程内没完成的行为个数
	/// </summary>
	/// <returns></returns>
	public int Count()
	{
		return nodes.Count;
	}
	/// <summary>
	/// 函数说明：流程控制完成
	/// </summary>
	void CompleteProcess()
	{
		if (afterNodes.Count > 0)
			afterNodes.Clear();

		if (ProcessCompleted != null)
		{
			ProcessCompleted(this, false);
		}
	}
	/// <summary>
	/// 函数说明：流程上面的操作都执行完
	/// </summary>
	void RunAllAsyncNodes()
	{
		// Precondition: nodes is not empty. Actions that don't wait are removed and executed at
		// once, in order. The loop stops at the first waiting one, which stays at the head while
		// it runs so its Completed event can remove it. Each started action is recorded in
		// afterNodes so Stop can cancel it.
		var handle = nodes[0];
		afterNodes.Add(handle);

		while (!handle.WaitingToCompleted)
		{

			//移除一个操作。
			nodes.RemoveAt(0);
			handle.Execute();
			if (nodes.Count == 0)
			{
				handle = null;
				break;
			}
			//添加下一个操作。
			handle = nodes[0];
			afterNodes.Add(handle);


		}
		if (handle == null)
			CompleteProcess();
		else
			handle.Execute();
	}
	/// <summary>
	/// 函数说明：与索引查找
	/// </summary>
	/// <param name="index">索引</param>
	/// <returns>找到的操作</returns>
	public IAction GetNodeAtIndex(int index)
	{
		if (index < 0 || index >= nodes.Count)
		{
			return null;
		}

		return nodes[index];
	}
}
