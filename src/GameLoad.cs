/*
 * Spreads startup loading over frames to keep the progress bar moving. Each Update advances step
 * by one, and every fifth frame runs one stage. The stages load config versions, config data in id
 * ranges, prototypes, audio, message handlers, language data, scene registrations and modules,
 * then send device info. Step 95 marks Game Ready, and step 100 switches to the Login level.
 */
using UnityEngine;

public class GameLoad : MonoBehaviour {
	/// <summary>
	/// Frame counter capped at 100. After step 100 runs, the next frame reaches 101 and is clamped
	/// back to 100, so every later frame hits 101 and no stage runs twice.
	/// </summary>
	private int step = 0;
	public UISlider slider_Loading;
	public UILabel Lbl_Progress;
	public GameObject back;

	private void Awake() {
	}

	private void Start() {
		// Plays the effect under the slider and uses its transform as the slider's thumb. The
		// returned value indexes effectList.
		int materialIndex = EffectManager.Instance.PlaySingleUIEffect(slider_Loading.gameObject.transform, "Temp/UIParticlesEffect/effect_UI_jingubang_fireworks", new EffectSelfData(), -1f, 10);
		EffectAI effect = EffectManager.Instance.effectList[materialIndex];
		effect.gameObject.transform.localScale = Vector3.one;
		effect.gameObject.transform.localPosition = Vector3.zero;
		slider_Loading.thumb = effect.gameObject.transform;
	}

	private void OnDestroy() {
	}

	private void Update() {
		step++;
		switch (step) {
			case 5:
				break;
			case 10:
				ConfigVersionManager.Instance.LoadConfigVersionData();
				ResourcesManager.Instance.LoadLocalResourceVersionData();
				break;
			case 15:
				ConfigVersionManager.Instance.LoadConfigVersionDataFromResources();
				ConfigVersionManager.Instance.CheckLocalDataFile();
				// When the local data file is overwritten, version data is reloaded just as at
				// step 10.
				bool isOverwriteFile = ConfigVersionManager.Instance.WriteLocalDataFile();
				if (isOverwriteFile) {
					ConfigVersionManager.Instance.LoadConfigVersionData();
					ResourcesManager.Instance.LoadLocalResourceVersionData();
				}
				break;
			case 20:
				PrototypeManager.Instance.LoadConfigData(1000, 1010);
				break;
			case 25:
				PrototypeManager.Instance.LoadConfigData(1010, 1020);
				break;
			case 30:
				PrototypeManager.Instance.LoadConfigData(1020, 1050);
				break;
			case 35:
				PrototypeManager.Instance.LoadConfigData(1050, 1080);
				break;
			case 40:	//配置加载第5部分
				PrototypeManager.Instance.LoadConfigData(1080, 9999);
				break;
			case 45:
				PrototypeManager.Instance.Load();
				break;
			case 50:	//加载音效资源。
				AudioManager.Instance.Load();
				break;
			case 55:	//加载http网络包控制文件。
				MessageController.Instance.RegisterHanlder("http", typeof(HttpHandler));
				break;
			case 60:	//加载游戏服务器交互协议。
				MessageController.Instance.LoadControllerMap();
				break;
			case 65:
				LanguageManager.Instance.LoadLanguageData();
				break;
			case 70:
				SceneManager.Instance.RegisterAllScene();
				break;
			case 75:
				break;
			case 80:	//卸载所有管理器
				ModuleManager.Instance.UnRegisterAllModule();
				break;
			case 85:	//注册管理器
				Game.Instance.RegisterAllModules();
				break;
			case 90:
				GameController.Instance.SendDeviceInfo();
				break;
			case 95:
				Game.Instance.State = EnumObjectState.Ready;
				break;
			case 100:	//设置状态切换场景
				Game.Instance.ChangeSceneDirect((int)SceneID.Login);
				break;
		}

		if (step > 100) {
			step = 100;
		}
		SetLoadingStep(step);
	}

	public void SetLoadingStep(int step) {
		// The step maps to a fraction for the slider: step 45 shows 0.45 and the label "45".
		slider_Loading.sliderValue = step / 100f;
		Lbl_Progress.text = step.ToString();
	}
}
