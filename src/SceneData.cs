using System;

/// <summary>
/// 最基础的场景数据队列
/// </summary>
public class SceneData : ILoad
{
	/// <summary>
	/// Owning scene; subclasses that register triggers through it need it set before those calls.
	/// </summary>
	public BaseScene scene;
	#region 初始化
	public SceneData()
    {
	}

	public SceneData(String fileName, Type sceneType, Object parameter)
	{
		FileName = fileName;
		SceneType = sceneType;
		Parameter = parameter;
	}
    #endregion

	#region 属性
	/// <summary>
	/// 文件名
	/// </summary>
	public String FileName { get; set; }

	/// <summary>
	/// 场景类型
	/// </summary>
	public Type SceneType { get; set; }

	/// <summary>
	/// 参数
	/// </summary>
	public Object Parameter { get; set; }
	#endregion

	#region ILoad接口实现
	/// <summary>
	/// 加载
	/// </summary>
	public void Load()
	{
		// Public entry point; subclasses put their loading in OnLoad.
		OnLoad();
	}

	/// <summary>
	/// 加载
	/// </summary>
	protected virtual void OnLoad()
	{
	}

	/// <summary>
	/// 释放
	/// </summary>
	public void Release()
	{
		OnRelease();
	}

	/// <summary>
	/// 释放
	/// </summary>
	protected virtual void OnRelease()
	{
	}

    public EnumObjectState State
    {
        get 
        {
            // Always None; this class tracks no load state.
            return EnumObjectState.None;
        }
    }

    #endregion
}
