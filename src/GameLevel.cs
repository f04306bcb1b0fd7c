/*
 * Runs one round of a Unity runner game: a ball and a camera target ride a randomly chosen Curvy
 * spline, and each click or touch swaps the ball between the left and right side of the road while
 * numbered gates, score markers and pickups from a pool are laid along the spline. Init loads
 * models, clips and the saved ball and road, then CallReset starts the reset coroutine, which
 * rebuilds the spline and obstacles over several frames and finally sets mInit so that OnUpdate
 * starts speeding up, recolouring and counting passed gates. start and Continue begin or resume
 * play, and Dead stops it. UpdateUserDataToSave folds mPassIdx, mEatCount and mChangeRoadCount
 * into the saved player data and task progress.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Controllers;
using UnityEngine;

/// <summary>
/// 游戏内部入口
/// </summary>
public class GameLevel : BaseLevel
{
    private bool testNoDead = false;

    /// <summary>
    /// mDead stops OnUpdate and makes repeated Dead calls do nothing; mInit stays false until reset
    /// has built the spline and obstacles, so OnUpdate never reads an empty gate list.
    /// </summary>
    bool mDead;
    bool mInit;
    public bool mInitBallPos;
    /// <summary>
    /// Set when the round is resumed through Continue; reset clears it for the next round.
    /// </summary>
    public bool mHadContinue;

    Transform mGenerators;
    CurvySpline mCurvySpline;
    SplineController mSplineController;
    SplineController mControllerCameraTarget;
    /// <summary>
    /// -1 means no side chosen yet, 0 is left and 1 is right; reset sets -1, start picks a side
    /// only in that case, and OnUpdate flips between 0 and 1.
    /// </summary>
    int mQiuLeftOrRight = -1;
    Transform mQiuModel;
    MeshRenderer[] mQiuMesh;
    Transform mCameraTarget;
    Animator mQiuAnim;

    /// <summary>
    /// Target ball speed at the start of a round; OnUpdate raises mDesireSpeed slowly from here
    /// while the ball speed climbs toward it.
    /// </summary>
    const int QIU_SPEED_DEFAULT = 18;
    float mDesireSpeed = QIU_SPEED_DEFAULT;
    float mChangeColorH;
    Color mColor;
    MeshRenderer mRoadMesh;
    MeshRenderer mObstacleMesh;
    MeshRenderer mBestScoreMesh;
    MeshRenderer mParticleMesh;
    Transform mObstacleFather;
    /// <summary>
    /// Gates in spline order; an index into this list is what mPassIdx counts, so the list order
    /// must match the order of positions along the spline.
    /// </summary>
    List<SplineController> mObstacleList = new List<SplineController>();
    SplineController mObstacleBestScore;
    SplineController mObstacleAverageScore;
    List<SplineController> mEatList=new List<SplineController>();

    /// <summary>
    /// Index of the next gate the ball has not yet passed, which is also the round's score saved by
    /// UpdateUserDataToSave.
    /// </summary>
    public int mPassIdx;
    public static GameLevel Instance { get; private set; }

    /// <summary>
    /// Unity's integer Random.Range leaves out its upper bound, so gate gaps come out 4 to 7,
    /// pickups appear every 3 to 9 gates, pickup offsets are 3 to 5 and score-marker offsets are 10
    /// to 14.
    /// </summary>
    const int OBSTACLE_RANGE_MIN = 4;
    const int OBSTACLE_RANGE_MAX = 8;
    const int EAT_OBSTACLE_COUNT_MIN = 3;
    const int EAT_OBSTACLE_COUNT_MAX = 10;
    const int EAT_RANGE_MIN = 3;
    const int EAT_RANGE_MAX = 6;
    const int BESTSCORE_RANGE_MIN = 10;
    const int BESTSCORE_RANGE_MAX = 15;

    /// <summary>
    /// The camera target starts 4 units of spline length ahead of the ball; Continue keeps the same
    /// lead.
    /// </summary>
    const float ControllerCamera_PositionOffset = 4.0f;
    const float Controller_InitPositionOffset = 0;

    public int mEatCount;
    public int mChangeRoadCount;
    TaskItemData mCurrentTaskData;
    Task mCurrentTaskBase;
    public int mFinishTaskId = 0;

    AudioClip[] auidoClipDoReMi = new AudioClip[7];
    AudioClip auidoClipDie;
    AudioClip auidoClipDoor;
    AudioClip auidoClipBg;
    AudioClip auidoClipStart;

    public override void OnLoadingFinished() {

        // The in-game window is opened before Init runs, and the base class is told that loading
        // finished only after the scene objects are set up.
        Window<InGameMainWnd>.Open();

        Init();

        base.OnLoadingFinished();
        Debug.Log("OnLoadingFinished");
    }

    public override void OnAwake() {
        // Set before base.OnAwake so other code reaching GameLevel.Instance during wake-up finds
        // this level.
        Instance = this;

        base.OnAwake();
        Debug.Log("OnAwake");
    }

    public override void OnStart() {
        Debug.Log("OnStart");
    }

    public void Init() {
        // The scene must hold objects named Generators, Controller, CameraController and Obstacle;
        // GameObject.Find returns null otherwise and the following calls throw.
        mGenerators = GameObject.Find("Generators").transform;

        mSplineController = GameObject.Find("Controller").transform.GetComponent<SplineController>();
        mQiuModel = mSplineController.transform.Find("QiuModel");

        mControllerCameraTarget = GameObject.Find("CameraController").transform.GetComponent<SplineController>();
        mCameraTarget = mControllerCameraTarget.transform.Find("CameraTarget");
        mObstacleFather = GameObject.Find("Obstacle").transform;

        mRoadMesh = null;
        // This is the prefab asset's renderer, so later tinting through its sharedMaterial changes
        // the material every spawned copy of the effect uses.
        mParticleMesh = Resources.Load<GameObject>("Qiu_FX").GetComponent<MeshRenderer>();

        // Adds one hidden copy of every ball model under the ball, named by its ID, so ChangeBall
        // can later switch models by looking up that name.
        foreach (UnitBase item in Singleton<UnitBaseManager>.Instance.GetAllItem()) {
            GameObject prefab = Resources.Load<GameObject>(item.ShowPrefab);
            if (prefab == null) {
                Debug.LogErrorFormat("CarsWnd: 找不到预设体[{0}]", item.ShowPrefab);
                continue;
            }

            GameObject carModel = NGUITools.AddChild(mQiuModel.gameObject, prefab);
            carModel.name = item.ID.ToString();
            carModel.SetActive(false);
        }
        // Must run before CallReset: ChangeBall sets mQiuAnim and mQiuMesh, and reset sets
        // mQiuAnim.speed at once.
        ChangeBall(Singleton<PlayerDataManager>.Instance.UserAttrib.Role, true);
        ChangeRoad(Singleton<PlayerDataManager>.Instance.UserAttrib.Road);

        // Loads the seven pickup sounds in order, with the clip number one above the array index.
        for (int i = 0; i < auidoClipDoReMi.Length; i++) {
            auidoClipDoReMi[i] = Resources.Load<AudioClip>("eat" + (i + 1));
        }
        auidoClipDie = Resources.Load<AudioClip>("die");
        auidoClipDoor = Resources.Load<AudioClip>("door");
        auidoClipStart = Resources.Load<AudioClip>("start");

        CallReset();

        Input.simulateMouseWithTouches = true;
    }
    public void CallReset() {
        StartCoroutine(reset());
    }
    /// <summary>
    /// Spread over several frames with yield return null so the old spline is gone before the new
    /// one is built and the controllers are set up a frame after the new spline exists; mInit goes
    /// true only at the very end.
    /// </summary>
    System.Collections.IEnumerator reset() {
        Debug.Log("call reset");

        mInit = false;
        mInitBallPos = false;
        mDead = true;
        mQiuLeftOrRight = -1;
        // Both controllers stop and the ball is hidden; the intro tween below shows it again.
        mSplineController.Speed = 0;
        mControllerCameraTarget.Speed = 0;
        mQiuAnim.speed = 0;
        mDesireSpeed = QIU_SPEED_DEFAULT;

        mQiuModel.localPosition = new Vector3(0, 0.2f, 0);
        mQiuModel.gameObject.SetActive(false);

        mPassIdx = 0;
        mEatCount = 0;
        mChangeRoadCount = 0;
        mCurrentTaskData = Singleton<PlayerDataManager>.Instance.CurrentTask();
        // Both stay null once every challenge is cleared; the round is still played.
        mCurrentTaskBase = mCurrentTaskData != null ? Singleton<TaskManager>.Instance.GetItem(mCurrentTaskData.ID) : null;
        mFinishTaskId = 0;
        mHadContinue = false;

        if (mCurvySpline != null) {
            // DestroyImmediate removes the previous round's spline at once so nothing later in
            // this call still finds it.
            GameObject.DestroyImmediate(mCurvySpline.gameObject);
            mCurvySpline = null;
        }
        
        // Every gate, marker and pickup goes back to the pool, so each round builds a fresh
        // layout.
        for (int i = 0; i < mObstacleList.Count; i++) {
            SplineController item = mObstacleList[i];
            PoolPrefabHelper.DespawnPrefab(item.transform);
        }
        mObstacleList.Clear();

        if (mObstacleBestScore) {
            PoolPrefabHelper.DespawnPrefab(mObstacleBestScore.transform);
            mObstacleBestScore = null;
        }
        if (mObstacleAverageScore) {
            PoolPrefabHelper.DespawnPrefab(mObstacleAverageScore.transform);
            mObstacleAverageScore = null;
        }

        for (int i = 0; i < mEatList.Count; i++) {
            SplineController item = mEatList[i];
            PoolPrefabHelper.DespawnPrefab(item.transform);
        }
        mEatList.Clear();

        yield return null;

        // Only one generator stays active; the spline prefab loaded below is picked by the same
        // index plus one, so index 0 pairs with "Spline_01".
        for (int i = 0; i < mGenerators.childCount; i++) {
            mGenerators.GetChild(i).gameObject.SetActive(false);
        }
        int randomSpline = UnityEngine.Random.Range(0, mGenerators.childCount);
        Transform generator = mGenerators.GetChild(randomSpline);
        generator.gameObject.SetActive(true);
        mRoadMesh = generator.GetComponent<MeshRenderer>("Line");

        GameObject splinePrefab = Resources.Load<GameObject>("Spline_0" + (randomSpline + 1));
        GameObject splineObject = GameObject.Instantiate(splinePrefab, Vector3.zero, Quaternion.identity);
        mCurvySpline = splineObject.transform.GetComponent<CurvySpline>();

        Debug.Log("reset mCurvySpline.Length=" + mCurvySpline.Length);

        yield return null;

        // Controller
        mSplineController.Spline = mCurvySpline;
        // InitialPosition and AbsolutePosition are both set, then Apply moves each controller's
        // transform there while speed is still zero.
        mSplineController.InitialPosition = Controller_InitPositionOffset;
        mSplineController.AbsolutePosition = Controller_InitPositionOffset;
        mControllerCameraTarget.Spline = mCurvySpline;
        mControllerCameraTarget.InitialPosition = ControllerCamera_PositionOffset;
        mControllerCameraTarget.AbsolutePosition = ControllerCamera_PositionOffset;

        mSplineController.Apply();
        mControllerCameraTarget.Apply();

        // 速度为0时不刷新
        mSplineController.Refresh();
        mControllerCameraTarget.Refresh();

        // CameraTarget
        mCameraTarget.localPosition = Vector3.zero;
        Camera.main.GetComponent<ChaseCamera>().reset();

        // Moves the ball from 3 units behind its start up to the start over one second, showing
        // the model on the first update, and sets mInitBallPos when it arrives.
        DOVirtual.Float(Controller_InitPositionOffset - 3, Controller_InitPositionOffset, 1f
            , (value) => {
                mQiuModel.gameObject.SetActive(true);

                // 控制controller
                mSplineController.AbsolutePosition = value;
                mSplineController.Apply();
            }
        ).OnComplete(() => {
            mInitBallPos = true;
        }).SetEase(Ease.Linear);

        // mChangeColorH carries over from the last round, so the colour continues where it
        // stopped.
        mColor = Color.HSVToRGB(mChangeColorH, 1, 1);
        ChangeAllColor();

        yield return null;

        // Any object named Spline left in the scene is removed so it cannot be mistaken for the
        // new one.
        GameObject defaultSpline = GameObject.Find("Spline");
        if (defaultSpline) {
            GameObject.DestroyImmediate(defaultSpline);
        }

        // Obstacles need the new spline, and the random ball and road choices come after the scene
        // is built; mInit last lets OnUpdate run.
        CreateObstacle();
        RandomUseBall();
        RandomUseRoad();
        mInit = true;

        yield return null;
    }

    /// <summary>
    /// Walks along mCurvySpline placing one gate per pass, adding a best-score or average-score
    /// marker at the gate whose index equals that score, and a pickup every few gates otherwise. A
    /// marker or pickup sets the next gap to twice its own offset, so the following gate lands past
    /// it.
    /// </summary>
    public void CreateObstacle() {
        Debug.Log("InitObstacle mCurvySpline.Length=" + mCurvySpline.Length);
        if (mCurvySpline.Length == 0)
        {
            return;
        }

        // Average score is whole-number division with a floor of 5, and best score has a floor of
        // 10; for example 42 total points over 10 rounds gives 4, raised to 5.
        int AverageScorePos = 0;
        if (Singleton<PlayerDataManager>.Instance.UserAttrib.TotalPlayCount > 0) {
            AverageScorePos = Singleton<PlayerDataManager>.Instance.UserAttrib.TotalScore / Singleton<PlayerDataManager>.Instance.UserAttrib.TotalPlayCount;
        }
        if (AverageScorePos < 5) {
            AverageScorePos = 5;
        }
        int BestScoreValue= Singleton<PlayerDataManager>.Instance.UserAttrib.BestScore;
        if (BestScoreValue < 10) {
            BestScoreValue = 10;
        }
        int NextGateGap = 5;
        int prevDir = 0;
        int sameDirCount = 0;
        int num = 0;
        int eatCurRand = UnityEngine.Random.Range(EAT_OBSTACLE_COUNT_MIN, EAT_OBSTACLE_COUNT_MAX);
        // Gates start 40 units in and stop 20 short of the spline end. A spline of 60 or less gets
        // no gates, and then mObstacleList[0] further down would throw. Each pass advances curPos
        // by NextGateGap, so gates end up 4–7 units apart, or further after a marker or pickup.
        for (int curPos = 40; curPos < (mCurvySpline.Length - 20); ) {
            // A repeated side raises sameDirCount and is flipped once the count reaches a random 1
            // or 2, so no more than two gates in a row sit on the same side.
            int dir = UnityEngine.Random.Range(0, 2);
            // 禁止连续3个方向相同
            if (prevDir == dir) {
                sameDirCount++;
                if (sameDirCount >= UnityEngine.Random.Range(1, 3)) {
                    dir = 1 - dir;
                    sameDirCount = 0;
                }
            }
            else {
                sameDirCount = 0;
            }
            prevDir = dir;

            string name = null;
            if (dir == 0) {
                name = "Number_Left";
            }
            else {
                name = "Number_Right";
            }
            Transform gate = PoolPrefabHelper.SpawnPrefab(name, Vector3.zero);
            SplineController controller = gate.GetComponent<SplineController>();
            controller.Spline = mCurvySpline;
            // Prepare is called after the spline is assigned and before InitialPosition, the same
            // order used for markers and pickups below.
            controller.Prepare();
            controller.InitialPosition = curPos;
            gate.parent = mObstacleFather;

            NextGateGap = UnityEngine.Random.Range(OBSTACLE_RANGE_MIN, OBSTACLE_RANGE_MAX);
            // 添加到列表里面
            mObstacleList.Add(controller);

            // 计数显示
            Transform A = gate.Find("GameObject/A");
            Transform A0 = gate.Find("GameObject/A0");
            Transform A00 = gate.Find("GameObject/A00");

            // 把有的显示隐藏
            for (int i = 0; i < A.childCount; i++) {
                A.GetChild(i).gameObject.SetActive(false);
            }
            for (int i = 0; i < A0.childCount; i++) {
                A0.GetChild(i).gameObject.SetActive(false);
            }
            for (int i = 0; i < A00.childCount; i++) {
                A00.GetChild(i).gameObject.SetActive(false);
            }

            // 显示需要的数字
            int n = (num + 1) % 1000;
            int ge = n % 10;
            int shi = n / 10 % 10;
            int bai = n / 100 % 10;
            // One-digit labels use only A0; two-digit labels use A and A0 on left gates but A0 and
            // A00 on right gates; three-digit labels use all three. For example gate num 11 shows
            // 12: on a left gate A child 2 and A0 child 1 are shown.
            if (n < 10) {
                A0.GetChild(ge).gameObject.SetActive(true);
            }
            else if (n < 100) {
                if (dir == 0) {
                    A.GetChild(ge).gameObject.SetActive(true);
                    A0.GetChild(shi).gameObject.SetActive(true);
                }
                else {
                    A0.GetChild(ge).gameObject.SetActive(true);
                    A00.GetChild(shi).gameObject.SetActive(true);
                }
            }
            else if (n < 1000) {
                A.GetChild(ge).gameObject.SetActive(true);
                A0.GetChild(shi).gameObject.SetActive(true);
                A00.GetChild(bai).gameObject.SetActive(true);
            }

            // num is the zero-based gate index, so the marker follows the gate labelled
            // BestScoreValue + 1. Best score is checked first, so when both scores equal the same
            // index only the best-score marker is placed.
            if (num == BestScoreValue)
            {
                Transform marker = PoolPrefabHelper.SpawnPrefab("BestScore", Vector3.zero);
                SplineController BestScore = marker.GetComponent<SplineController>();
                BestScore.Spline = mCurvySpline;
                BestScore.Prepare();
                int Offset = UnityEngine.Random.Range(BESTSCORE_RANGE_MIN, BESTSCORE_RANGE_MAX);
                BestScore.InitialPosition = curPos+ Offset;
                marker.parent = mObstacleFather;
                TriggerBestScore trigger = marker.GetComponent<TriggerBestScore>("PingJun");
                // mBestScoreType 1 marks the best score and 0 the average score; HighScore
                // receives this value back.
                trigger.mBestScoreType = 1;
                trigger.gameObject.SetActive(true);
                mObstacleBestScore = BestScore;
                // Doubling the offset puts the next gate as far past the marker as the marker is
                // past this gate, for example 12 units then 24 in total.
                NextGateGap = Offset * 2;
            }
            else if (num == AverageScorePos)
            {
                Transform marker = PoolPrefabHelper.SpawnPrefab("BestScore", Vector3.zero);
                SplineController BestScore = marker.GetComponent<SplineController>();
                BestScore.Spline = mCurvySpline;
                BestScore.Prepare();
                int Offset = UnityEngine.Random.Range(BESTSCORE_RANGE_MIN, BESTSCORE_RANGE_MAX);
                BestScore.InitialPosition = curPos + Offset;
                marker.parent = mObstacleFather;
                TriggerBestScore trigger = marker.GetComponent<TriggerBestScore>("PingJun");
                trigger.mBestScoreType = 0;
                trigger.gameObject.SetActive(true);
                mObstacleAverageScore = BestScore;
                NextGateGap = Offset * 2;
            }
            else
            {
                // The countdown runs only on gates without a score marker, then restarts with a
                // new random length after each pickup.
                eatCurRand--;
                if (eatCurRand <= 0)
                {
                    eatCurRand = UnityEngine.Random.Range(EAT_OBSTACLE_COUNT_MIN, EAT_OBSTACLE_COUNT_MAX);
                    Transform eat = PoolPrefabHelper.SpawnPrefab("FS", Vector3.zero);
                    SplineController FS = eat.GetComponent<SplineController>();
                    FS.Spline = mCurvySpline;
                    FS.Prepare();
                    int Offset = UnityEngine.Random.Range(EAT_RANGE_MIN, EAT_RANGE_MAX);
                    FS.InitialPosition = curPos + Offset;
                    eat.parent = mObstacleFather;
                    Transform FSVisual = eat.Find("Cube");
                    // The pickup's visual is shifted 0.2 to the left or right at random, matching
                    // the two sides the ball can sit on.
                    FSVisual.localPosition = new Vector3(UnityEngine.Random.Range(0, 2) == 0 ? -0.2f : 0.2f, 0.2f, 0);
                    FSVisual.gameObject.SetActive(true);
                    NextGateGap = Offset * 2;
                    mEatList.Add(FS);
                }
            }

            num++;

            curPos += NextGateGap;
        }

        // The first gate's renderer stands in for all gates because ChangeAllColor tints its
        // shared material.
        mObstacleMesh = mObstacleList[0].GetComponentInChildren<MeshRenderer>();
        // The best-score marker is only placed when the gate count reaches BestScoreValue before
        // the spline runs out; without it there is no mesh to tint.
        mBestScoreMesh = mObstacleBestScore ? mObstacleBestScore.GetComponentInChildren<MeshRenderer>() : null;
    }

    /// <summary>
    /// Begins play for a new round or after Continue; it starts the ball animation, picks a side
    /// only when none is chosen yet, and queues the background music.
    /// </summary>
    public void start() {
        // 胜利时已经停止过了，需要杀死吃到的动画
        DOTween.KillAll(true);

        // The upper bound is left out, so one of three background clips is picked.
        int indexRand = UnityEngine.Random.Range(1, 4);
        auidoClipBg = Resources.Load<AudioClip>("bg" + indexRand);

        mDead = false;

        // The ball animation speeds up from 0 to normal over two seconds.
        DOVirtual.Float(0, 1, 2, (value) =>
        {
            mQiuAnim.speed = value;
        }).OnComplete(() =>
        {
        }).SetEase(Ease.Linear);

        // After Continue the side is still 0 or 1, so the ball keeps its side and no slow centring
        // move is started.
        if (mQiuLeftOrRight == -1) {
            mQiuLeftOrRight = UnityEngine.Random.Range(0, 2);
            // 让球开始必须在左右边
            MoveQiu(true);
        }

        NGUITools.PlaySound(auidoClipStart);

        DOVirtual.DelayedCall(0.5f, () =>
        {
            MainScript.Instance.PlayBackgroundMusic(auidoClipBg);
        });
    }

    /// <summary>
    /// Resumes after a death: gates already passed are hidden, and both controllers are placed 38
    /// units before the gate at mPassIdx, the camera target keeping its 4-unit lead. With the first
    /// gate at 40, for example, the ball restarts at 2.
    /// </summary>
    public void Continue() {
        mHadContinue = true;

        // Needs mPassIdx within mObstacleList; OnUpdate keeps it no higher than the last index.
        for (int i = 0; i < mPassIdx; i ++){
            SplineController item = mObstacleList[i];
            item.gameObject.SetActive(false);
        }
        mQiuModel.gameObject.SetActive(true);

        mSplineController.AbsolutePosition = mObstacleList[mPassIdx].AbsolutePosition - 38;
        mControllerCameraTarget.AbsolutePosition = mObstacleList[mPassIdx].AbsolutePosition - 38 + ControllerCamera_PositionOffset;

        start();
    }

    public void reStart() {

    }

    public void Dead(int id) {
        if (testNoDead) {
            // 测试无敌
            return;
        }

        // Only the first call after play starts does anything; start clears mDead again.
        if (mDead){
            return;
        }

        mDead = true;
        mInitBallPos = false;

        MainScript.Instance.StopBackgroundMusic();

        NGUITools.PlaySound(auidoClipDie);

        // Stopping the side tweens keeps them from moving the hidden model while the explosion
        // plays.
        DOTween.Kill("move");
        DOTween.Kill("moveCamera");
        mQiuModel.gameObject.SetActive(false);

        // The explosion is attached to the ball's controller so it travels with it as it slows,
        // and goes back to the pool after three seconds.
        Transform item = PoolPrefabHelper.SpawnPrefab("FX_Boom", mQiuModel.localPosition);
        item.parent = mSplineController.transform;
        item.localPosition = new Vector3(0, 0, 0);
        item.localRotation = Quaternion.Euler(0, -90, 0);
        PoolPrefabHelper.DespawnPrefab(item, 3.0f);

        // The ball glides to a stop over two seconds and the camera target over one, and the
        // result window opens half a second after the ball has stopped.
        DOVirtual.Float(mDesireSpeed, 0, 2, (value) => {
            mSplineController.Speed = value;
        }).OnComplete(() => {
            mSplineController.Speed = 0;
        }).SetEase(Ease.OutCirc);

        DOVirtual.Float(mDesireSpeed, 0, 1, (value) => {
            mControllerCameraTarget.Speed = value;
        }).OnComplete(() => {
            mControllerCameraTarget.Speed = 0;
        }).SetEase(Ease.OutCirc);

        DOVirtual.DelayedCall(2.5f, () => {
            Window<FightFinishWnd>.Open();
        });
    }

    /// <summary>
    /// Folds the finished round into saved data and advances the current task, then saves. mPassIdx
    /// is the score and mEatCount is added to Gold.
    /// </summary>
    public void UpdateUserDataToSave() {
        // ScoreBuffer keeps only the latest 15 scores, the oldest dropped first.
        Singleton<PlayerDataManager>.Instance.UserAttrib.ScoreBuffer.Add(mPassIdx);
        if (Singleton<PlayerDataManager>.Instance.UserAttrib.ScoreBuffer.Count > BESTSCORE_RANGE_MAX) {
            Singleton<PlayerDataManager>.Instance.UserAttrib.ScoreBuffer.RemoveAt(0);
        }
        Singleton<PlayerDataManager>.Instance.UserAttrib.LastScore = mPassIdx;
        if (Singleton<PlayerDataManager>.Instance.UserAttrib.LastScore > Singleton<PlayerDataManager>.Instance.UserAttrib.BestScore) {
            Singleton<PlayerDataManager>.Instance.UserAttrib.BestScore = Singleton<PlayerDataManager>.Instance.UserAttrib.LastScore;
        }
        // TotalPlayCount and TotalScore feed the average-score marker that CreateObstacle places
        // in the next round.
        Singleton<PlayerDataManager>.Instance.UserAttrib.TotalPlayCount++;
        Singleton<PlayerDataManager>.Instance.UserAttrib.TotalScore += Singleton<PlayerDataManager>.Instance.UserAttrib.LastScore;

        Debug.Log("PlayerDataManager.Instance.UserAttrib.LastScore=" + Singleton<PlayerDataManager>.Instance.UserAttrib.LastScore);
        // The return of AddExp is stored so the in-game window knows to show the level-up window
        // when it opens.
        Window<InGameMainWnd>.Instance.mShowLevelUpWndAtInit = Singleton<PlayerDataManager>.Instance.AddExp(Singleton<PlayerDataManager>.Instance.UserAttrib.LastScore, false);

        Singleton<PlayerDataManager>.Instance.UserAttrib.Gold += mEatCount;
        if (mCurrentTaskBase == null) {
            // 全部挑战已完成
        }
        else if (mCurrentTaskBase.Type == 1) {
            // 1任务:游戏结束
            mCurrentTaskData.Count += 1;
        }
        else if (mCurrentTaskBase.Type == 2) {
            // 距离
            mCurrentTaskData.Count += mPassIdx;
        }
        else if (mCurrentTaskBase.Type == 3) {
            mCurrentTaskData.Count += mEatCount;
        }
        else if (mCurrentTaskBase.Type == 4) {
            mCurrentTaskData.Count += mChangeRoadCount;
        }
        else if (mCurrentTaskBase.Type == 5) {
            if (mPassIdx >= mCurrentTaskBase.Target) {
                mCurrentTaskData.Count += 1;
            }
            else {
                mCurrentTaskData.Count = 0;
            }
        }
        else if (mCurrentTaskBase.Type == 6) {
            if (mEatCount >= mCurrentTaskBase.Target) {
                mCurrentTaskData.Count += 1;
            }
            else {
                mCurrentTaskData.Count = 0;
            }
        }
        else if (mCurrentTaskBase.Type == 7) {
            if (mPassIdx >= mCurrentTaskBase.Target && mPassIdx <= mCurrentTaskBase.Target2) {
                mCurrentTaskData.Count += 1;
            }
            else {
                mCurrentTaskData.Count = 0;
            }
        }
        else if (mCurrentTaskBase.Type == 8) {
            if (mPassIdx >= mCurrentTaskBase.Target && mEatCount == 0) {
                mCurrentTaskData.Count += 1;
            }
            else {
                mCurrentTaskData.Count = 0;
            }
        }
        else if (mCurrentTaskBase.Type == 9) {
            if (mEatCount >= mCurrentTaskBase.Target && mEatCount <= mCurrentTaskBase.Target2) {
                mCurrentTaskData.Count += 1;
            } else{
                mCurrentTaskData.Count = 0;
            }
        }
        else if (mCurrentTaskBase.Type == 10) {
            if (mChangeRoadCount >= mCurrentTaskBase.Target && mChangeRoadCount <= mCurrentTaskBase.Target2) {
                mCurrentTaskData.Count += 1;
            }
            else {
                mCurrentTaskData.Count = 0;
            }
        }
        Debug.Log("finish mCurrentTaskBase.Type"+ mCurrentTaskBase?.Type+ " mCurrentTaskData.Count=" + mCurrentTaskData?.Count);
        // The task is finished once its progress reaches the task's required Count; OnTaskFinish
        // records its ID for the result screen to read.
        if (mCurrentTaskBase != null && mCurrentTaskData.Count >= mCurrentTaskBase.Count) {
            OnTaskFinish();
        }
        // Players at hint stage 0 or 1 are moved to stage 2 after their first finished round;
        // OnUpdate only speeds the ball up while this value is above 0.
        if(Singleton<PlayerDataManager>.Instance.UserAttrib.NewerTip == 0|| Singleton<PlayerDataManager>.Instance.UserAttrib.NewerTip == 1) {
            Singleton<PlayerDataManager>.Instance.UserAttrib.NewerTip = 2;
        }
        Singleton<PlayerDataManager>.Instance.Save();
    }

    public void HighScore(int isBestScore) {
        if (Window<FightMainWnd>.Exist) {
            Window<FightMainWnd>.Instance.PlayAnim(isBestScore);
        }

        // The effect is placed at the ball through its controller, then unparented so it stays in
        // the world while the ball moves on, and is pooled again after four seconds.
        Transform item = PoolPrefabHelper.SpawnPrefab("FX_PingJun", mQiuModel.localPosition);
        item.parent = mSplineController.transform;
        item.localPosition = new Vector3(0, 0, 0);
        item.localRotation = Quaternion.Euler(0, -90, 0);

        // 下半步用来让特效独立出来
        item.parent = null;

        PoolPrefabHelper.DespawnPrefab(item, 4.0f);

        NGUITools.PlaySound(auidoClipDoor);
    }

    /// <summary>
    /// Each pickup plays the next of the seven rising notes; from the seventh pickup on the last
    /// clip repeats, since the index is capped at 6.
    /// </summary>
    public void Eat() {
        mEatCount++;
        int clipIndex = mEatCount - 1;
        if (clipIndex >= auidoClipDoReMi.Length - 1) {
            clipIndex = auidoClipDoReMi.Length - 1;
        }
        NGUITools.PlaySound(auidoClipDoReMi[clipIndex]);

        Transform item = PoolPrefabHelper.SpawnPrefab("FX_FS", mQiuModel.localPosition);
        item.parent = mSplineController.transform;
        item.localPosition = new Vector3(0, 0, 0);
        item.localRotation = Quaternion.Euler(0, -90, 0);

        // 下半步用来让特效独立出来
        item.parent = null;

        PoolPrefabHelper.DespawnPrefab(item, 4.0f);
    }

    /// <summary>
    /// Runs every frame while play is on. The speed and colour steps are per frame, so they depend
    /// on frame rate.
    /// </summary>
    public override void OnUpdate() {
        if (mDead || !mInit)
        {
            return;
        }

        if (Singleton<PlayerDataManager>.Instance.UserAttrib.NewerTip > 0) {
            // Starting from 0, both controllers reach the default 18 after about 180 frames; the
            // target rises by 1 every 1000 frames.
            if (mSplineController.Speed < mDesireSpeed) {
                mSplineController.Speed += 0.1f;
                mControllerCameraTarget.Speed += 0.1f;
            }
            mDesireSpeed += 0.001f;
        }

        // The hue goes once around the colour wheel every 1000 frames.
        mChangeColorH += 0.001f;
        if (mChangeColorH >= 1) {
            mChangeColorH = 0;
        }
        mColor = Color.HSVToRGB(mChangeColorH, 1, 1);
        ChangeAllColor();

        if (Input.GetMouseButtonDown(0)) {
            // Flips the side between 0 and 1 and counts the swap for type 4 and type 10 tasks.
            mQiuLeftOrRight = 1 - mQiuLeftOrRight;
            mChangeRoadCount++;
            MoveQiu(false);
        }

        // A gate counts as passed once the ball is more than one unit beyond it; at most one gate
        // is counted per frame, and the index stops at the last gate.
        if (mSplineController.AbsolutePosition > mObstacleList[mPassIdx].AbsolutePosition + 1) {
            mPassIdx++;

            // 最后一个球经过
            if (mPassIdx >= mObstacleList.Count - 1) {
                mPassIdx = mObstacleList.Count - 1;
            }
        }
    }

    /// <summary>
    /// The ball uses per-renderer material copies, while road, gates, best-score marker and
    /// particles use shared materials, so one call recolours every object that shares those
    /// materials.
    /// </summary>
    public void ChangeAllColor() {
        if (mQiuMesh != null) {
            for (int i = 0; i < mQiuMesh.Length; i ++){
                mQiuMesh[i].material.SetColor("_Emission", mColor);
            }
        }
        if (mRoadMesh) {
            mRoadMesh.sharedMaterial.SetColor("_Emission", mColor);
        }
        if (mObstacleMesh) {
            mObstacleMesh.sharedMaterial.SetColor("_Emission", mColor);
        }
        if (mBestScoreMesh) {
            mBestScoreMesh.sharedMaterial.SetColor("_Emission", mColor);
        }
        if (mParticleMesh) {
            mParticleMesh.sharedMaterial.SetColor("_TintColor", mColor);
        }
    }

    /// <summary>
    /// first gives a slow six-second drift to the chosen side at the start of play; a tap gives a
    /// 0.4-second overshooting move. The camera target follows a smaller distance more slowly.
    /// </summary>
    public void MoveQiu(bool first) {
        if (first) {
            if (mQiuLeftOrRight == 0) {
                // Killing by ID before each new tween keeps a swap from fighting a tween that is
                // still running; Dead uses the same IDs.
                DOTween.Kill("move");
                mQiuModel.DOLocalMove(new Vector3(-0.24F, 0.2f, 0), 6).OnComplete(() => {
                }).SetEase(Ease.Linear).SetId("move");

                DOTween.Kill("moveCamera");
                mCameraTarget.DOLocalMove(new Vector3(-0.1f, 0, 0), 8).OnComplete(() => {
                }).SetEase(Ease.Linear).SetId("moveCamera");
            }
            else if (mQiuLeftOrRight == 1) {
                DOTween.Kill("move");
                mQiuModel.DOLocalMove(new Vector3(0.24f, 0.2f, 0), 6).OnComplete(() => {
                }).SetEase(Ease.Linear).SetId("move");

                DOTween.Kill("moveCamera");
                mCameraTarget.DOLocalMove(new Vector3(0.1f, 0, 0), 8).OnComplete(() => {
                }).SetEase(Ease.Linear).SetId("moveCamera");
            }
        }
        else {
            float moveDis = 0.24f;
            if (mQiuLeftOrRight == 0) {
                DOTween.Kill("move");
                mQiuModel.DOLocalMove(new Vector3(-moveDis, 0.2f, 0), 0.4f).OnComplete(() => {
                }).SetEase(Ease.OutBack).SetId("move");

                DOTween.Kill("moveCamera");
                mCameraTarget.DOLocalMove(new Vector3(-0.1f, 0, 0), 0.6f).OnComplete(() => {
                }).SetEase(Ease.Linear).SetId("moveCamera");
            }
            else if (mQiuLeftOrRight == 1) {
                DOTween.Kill("move");
                mQiuModel.DOLocalMove(new Vector3(moveDis, 0.2f, 0), 0.4f).OnComplete(() => {
                }).SetEase(Ease.OutBack).SetId("move");

                DOTween.Kill("moveCamera");
                mCameraTarget.DOLocalMove(new Vector3(0.1f, 0, 0), 0.6f).OnComplete(() => {
                }).SetEase(Ease.Linear).SetId("moveCamera");
            }
        }
    }

    /// <summary>
    /// Button index maps linearly to an x offset: 0 gives -0.8, 2 gives 0 and 4 gives 0.8. This
    /// tween has no ID, so Kill("moveCamera") does not stop it.
    /// </summary>
    public void MoveCameraForUi(int uiButtonIdx) {
        mCameraTarget.DOLocalMove(new Vector3(uiButtonIdx * 0.4f - 0.8f, 0, 0), 0.4f).OnComplete(() => {
        }).SetEase(Ease.OutCirc);
    }

    public void ChangeBall(int id, bool force) {
        // Does nothing when the id is already the current ball unless force is set, as Init does
        // so that mQiuAnim and mQiuMesh are filled on the first call.
        if (Singleton<PlayerDataManager>.Instance.Data.UserAttrib.Role == id && !force) {
            return;
        }
        for (int i = 0; i < mQiuModel.childCount; i++) {
            Transform childTrans = mQiuModel.GetChild(i);
            childTrans.gameObject.SetActive(false);
        }
        Singleton<PlayerDataManager>.Instance.Data.UserAttrib.Role = id;
        // Looks up the child named by the ID string, as created in Init; the animation stays
        // paused until start ramps it up.
        Transform trans = mQiuModel.Find(Singleton<PlayerDataManager>.Instance.UserAttrib.Role.ToString());
        trans.gameObject.SetActive(true);
        mQiuAnim = trans.GetComponent<Animator>();
        mQiuAnim.speed = 0;
        mQiuMesh = trans.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < mQiuMesh.Length; i++) {
            mQiuMesh[i].material.SetColor("_Emission", mColor);
        }
        Singleton<PlayerDataManager>.Instance.Save();
    }

    public void ChangeRoad(int id) {
        ItemBase road = Singleton<ItemBaseManager>.Instance.GetItem(id);
        // Sets the new material on every generator's line, not only the active one, so the road
        // keeps its look after reset picks another generator.
        Material mat = Resources.Load<Material>(string.Empty + road.Model);
        for (int i = 0; i < mGenerators.childCount; i++) {
            Transform childTrans = mGenerators.GetChild(i);
            MeshRenderer meshRenderer = childTrans.GetComponent<MeshRenderer>("Line");
            meshRenderer.material = mat;
            meshRenderer.material.SetColor("_Emission", mColor);
        }
        Singleton<PlayerDataManager>.Instance.UserAttrib.Road = id;
        Singleton<PlayerDataManager>.Instance.Save();
    }

    public void OnTaskFinish() {
        mFinishTaskId = mCurrentTaskData.ID;
    }

    /// <summary>
    /// When random balls are turned on, picks one ball among backpack items of the ball subtype;
    /// each matching entry adds one candidate. ChangeBall then saves it as the current ball.
    /// </summary>
    public void RandomUseBall() {
        // 没开启自动随机
        if (Singleton<PlayerDataManager>.Instance.UserAttrib.RandBall == 0) {
            return;
        }

        List<int> list = new List<int>();
        foreach (Item item in Singleton<PlayerDataManager>.Instance.BackPack.Items.Values) {
            if (item.ItemBase.SubType == (int)EItemSubType.BALL) {
                list.Add(item.Base);
            }
        }

        int randIndex = UnityEngine.Random.Range(0, list.Count);
        ChangeBall(list[randIndex], false);
    }

    /// <summary>
    /// Same as RandomUseBall but for roads, and ChangeRoad saves the chosen road.
    /// </summary>
    public void RandomUseRoad() {
        // 没开启随机
        if (Singleton<PlayerDataManager>.Instance.UserAttrib.RandRoad == 0) {
            return;
        }

        List<int> list = new List<int>();
        foreach (Item item in Singleton<PlayerDataManager>.Instance.BackPack.Items.Values) {
            if (item.ItemBase.SubType == (int)EItemSubType.ROAD) {
                list.Add(item.Base);
            }
        }

        int randIndex = UnityEngine.Random.Range(0, list.Count);
        ChangeRoad(list[randIndex]);
    }
}
