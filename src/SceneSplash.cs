using System.Collections;
using UnityEngine;

/// <summary>
/// 스플래시 씬.
/// </summary>
public class SceneSplash : BaseScene
{
    [SerializeField] private GameObject splash = null;
    [SerializeField] private float waitDuration = 3.2f;

    private int endCount = 0;

    private void Awake()
    {
        G.InitUnitySetting();

        sceneType           = TYPE_SCENE.Splash;
        // The screen is kept awake so the device does not dim during loading.
        Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;

        InitScene();
    }

    private void Start()
    {
        // 저장된 품질 설정에 맞춰 해상도를 적용한 뒤 진행.
        ResolutionControl.instance.SetResolutionByQuality(() =>
        {
            // 스플래시 표시.
            if (null != splash)
            {
                NGUITools.SetActive(splash, true);
            }

            WaitSeconds();
        });
    }

    /// <summary>
    /// 로고 이미지 갱신 시간.
    /// </summary>
    private void WaitSeconds()
    {
        StartCoroutine(WaitSeconds_());
    }

    private IEnumerator WaitSeconds_()
    {
        yield return new WaitForSeconds(waitDuration);

        ProcEnd();
    }

    /// <summary>
    /// 로딩씬 종료.
    /// </summary>
    private void ProcEnd()
    {
        ++endCount;

        // The endCount guard makes the scene change happen once, even if ProcEnd runs again.
        if (1 == endCount)
        {
            SceneChanger.ChangeToTitleOrIntro();
        }
    }
}
