/*
 * Drives asynchronous scene changes through a component that lives on MainScript's object.
 * LoadScene reuses or adds that component and Load looks up the LevelSetup row for the id before
 * starting the coroutine. The coroutine records the current scene, clears resources and input,
 * shows the loading window, waits for the scene, then creates the level object for the scene type.
 * It then notifies BaseLevel, waits 0.3 s, closes the window, notifies again and removes itself,
 * so the next load adds a new component.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingHelper : MonoBehaviour
{
    private AsyncOperation mAsync;

    public static void LoadNextScene()
    {
        // Round is 1-based: after the increment, Round 1 loads Scenes[0].
        SceneHelper.Round++;
        LoadScene(SceneHelper.CurrentScene.Scenes[SceneHelper.Round - 1]);
    }

    public static void LoadScene(int id)
    {
        var helper = MainScript.Instance.GetComponent<LoadingHelper>();
        if (!helper)
        {
            helper = MainScript.Instance.gameObject.AddComponent<LoadingHelper>();
        }

        helper.Load(id);
    }

    public void Load(int id)
    {
        var attrib = Singleton<LevelSetupManager>.Instance.GetItem(id);
        if (attrib == null)
        {
            Debug.LogErrorFormat("LoadingHelper: 找不到表格数据SceneAttrib[{0}]", id);
            return;
        }

        // The coroutine is started by its name, so renaming LoadLevelAsync breaks this call.
        StartCoroutine("LoadLevelAsync", attrib);
    }

    IEnumerator LoadLevelAsync(LevelSetup attrib)
    {
        SceneHelper.CurrentScene = attrib;

        // Clearing happens before the new scene starts loading, so nothing cached from the old
        // scene is carried over.
        Singleton<ResourcesManager>.Instance.Clear();
        InputHelper.Clear();

        Window<LoadingWnd>.CloseAll();
        Window<LoadingWnd>.Open();

        mAsync = SceneManager.LoadSceneAsync(attrib.Scene);
        Debug.LogFormat("加载场景: {0}", attrib.Scene);
        yield return mAsync;

        float delayTime = 0.3f;
        // Scene types outside these four cases build no level object.
        switch ((ESceneType)SceneHelper.CurrentScene.Type)
        {
            case ESceneType.STARTUP:
                BuildStartUp();
                break;
            case ESceneType.LOGIN:
                BuildLogin();
                break;
            case ESceneType.MAIN:
                BuildMain();
                break;
            case ESceneType.INGAME:
                BuildInGame();
                break;
        }

        BaseLevel.Instance.OnLoadingFinished();

        yield return new WaitForSeconds(delayTime);

        Window<LoadingWnd>.Close();

        BaseLevel.Instance.OnLoadingDelayFinished();
        // Only this component is destroyed; the MainScript object it sits on stays.
        Destroy(this);
    }


    void BuildStartUp()
    {
    }

    void BuildLogin()
    {
        new GameObject("LoginLevel").AddComponent<LoginLevel>();
    }

    void BuildMain()
    {
        SceneHelper.Clear();
        new GameObject("CityLevel").AddComponent<CityLevel>();
    }

    void BuildInGame()
    {
        SceneHelper.Clear();
        new GameObject("GameLevel").AddComponent<GameLevel>();
    }

    void BuildOnlinePvP()
    {
    }
}
