/*
 * Every frame, Update hands MessageController's queued responses to their listeners on Unity's
 * main thread.
 */
using UnityEngine;

/// <summary>
/// MessageController 建的隐藏对象上的组件：每帧在主线程把网络线程收到的返回发给监听者
/// </summary>
public class MessageControllerDispatcher : MonoBehaviour
{
	private void Update()
	{
		MessageController.Instance.DispatchResponses();
	}
}
