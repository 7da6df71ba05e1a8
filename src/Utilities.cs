/*
 * Static helpers for a Unity game client: they parse "key=value;" parameter strings, create
 * objects by reflection, produce sequential and random numbers, look up quality colours, total
 * team fight values, load XML, and instantiate and restyle UI models and labels through
 * ResourcesManager. The game-data helpers fetch modules from ModuleManager.Instance and prototypes
 * from PrototypeManager.Instance at call time, so those singletons must be ready first. The only
 * state shared across calls is the sequence counter guarded by ObjectLock, one Random instance,
 * and a quality colour cache that is built on first use. Both CreateUIModel overloads load an
 * instance, parent and scale it, set its layer with SetModelsInLayer, change its shaders and then
 * attach UIModelDepth.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using UnityEngine;
using System.Linq;

/// <summary>
/// Every member is static, so callers never need an instance; the static fields below are shared by
/// all callers.
/// </summary>
public class Utilities
{
    private static Dictionary<string, int> ky;
    private static Dictionary<string, int> kz;
    /// <summary>
    /// Counter behind NextNumber; it is read and incremented only while ObjectLock is held.
    /// </summary>
    private static int number = 0;
    /// <summary>
    /// Public, so any other code that locks this object blocks NextNumber for as long as it holds
    /// the lock.
    /// </summary>
    public static object ObjectLock = new object();
    /// <summary>
    /// A single shared generator; both RandomNumber overloads draw from it, so their values come
    /// from one sequence.
    /// </summary>
    private static System.Random random = new System.Random();
    //品质颜色
    static Dictionary<int, string> dicQualityColor = null;
    
    /// <summary>
    /// 将字符串型参数转换成字符串型数组,例如str="atk=30;def=120;"转换到{"atk","30","def","120"}
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    public static string[] Params2Array(string param)
    {
        // An empty array, not null, is returned for every rejected input, so callers can test
        // Length alone.
        string[] ret = new string[0];
        if (param == null || param == string.Empty)
        {
            return ret;
        }
        string str = param.Trim();
        // Strings shorter than three characters cannot hold a key, '=' and a value, so they are
        // rejected early.
        if (str.Length < 3)
        {
            return ret;
        }
        // Only one trailing ';' is removed; without this, Split would leave an empty last element
        // and make the count odd.
        if (str.Substring(str.Length - 1, 1) == ";")
        {
            str = str.Substring(0, str.Length - 1);
        }
        // Both separators are split at once, so the result alternates key, value, key, value;
        // "atk=30;def=120" gives four elements.
        ret = str.Split(new char[] { '=', ';' });
        // An odd count means some pair has no value; for example, "atk=30;def" splits into three
        // elements, and the whole input is then discarded rather than partly kept.
        if (ret.Length % 2 == 1)
        {
            ret = new string[0];
        }
        return ret;
    }

    /// <summary>
    /// 将字符串型参数转换成字典类型,例如str="atk=30;def=120;"转换到{{"atk","30"},{"def","120"}}
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    public static Dictionary<string, string> Params2Dictionary(string param, string defaultValue)
    {
        Dictionary<string, string> ret = new Dictionary<string, string>();
        if (param == null || param == string.Empty)
        {
            return ret;
        }
        string str = param.Trim();
        // A trailing ';' is removed so the last Split element is not an empty entry.
        if (str.Substring(str.Length - 1) == ";")
        {
            str = str.Substring(0, str.Length - 1);
        }
        string[] arr = str.Split(new char[] { ';' });
        for (int i = 0; i < arr.Length; i++)
        {
            // Each entry is split on '='. For "atk=30;hp", the entry "atk=30" gives two parts, and
            // "hp" gives one part and is stored with defaultValue.
            string[] tmpArr = arr[i].Split(new char[] { '=' });
            // Any entry that does not have exactly two parts, including "a=b=c", keeps only its
            // first part as the key and takes defaultValue; that key is trimmed, but keys in the
            // two-part path are not.
            if (tmpArr.Length != 2)
            {
                if (tmpArr.Length >= 1)
                {
                    string key = tmpArr[0].Trim();
                    // Dictionary.Add throws when a key is repeated, so input with the same key
                    // twice ends in an exception.
                    ret.Add(key, defaultValue);
                }
                continue;
            }
            ret.Add(tmpArr[0], tmpArr[1]);
        }
        return ret;
    }

    /// <summary>
    /// 弧度转角度
    /// </summary>
    /// <param name="radian"></param>
    /// <returns></returns>
    public static double Radian2Angle(float radian)
    {
        // The float product is widened to double before the division by Math.PI, so the result
        // keeps double precision; pi radians gives 180.
        return radian * 180f / Math.PI;
    }

    /// <summary>
    /// 角度转弧度
    /// </summary>
    /// <param name="angle"></param>
    /// <returns></returns>
    public static double Angle2Radian(float angle)
    {
        // 180 degrees divided by 180 and multiplied by Math.PI gives pi.
        return angle / 180f * Math.PI;
    }

    /// <summary>
    /// 通过名字创建T类型的对象,类名为空间名+类名,T为基类,未找到该类型则返回default(T),出现异常则返回default(T)
    /// 与GetType(string)一样
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="className"></param>
    /// <returns></returns>
    public static T CreateObjectByName<T>(string className)
    {
        try
        {
            // Only the assembly that holds this class is searched, and className must include its
            // namespace; a name that is not found returns null, so default(T) is returned.
            Type newType = System.Reflection.Assembly.GetExecutingAssembly().GetType(className);
            if (newType == null)
            {
                return default(T);
            }
            // Activator needs a public parameterless constructor. A missing constructor, or an
            // instance that cannot be cast to T, lands in the catch and yields default(T).
            return (T)System.Activator.CreateInstance(newType);
        }
        catch (Exception e)
        {
            GameDebug.LogFormat("CreateObjectByName,ClassName:{0}, Exception:{1}.", className, e.Message);
            return default(T);
        }
    }

    /// <summary>
    /// 通过类型获取确实的类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="type"></param>
    /// <returns></returns>
    public static T CreateObjectByType<T>(Type type)
    {
        try
        {
            if (type == null)
            {
                return default(T);
            }
            // The instance is created with the type's parameterless constructor; failures are
            // logged and turned into default(T).
            return (T)System.Activator.CreateInstance(type);
        }
        catch (Exception e)
        {
            GameDebug.LogFormat("CreateObjectByName,ClassName:{0}, Exception:{1}.", type.FullName, e.Message);
            return default(T);
        }
    }

    /// <summary>
    /// 通过类名获取对应的类型
    /// </summary>
    /// <param name="className"></param>
    /// <returns></returns>
    public static Type CreateTypeByName(string className)
    {
        try
        {
            // Like CreateObjectByName, this searches only the executing assembly, and an unknown
            // name returns null without going through the catch.
            Type newType = System.Reflection.Assembly.GetExecutingAssembly().GetType(className);
            return newType;
        }
        catch (Exception e)
        {
            GameDebug.LogFormat("CreateTypeByName,ClassName:{0}, Exception:{1}.", className, e.Message);
            return null;
        }
    }


    /// <summary>
    /// 获取逐步增加的数,从0开始,线程安全
    /// </summary>
    /// <returns></returns>
    public static int NextNumber()
    {
        lock (ObjectLock)
        {
            // The value is read before the increment, so the first call returns 0, the next
            // returns 1, and so on.
            return number++;
        }
    }

    /// <summary>
    /// 返回一个随机数
    /// </summary>
    /// <returns></returns>
    public static int RandomNumber()
    {
        return random.Next();
    }

    /// <summary>
    /// 返回给定上下限之间的随机数，上下限包含在内
    /// </summary>
    /// <param name="min">下限</param>
    /// <param name="max">上限</param>
    /// <returns></returns>
    public static int RandomNumber(int min, int max)
    {
        // Random.Next excludes its upper bound, so max is raised by one to make it inclusive;
        // RandomNumber(1, 3) calls Next(1, 4) and can return 1, 2 or 3.
        max++;
        return random.Next(min, max);
    }

    /// <summary>
    /// 属性类型添加属性
    /// </summary>
    /// <param name="bounsValue"></param>
    /// <param name="valueDict"></param>
    public static void AddValueToDict(KeyValuePair<int, int> bounsValue, Dictionary<int, int> valueDict)
    {
        // This adds the bonus to an existing key or creates the key, so applying (5, 10) twice
        // leaves valueDict[5] equal to 20.
        if (valueDict.ContainsKey(bounsValue.Key))
        {
            valueDict[bounsValue.Key] += bounsValue.Value;
        }
        else
        {
            valueDict.Add(bounsValue.Key, bounsValue.Value);
        }
    }

    /// <summary>
    /// 数值分解
    /// </summary>
    /// <param name="number"></param>
    /// <returns></returns>
    public static Dictionary<int, int> FactorizationNumber(int number)
    {
        Dictionary<int, int> DicResults = new Dictionary<int, int>();
        // i is the place value of the current digit: 1, then 10, then 100.
        int i = 1;
        // Digits are taken from the lowest up, so 345 yields {1:5, 10:4, 100:3}. Zero yields an
        // empty dictionary, and a negative number yields negative digits because C# % keeps the
        // sign.
        while (number != 0)
        {
            DicResults.Add(i, number % 10);
            number /= 10;
            i = i * 10;
        }

        return DicResults;
    }

    public static Color GetQualityColor(int quality)
    {

        // Any quality value that no case matches keeps plain white.
        Color color = Color.white;

        switch (quality)
        {
            case (int)Quality.QUALITY_WHITE:
                color = new Color(0.4509804f, 0.47058824f, 0.46666667f, 1);
                break;
            case (int)Quality.QUALITY_GREEN:
                color = new Color(0.85490197f, 0.85490197f, 0.85490197f, 1);
                break;
            case (int)Quality.QUALITY_BLUE:
                color = new Color(0.26666668f, 0.7294118f, 0.19215687f, 1);
                break;
            case (int)Quality.QUALITY_PURPLE:
                color = new Color(0.21568628f, 0.49411765f, 0.8039216f, 1);
                break;
            case (int)Quality.QUALITY_GOLD:
                color = new Color(0.38039216f, 0.14117648f, 0.8745098f, 1);
                break;
            case (int)Quality.QUALITY_AUTHENTIC:
                color = new Color(0.85882354f, 0.63529414f, 0.15686275f, 1);
                break;
        }
        return color;
    }

    public static string GetQualityColorStr(int quality)
    {
        // This rich-text colour tag is returned when a quality has no cached entry.
        string strColor = "[ffffff]";
        // The cache is filled once, on the first call, and reused afterwards; it is never rebuilt,
        // so later prototype changes are not picked up.
        if (dicQualityColor == null)
        {
            BasePropertyPrototype prototype = null;

            dicQualityColor = new Dictionary<int, string>();
            // Six consecutive prototype ids starting at 1000108 are read, and their Param strings
            // are stored under quality keys 1 to 6, so quality 1 maps to id 1000108.
            for (int i = 0; i < 6; i++)
            {
                prototype = PrototypeManager.Instance.GetPrototype<BasePropertyPrototype>(1000108 + i);
                dicQualityColor.Add(i + 1, prototype.Param);
            }
        }

        if (dicQualityColor.ContainsKey(quality))
        {
            strColor = dicQualityColor[quality];
        }

        return strColor;
    }

    public static string GetQualityColorSpriteName(int quality)
    {
        switch (quality)
        {
            // Qualities without a case here fall through to the final "gray", the same result as
            // QUALITY_WHITE.
            case (int)Quality.QUALITY_WHITE:
                return "gray";
            case (int)Quality.QUALITY_GREEN:
                return "Green";

            case (int)Quality.QUALITY_BLUE:
                return "blue";
            case (int)Quality.QUALITY_PURPLE:
                return "purple";
            case (int)Quality.QUALITY_GOLD:
                return "gold";
        }

        return "gray";
    }

    /// <summary>
    /// 截取指定长度的字符串，当字符串长度超过此长度时，在末尾添加"..."，否则返回原始字符串
    /// </summary>
    /// <param name="value">要截取的字符串</param>
    /// <param name="maxNum">截取的长度</param>
    /// <returns></returns>
    public static string SubString(string value, int maxNum)
    {
        if (value.Length > maxNum)
        {
            // "abcdef" with maxNum 4 becomes "abcd...", so a truncated result is three characters
            // longer than maxNum.
            value = value.Substring(0, maxNum) + "...";
        }

        return value;
    }

    /// <summary>
    /// 根据id判断是否是我方装备
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static bool IsMyEquipmentByID(int id)
    {
        // Only ids strictly greater than 10000000 count; 10000000 itself returns false.
        if (id > 10000000)
        {
            return true;
        }

        return false;
    }

    //------------------------------------------------------------
    /// <summary>
    /// 计算整队战力
    /// </summary>
    /// <returns></returns>
    public static float CalcFightValue()
    {
        float value = 0;

        HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        BattleTeamModule battleTeamModule = ModuleManager.Instance.GetModule<BattleTeamModule>();
        // The list can hold 0 for an empty slot, so the loop below skips zero ids.
        List<long> heroList = battleTeamModule.GetTroopsHeroList();
        // count comes from the module, not from the loop, so heroes skipped below are still
        // included in the per-hero deduction.
        int count = battleTeamModule.GetTroopsHeroCount();

        float totalHp = 0;
        float totalAtk = 0;
        float totalPhysicalDef = 0;
        float totalMagicDef = 0;
        float totalWufa = 0;
        for (int i = 0; i < heroList.Count; ++i)
        {
            long heroId = heroList[i];
            if (heroId == 0)
            {
                continue;
            }

            HeroItemData itemData = heroModule.GetHeroItemData(heroId);
            if (itemData == null)
            {
                continue;
            }

            // Attack, HP, both defences and the sum of Spirit, Godhood and Force are totalled
            // separately so the weights below can be applied to each total.
            totalAtk += itemData.Attack();
            totalHp += itemData.HP();
            totalPhysicalDef += itemData.PhysicalDefense();
            totalMagicDef += itemData.MagicDefense();
            totalWufa += (itemData.Spirit() + itemData.Godhood() + itemData.Force());
        }

        // With one hero having HP 1000, attack 200, both defences 100 and a three-stat sum of 30,
        // the result is 200 + 200 + 100 + 100 + 300 - 1500 = -600.
        value = totalHp * 0.2f + totalAtk + totalPhysicalDef + totalMagicDef + totalWufa * 10 - count * 1500f;

        // The value is truncated to a whole number before being returned as float, so fractional
        // parts are dropped.
        return (int)value;
    }

    public static int CalcEnemyFightValue()
    {
        float value = 0;

        // This is the same calculation as CalcFightValue, but it reads the enemy team module and
        // its hero data.
        EnemyTeamModule battleTeamModule = ModuleManager.Instance.GetModule<EnemyTeamModule>();
        List<long> heroList = battleTeamModule.GetTroopsHeroList();
        int count = battleTeamModule.GetTroopsHeroCount();

        float totalHp = 0;
        float totalAtk = 0;
        float totalPhysicalDef = 0;
        float totalMagicDef = 0;
        float totalWufa = 0;
        for (int i = 0; i < heroList.Count; ++i)
        {
            long heroId = heroList[i];
            if (heroId == 0)
            {
                continue;
            }

            ItemData itemData = battleTeamModule.GetHeroItemData(heroId);
            if (itemData == null)
            {
                // A missing enemy hero is logged and skipped, but it is still counted in the
                // 1500-per-hero deduction below.
                GameDebug.LogError("CalcFightValue, itemData == null heroId = " + heroId);
                continue;
            }

            totalAtk += itemData.Attack();
            totalHp += itemData.HP();
            totalPhysicalDef += itemData.PhysicalDefense();
            totalMagicDef += itemData.MagicDefense();
            totalWufa += (itemData.Spirit() + itemData.Godhood() + itemData.Force());
        }

        value = totalHp * 0.2f + totalAtk + totalPhysicalDef + totalMagicDef + totalWufa * 10 - count * 1500f;

        return (int)value;
    }
    //----------------------------------------------------------------------

    /// <summary>
    /// 同步加载xml
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public static XmlDocument LoadXml(string fileName)
    {
        // The path is relative to a Resources folder and has no extension. A missing asset, or an
        // asset that is not a TextAsset, makes the cast give null and the method return null.
        TextAsset asset = Resources.Load(fileName) as TextAsset;
        if (asset)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while parsing.
            doc.XmlResolver = null;
            GameDebug.Log(fileName);
            // Malformed XML throws from here to the caller; it is not turned into a null return.
            doc.LoadXml(asset.text);

            return doc;
        }
        return null;
    }

    /// <summary>
    /// 设置一个物体和其子孩子的层级
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="layer"></param>
    public static void SetModelsInLayer(GameObject parent, int layer)
    {
        // The result includes parent's own Transform. Without includeInactive, children that are
        // inactive are not returned and keep their old layer.
        Transform[] allBodyParts = parent.GetComponentsInChildren<Transform>();
        foreach (Transform tran in allBodyParts)
        {
            tran.gameObject.layer = layer;
        }
    }

    /// <summary>
    /// 创建UI模型
    /// </summary>
    /// <param name="layer">层级</param>
    /// <param name="parent">父物体</param>
    /// <param name="name">创建物体路径</param>
    /// <param name="position">位置</param>
    /// <param name="rotation">旋转</param>
    /// <param name="size">大小</param>
    /// <param name="scalDis">缩放比例</param>
    /// <param name="IsUI">true: UI-layer model (layer 9 callers); left out it is false, as the layer 8 callers pass</param>
    /// <returns></returns>
    public static GameObject CreateUIModel(int layer, GameObject parent, string name,
        Vector3 position, Vector3 rotation, Vector2 size, Vector3 scalDis, bool IsUI = false)
    {
        GameObject temp = ResourcesManager.Instance.ResourcesLoadInstance(name);

        // Setting parent this way keeps the world transform, so localPosition is assigned right
        // after to place the model in parent space.
        temp.transform.parent = parent.transform;
        temp.transform.localPosition = position;
        // This sets the world rotation, not a rotation relative to parent.
        temp.transform.rotation = Quaternion.Euler(rotation);

        // size is given in root-scaled units; multiplying by the root's x scale converts it into
        // the scale used by the collider bounds.
        float parScale = parent.transform.root.localScale.x;

        Vector2 su = size * parScale;

        // Scaling happens only when the model has a collider, because the layer-8 fit needs its
        // bounds; models without one keep their prefab scale.
        if (temp.collider != null)
        {
            // Layer 8 fits the model by its larger side: bounds of 2 by 1 with su.x equal to 4
            // give scal 2, which doubles the local scale. scalDis x and y are not used on this
            // path.
            if (layer == 8)
            {
                Vector3 tempV = temp.collider.bounds.size;
                float scal = 1.0f;
                if (tempV.x > tempV.y)
                {
                    scal = su.x / tempV.x;
                }
                else
                {
                    scal = su.y / tempV.y;
                }

                Vector3 sca = temp.transform.localScale * scal;

                // A scalDis.z of exactly 0.5 works as a marker that pins the z scale to 0.5
                // instead of the fitted value.
                if (scalDis.z == 0.5f)
                {
                    temp.transform.localScale = new Vector3(sca.x, sca.y, 0.5f);
                }
                else{temp.transform.localScale = new Vector3(sca.x, sca.y, sca.z);}
                
            }
            else
            {
                // On other layers scalDis multiplies each axis. When its z is 0.5, that value
                // replaces the z scale instead of multiplying it.
                if (scalDis.z != 0.5f)
                {
                    temp.transform.localScale =
                        new Vector3(temp.transform.localScale.x * scalDis.x,
                            temp.transform.localScale.y * scalDis.y,
                            temp.transform.localScale.z * scalDis.z);
                }
                else
                {
                    temp.transform.localScale =
                        new Vector3(temp.transform.localScale.x * scalDis.x,
                            temp.transform.localScale.y * scalDis.y, scalDis.z);
                }
            }
            
            // The collider is disabled after it has served for measuring, so the display model no
            // longer takes part in collisions or raycasts.
            temp.collider.enabled = false;
        }

        SetModelsInLayer(temp, layer);
        if (!IsUI)
        {
            //修改shader
            Transform Te = temp.transform.FindChild("Object1");
            if (Te != null)
            {
                // The replacement material uses an unlit cutout shader and keeps the old main
                // texture. Reading renderer.material gives this renderer its own material
                // instance, so the shared asset is not changed.
                Material mater = new Material(Shader.Find("Unlit/Transparent Cutout"));
                if (Te.gameObject.renderer.material != null)
                {
                    mater.mainTexture = Te.gameObject.renderer.material.mainTexture;
                    Te.gameObject.renderer.material = mater;
                }
            }
        }
        else
        {
            // UI models restyle every skinned renderer in the hierarchy instead of one named
            // child.
            SkinnedMeshRenderer[] render = temp.transform.GetComponentsInChildren<SkinnedMeshRenderer>();
            for (int i = 0; i < render.Length; i++)
            {
                Material mater = new Material(Shader.Find("Unlit/Transparent Cutout"));
                if (render[i].material != null)
                {
                    mater.mainTexture = render[i].material.mainTexture;
                    render[i].material = mater;
                }
            }
        }

        // UIModelDepth is added last, after layer and materials are final.
        temp.AddComponent<UIModelDepth>();

        return temp;
    }

    /// <summary>
    /// 创建UI模型
    /// </summary>
    /// <param name="layer">层级</param>
    /// <param name="parent">父物体</param>
    /// <param name="name">创建物体路径</param>
    /// <param name="localScal">此物体所冠比例</param>
    /// <param name="IsUI">true: UI-layer model (layer 9 callers); left out it is false, as the layer 8 callers pass</param>
    /// <returns></returns>
    public static GameObject CreateUIModel(int layer, GameObject parent, string name, Vector3 localScal, bool IsUI = false)
    {
        GameObject temp = ResourcesManager.Instance.ResourcesLoadInstance(name);

        temp.transform.parent = parent.transform;
        // This overload does no fitting: the given local scale is applied as is, and position and
        // rotation are left as the loader set them.
        temp.transform.localScale = localScal;

        if (temp.collider != null)
        {
            // The collider is disabled without being measured, unlike the fitting overload.
            temp.collider.enabled = false;
        }

        SetModelsInLayer(temp, layer);
        if (!IsUI)
        {
            //修改shader
            Transform Te = temp.transform.FindChild("Object1");
            if (Te != null)
            {
                Material mater = new Material(Shader.Find("Unlit/Transparent Cutout"));
                if (Te.gameObject.renderer.material != null)
                {
                    mater.mainTexture = Te.gameObject.renderer.material.mainTexture;
                    Te.gameObject.renderer.material = mater;
                }
            }
        }
        else
        {
            SkinnedMeshRenderer[] render = temp.transform.GetComponentsInChildren<SkinnedMeshRenderer>();
            for (int i = 0; i < render.Length; i++)
            {
                if (render[i].material != null)
                {
                    // Unlike the other overload, this path keeps each material and changes only
                    // its shader, on every material slot, so textures and other properties stay as
                    // they were.
                    for (int renderindex = 0; renderindex < render[i].materials.Length; renderindex++)
                    {
                        render[i].materials[renderindex].shader = Shader.Find("Unlit/Transparent Cutout");
                    }
                }
            }
        }

        temp.AddComponent<UIModelDepth>();

        return temp;
    }

    /// <summary>
    /// 加载地图上的模型
    /// </summary>
    /// <param name="name"></param>
    /// <param name="position"></param>
    /// <param name="rotation"></param>
    /// <returns></returns>
    public static GameObject CreateSceneModel(string name, Vector3 position, Vector3 rotation)
    {
        // Position and rotation are world values passed straight to the loader; no parent is set.
        GameObject temp = ResourcesManager.Instance.ResourcesLoadInstance(name, position, Quaternion.Euler(rotation));

        return temp;
    }

    /// <summary>
    /// 创建UILabel
    /// </summary>
    /// <param name="parent">父物体</param>
    /// <param name="pos">位置</param>
    /// <param name="scale">缩放比例</param>
    /// <param name="width">宽度</param>
    /// <param name="line">行数</param>
    /// <returns></returns>
    public static UILabel CreateUILabel(GameObject parent, Vector3 pos, Vector3 scale, int width, int line)
    {
        // Uses depth 3 when the caller gives none.
        return CreateUILabel(parent, pos, scale, width, line, 3);
    }

    /// <summary>
    /// 创建UILabel
    /// </summary>
    /// <param name="parent">父物体</param>
    /// <param name="pos">位置</param>
    /// <param name="scale">缩放比例</param>
    /// <param name="width">宽度</param>
    /// <param name="line">行数</param>
    /// <param name="depth">深度</param>
    /// <returns></returns>
    public static UILabel CreateUILabel(GameObject parent, Vector3 pos, Vector3 scale, int width, int line, int depth)
    {
        //创建文字显示UILabel
        string path = "Prefabs/UI/SubUI/UILabelPrefabs";

        GameObject temp = ResourcesManager.Instance.ResourcesLoadInstance(path);

        // The prefab is parented first so that pos and scale below are local to parent.
        temp.transform.parent = parent.transform;
        temp.transform.localPosition = pos;
        temp.transform.localScale = scale;

        // The label can be on the prefab root or on a child, because GetComponentInChildren also
        // checks the object itself.
        UILabel label = temp.GetComponentInChildren<UILabel>();
        label.lineWidth = width;
        label.maxLineCount = line;
        label.depth = depth;


        return label;
    }

    /// <summary>
    /// 将字符串根据标识符分割成列表
    /// </summary>
    /// <param name="str"></param>
    /// <param name="c"></param>
    /// <returns></returns>
    public static List<string> SplitString(string str, char c)
    {
        List<string> tmpList = new List<string>();

        // When the separator is present, every piece is kept, including empty ones: "a," with ','
        // gives ["a", ""].
        if (str.Contains(c.ToString()))
        {
            string[] arr = str.Split(c);

            foreach (string s in arr)
            {
                tmpList.Add(s);
            }
        }
        else
        {
            // Without the separator, an empty string gives an empty list and any other string
            // gives a one-item list.
            if (!str.Equals(string.Empty))
            {
                tmpList.Add(str);
            }

        }

        return tmpList;
    }

    /// <summary>
    /// 设置一个物体显示和隐藏
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="active"></param>
    public static void SetObjIsActive(GameObject obj, bool active)
    {
        // A null object is ignored, so callers can pass references that may not exist.
        if (obj != null)
        {
            obj.SetActive(active);
        }
    }

    /// <summary>
    /// 解析Notification中的消息体，解析出[消息二]中常用属性
    /// </summary>
    /// <param name="notify"></param>
    /// <returns></returns>
    public static List<GoodsBean> DecodeShowItemList(Notification notify)
    {
        // Content must be a string-keyed dictionary; the decoding is done by the dictionary
        // overload.
        return DecodeShowItemList(notify.Content as Dictionary<string, object>);
    }

    /// <summary>
    /// 解析物品消息体，解析出[消息二]中常用属性
    /// </summary>
    /// <param name="jd"></param>
    /// <returns></returns>
    public static List<GoodsBean> DecodeShowItemList(Dictionary<string, object> jd)
    {
        List<GoodsBean> retList = null;
        // The result is null, not an empty list, when "showMap" is missing, is not a list, or is
        // empty, so callers must check for null.
        if (jd.ContainsKey("showMap"))
        {
            List<object> ls = jd["showMap"] as List<object>;
            if (ls != null && ls.Count > 0)
            {
                retList = new List<GoodsBean>();

                for (int i = 0; i < ls.Count; i++)
                {
                    // Each element is treated as a string-keyed dictionary and handed to the
                    // GoodsBean constructor.
                    Dictionary<string, object> data = ls[i] as Dictionary<string, object>;
                    retList.Add(new GoodsBean(data));
                }
            }
        }
        return retList;
    }

    /// <summary>
    /// 解析物品消息体，解析出'[消息二]'中常用属性
    /// </summary>
    /// <param name="jd"></param>
    /// <returns></returns>
    public static List<GoodsBean> DecodeGoodsBeanList(Dictionary<string, object> jd, string keys)
    {
        List<GoodsBean> retList = null;
        // Same as DecodeShowItemList, but the list is read from the key the caller gives; the
        // result is null in the same cases.
        if (jd.ContainsKey(keys))
        {
            List<object> ls = jd[keys] as List<object>;
            if (ls != null && ls.Count > 0)
            {
                retList = new List<GoodsBean>();

                for (int i = 0; i < ls.Count; i++)
                {
                    Dictionary<string, object> data = ls[i] as Dictionary<string, object>;
                    retList.Add(new GoodsBean(data));
                }
            }
        }
        return retList;
    }

    /// <summary>
    /// 获取用户拥有的物品数量
    /// </summary>
    /// <param name="pid"></param>
    /// <returns></returns>
    public static int GetUserGoodsNum(int pid)
    {
        int num = 0;
        // What counts as "owned" depends on the prototype's runtime type, so each branch below
        // asks a different module.
        BasePrototype tmpPrototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(pid);

        // Hero shards return at once; the remaining checks form one else-if chain, so the first
        // matching type decides the count.
        if (tmpPrototype is HeroComposePrototype)
        {
            HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
            num = heroModule.GetHeroShardNum(pid);
            return num;
        }

        if (tmpPrototype is PropsItemPrototype)
        {
            BagModule bagMudole = ModuleManager.Instance.GetModule<BagModule>();
            PropsItemData propsList = bagMudole.GetPropsData(pid);
            // With no props entry for pid, the count stays 0.
            if (propsList != null)
                num = propsList.ItemNum;
        }
        else if (tmpPrototype is TalismanPrototype)
        {
            BagModule bagMudole = ModuleManager.Instance.GetModule<BagModule>();
            num = bagMudole.GetTreasureNum(pid);
        }
        else if (tmpPrototype is TalismanComposePrototype)
        {
            SnatchModule snatchModule = ModuleManager.Instance.GetModule<SnatchModule>();
            num = snatchModule.GetTreasureDebrisNum(pid);
        }
        else if (tmpPrototype is EquipmentPrototype)
        {
            EquipsModule equipMuldule = ModuleManager.Instance.GetModule<EquipsModule>();
            num = equipMuldule.GetEquipNum(pid);
        }
        else if (tmpPrototype is EquipmentComposePrototype)
        {
            EquipsModule equipMuldule = ModuleManager.Instance.GetModule<EquipsModule>();
            num = equipMuldule.GetEquipShardNum(pid);
        }
        // A pid whose prototype matches none of the types, or that has no prototype, returns 0.
        return num;
    }

    public static bool CheckBagIsFull(out BagType bagType, params BagType[] bagTypes)
    {
        // bagType reports the bag that was found full. If none is full, it keeps the last type
        // checked, or BagType_None when no types were passed.
        bagType = BagType.BagType_None;
        BagModule m_baseModule = ModuleManager.Instance.GetModule<BagModule>();
        HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        EquipsModule equipsModule = ModuleManager.Instance.GetModule<EquipsModule>();

        for (int i = 0; i < bagTypes.Length; i++)
        {
            // bagType is set before each check, so when the method returns true it names the first
            // full bag in the order passed.
            bagType = bagTypes[i];
            switch (bagTypes[i])
            {
                case BagType.BagType_Props:
                    if (m_baseModule.PropsBagIsFull) return true;
                    break;
                case BagType.BagType_Treasure:
                    if (m_baseModule.TreasureBagIsFull) return true;
                    break;
                case BagType.BagType_Equip:
                    if (equipsModule.EquipsBagIsFull) return true;
                    break;
                case BagType.BagType_EquipDebris:
                    if (equipsModule.EquipsShardBagIsFull) return true;
                    break;
                case BagType.BagType_Generals:
                    if (heroModule.HeroBagIsFull) return true;
                    break;
            }
        }

        return false;
    }

    /// <summary>
    /// 根据id获取物品类型名称
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static string GetItemType(int id)
    {
        // Only the first four characters of the decimal id are used, so ids need at least four
        // digits; 10140005 gives "1014" and the equipment label.
        string s = id.ToString().Substring(0, 4);
        switch (s)
        {
            case ("1002"):
                return "护法";
            case ("1014"):
                return "装备";
            case ("1017"):
                return "道具";
            case ("1021"):
                return "魂魄";
            case ("1022"):
            case ("1023"):
                return "碎片";
            default:
                // Unknown prefixes give an empty string, not an exception.
                return string.Empty;
        }
    }

    /// <summary>
    /// 获取运营平台渠道
    /// </summary>
    /// <returns></returns>
    public static string GetPlatformType()
    {
        // The device reports a numeric code as a string, and it is mapped to a channel name below.
        string type = DeviceUtil.Instance.GetPlatformType();
        switch (type)
        {
            case "1":
                return "360";
            case "2":
                return "91";
            case "3":
                return "Baidu";
            case "4":
                return "Xiaomi";
            case "5":
                return "UC";
            case "6":
                return "Wandoujia";
            case "7":
                return "Anzhi";
            case "8":
                return "Kingsoft";
            case "9":
                return "Yingyonghui";
            case "10":
                return "PPS";
            case "11":
                return "Jinli";
            case "12":
                return "Huawei";
            case "13":
                return "OPPO";
            case "14":
                return "VIVO";
            case "15":
                return "Lenovo";
            case "16":
                return "Coolpad";
            case "17":
                return "Muzhiwan";
            case "18":
                return "37Wan";
            case "19":
                return "Ledang";
            case "20":
                return "Sina";
            case "21":
                return "Baofeng";
            case "22":
                return "HTC";
            case "23":
                return "Sogou";
            case "24":
                return "PPTV";
            case "25":
                return "Nduo";
            case "26":
                return "Pipawang";
            case "27":
                return "Youai";
            case "28":
                return "Tencent";
            default:
                // Codes outside 1 to 28 are returned unchanged, so callers still receive the raw
                // value.
                return type;
        }
    }

    public static bool GetHeroPrefabPath(int charactorID, out string newPrefab)
    {
        // newPrefab is set to empty first so it has a defined value when no hero matches and false
        // is returned.
        newPrefab = string.Empty;
        HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        // This is a linear scan that stops at the first hero whose prototype has the given
        // character id.
        List<HeroItemData> heroList = heroModule.GetHeroList();
        for (int i = 0; i < heroList.Count; i++)
        {
            if (heroList[i].heroPrototype.CharactorID == charactorID)
            {
                newPrefab = heroList[i].HeroPrefabPath;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 判断是否展示充值界面
    /// </summary>
    /// <returns></returns>
    public static bool IsShowRechargeTips()
    {
        // The recharge prompt is hidden only for the channel name mapped from code "5" in
        // GetPlatformType; every other channel, including unknown codes, shows it.
        if (Utilities.GetPlatformType() == "UC")
            return false;
        return true;
    }

}
