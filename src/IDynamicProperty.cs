/// <summary>
/// 带属性表的对象（精灵、战斗数据、场景）：PropertyItem 的 Content 改变时回调 Owner.DoPropertyChanged。
/// </summary>
public interface IDynamicProperty
{
    PropertyItem GetProperty(int id);

    void DoPropertyChanged(int id, object oldvalue, object newValue);
}
