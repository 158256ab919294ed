/*
 * Plays the training or succession effect scene from GameWorkData.trainingWorkData. The
 * PlayAnimation coroutine builds face objects, waits for their data, starts the training BGM and
 * layers background and foreground animations. It then waits for the foreground animation to end,
 * or for the background to reach frame 260, and spawns the result animation. OnUpdate polls that
 * result animation field through a time-based state machine, shows a TrainingPlayerFrame for
 * training and finally reports completion to GameController. fTime is the shared timer, advanced
 * by AddTime and reset at some transitions.
 */
using System;
using UnityEngine;
using System.Collections;

public class TrainingEffectMain : SceneMainBase {

    public GameObject prefabAnimationMain = null;
    public GameObject prefabAnimationTop = null;
    public GameObject prefabAnimationResultFailer = null;
    public GameObject prefabAnimationResultSuccess = null;
    public GameObject prefabAnimationResultGreatSuccess = null;
    public GameObject prefabPlayerFace = null;

    // 登場キャラクター配置の順番
    static int[] animePosIndex = new int[]{
		0,
		5,
		2,
		7,
		3,
		8,
		1,
		6,
		4,
		9,
	};

    public Sprite spriteWhite = null;
    /// <summary>
    /// Set by PlayAnimation once a result animation exists; OnUpdate does not start its timer until
    /// this is non-null.
    /// </summary>
    public EffectSpriteStudio effectAnimationResultSuccess = null;

    public GameObject PrefabLevelUpEffect = null;

    public GameObject prefabTrainingPlayerFrame = null;
    private GameObject objTrainingPlayerFrame = null;

    /// <summary>
    /// Every face from CreatePlayerFace is registered here so WaitDataRead can wait for all of them
    /// to load.
    /// </summary>
    private System.Collections.ArrayList playerFaceArray = new System.Collections.ArrayList();

    protected override void OnStart() {
        base.OnStart();

        //トレーニング結果情報がnullなら何もしない
        if (GameWorkData.Instance == null || GameWorkData.Instance.trainingWorkData == null) {
            return;
        }

        // Both Training and Succession start in State_Effect; any other type leaves the state at
        // State_None, so OnUpdate does nothing.
        StartCoroutine(PlayAnimation());
        MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);

        if (GameWorkData.Instance.trainingWorkData.type == GameWorkData.TrainingWorkData.Type.Training)
        {
            this.state = State_Training.State_Effect;
        }
        else if (GameWorkData.Instance.trainingWorkData.type == GameWorkData.TrainingWorkData.Type.Succession)
        {
            this.state = State_Training.State_Effect;
        }
    }

    private IEnumerator PlayAnimation() {

        GameWorkData.TrainingWorkData workData = GameWorkData.Instance.trainingWorkData;



        // 先にプレイヤーの絵を用意
        PlayerFace main_01 = CreatePlayerFace(workData.playerTraining);
        PlayerFace[][] sub = null;

        // 各キャラクター別で、配置するセット数
        int nSet = 4;

        if (workData.foodPlayer != null) {
            sub = new PlayerFace[nSet][];
            for (int i = 0; i < nSet; i++) {
                sub[i] = new PlayerFace[workData.foodPlayer.Length];
                sub[i].Clear(); // あとで配置するために、初期化しておく
                for (int j = 0; j < (workData.foodPlayer).Length; ++j) {
                    if (workData.foodPlayer[j] != null) {
                        sub[i][j] = CreatePlayerFace(workData.foodPlayer[j]);
                    }
                }
            }
        }

        // データ読み込みを待つ
        yield return StartCoroutine(WaitDataRead());

        // BGM_再生
        SoundManager.Instance.PlayTempBGM("Training", BGM_PACK_ID.Training);
        yield return StartCoroutine(SoundManager.Instance.WaitBGMStart(BGM_PACK_ID.Training, 5f));

        // 背景
        EffectSpriteStudio effectMain = CreateAnimation(prefabAnimationMain, new Vector3(0,0,300));
        effectMain.nSortingLayerOffset = 10;

        // 前景
        EffectSpriteStudio effectTop = CreateAnimation(prefabAnimationTop, new Vector3(0, 0, 50));
        effectTop.nSortingLayerOffset = 20;


        // プレイヤー
        effectMain.Add(new EffectSpriteStudio.AddObject("gen_1", main_01.gameObject, EffectSpriteStudio.AddObject.AddType.None, EffectSpriteStudioParts_Base.Flags.None));

        // 副将
        if (sub != null) {
            for (int i = 0; i < sub[0].Length; i++) {
                if (sub[0][i] != null) {
                    // For slot 0 the parts are "r_1_1_1", "r_1_1", "r_1" and "1"; the second copy
                    // is shrunk to 0.4.
                    int nPosFood = animePosIndex[i] + 1; // 背景を配置にしたので、副将の配置+1
                    effectMain.Add(new EffectSpriteStudio.AddObject(string.Format("r_{0}_1_1", nPosFood), sub[0][i].gameObject, EffectSpriteStudio.AddObject.AddType.None, EffectSpriteStudioParts_Base.Flags.None));
                    sub[1][i].gameObject.transform.localScale = new Vector3(0.4f, 0.4f, 1.0f);
                    effectMain.Add(new EffectSpriteStudio.AddObject(string.Format("r_{0}_1", nPosFood), sub[1][i].gameObject, EffectSpriteStudio.AddObject.AddType.None, EffectSpriteStudioParts_Base.Flags.None));
                    effectMain.Add(new EffectSpriteStudio.AddObject(string.Format("r_{0}", nPosFood), sub[2][i].gameObject, EffectSpriteStudio.AddObject.AddType.None, EffectSpriteStudioParts_Base.Flags.None));
                    effectMain.Add(new EffectSpriteStudio.AddObject(string.Format("{0}", nPosFood), sub[3][i].gameObject, EffectSpriteStudio.AddObject.AddType.None, EffectSpriteStudioParts_Base.Flags.None));

                    // TOP背景にも白いやつを配置する
                    effectTop.Add(new EffectSpriteStudio.AddObject(string.Format("r_{0}_1_1_1", nPosFood), spriteWhite.CreateGameObject("White"), EffectSpriteStudio.AddObject.AddType.None, EffectSpriteStudioParts_Base.Flags.None));
                    effectTop.Add(new EffectSpriteStudio.AddObject(string.Format("r_{0}_2", nPosFood), spriteWhite.CreateGameObject("White"), EffectSpriteStudio.AddObject.AddType.None, EffectSpriteStudioParts_Base.Flags.None));
                    effectTop.Add(new EffectSpriteStudio.AddObject(string.Format("r_{0}_1_2", nPosFood), spriteWhite.CreateGameObject("White"), EffectSpriteStudio.AddObject.AddType.None, EffectSpriteStudioParts_Base.Flags.None));
                }
            }
        }

        // アニメ開始
        AnimationStatus status = effectTop.GetStatus();

        // Polls once per frame until the foreground animation finishes or the background reaches
        // frame 260, whichever comes first.
        while (status.isFinish == false) {
            if(effectMain.GetFrame() >= 260)
                break;
            yield return null;
        }

        //結果表示リソース設定
        GameObject prefabResult = null;
        // A result value other than these three leaves prefabResult null, and the coroutine then
        // waits only for the foreground animation to end.
        switch (GameWorkData.Instance.trainingWorkData.result) {
            case GameWorkData.TrainingWorkData.Result.Failer:
                prefabResult = prefabAnimationResultFailer;
                break;
            case GameWorkData.TrainingWorkData.Result.Success:
                prefabResult = prefabAnimationResultSuccess;
                break;
            case GameWorkData.TrainingWorkData.Result.GreatSuccess:
                prefabResult = prefabAnimationResultGreatSuccess;
                break;
        }
        
        //結果表示待ち
        if (prefabResult != null) {
            // Assigning this field is what lets OnUpdate leave State_Effect.
            effectAnimationResultSuccess = CreateAnimation(prefabResult, new Vector3(0, 3, 10));
            effectAnimationResultSuccess.nSortingLayerOffset = 30;
            AnimationStatus statusResult = effectAnimationResultSuccess.GetStatus();
            yield return StartCoroutine(statusResult.WaitEnd());
        } else {
            yield return StartCoroutine(status.WaitEnd());
        }
    }

    /// <summary>
    /// Parents the instance to this scene at the given position with a 0.01 scale, then adds a new
    /// EffectSpriteStudio component to drive it.
    /// </summary>
    private EffectSpriteStudio CreateAnimation(GameObject prefab, Vector3 pos) {
        GameObject avatar = (GameObject)GameObject.Instantiate(prefab);
        avatar.ToChildObject(this.gameObject);
        avatar.transform.localPosition = pos;
        avatar.transform.localScale = new Vector3(0.01f, 0.01f, 1);
        EffectSpriteStudio ss = avatar.AddComponent<EffectSpriteStudio>();
        return ss;
    }

    /// <summary>
    /// Scans from the first face on each pass; at the first unloaded face it waits a frame and
    /// restarts the scan. An empty list finishes at once.
    /// </summary>
    private IEnumerator WaitDataRead() {
        bool isFinish = true;
        do {
            isFinish = true;
            for (int i = 0; i < playerFaceArray.Count; i++) {
                if ((playerFaceArray[i] as PlayerFace).isFinish() == false) {
                    isFinish = false;
                    yield return null;
                    break;
                }
            }

        } while (isFinish == false);
        yield break;
    }

    /// <summary>
    /// The face is not parented here; it is attached later when it is added to an animation part.
    /// </summary>
    private PlayerFace CreatePlayerFace(PlayerData playerData) {
        GameObject avatar = (GameObject)GameObject.Instantiate(prefabPlayerFace);
        avatar.transform.localPosition = Vector3.zero;
        PlayerFace player = avatar.GetComponent<PlayerFace>();
        player.playerData = playerData;
        playerFaceArray.Add(player);
        return player;
    }

    enum State_Training
    {
        State_None = 0,
        State_Effect,
        State_Doing,  //トレーニング中
        State_Result, //結果表示直後
        State_ResultWait, //結果表示中
        State_End,
    }

    State_Training state = State_Training.State_None;
    private bool bEffectLevelupDone = false;

    /// <summary>
    /// Training runs State_Effect (2 s after the result animation appears) → State_Result →
    /// State_Doing (until the frame reports bEnd) → State_ResultWait (3 s, then the BGM stops) →
    /// State_End.
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (GameWorkData.Instance.trainingWorkData.type == GameWorkData.TrainingWorkData.Type.Training)
        {
            switch (this.state)
            {
                //前処理演出再生待ち
                case State_Training.State_Effect:
                    if (effectAnimationResultSuccess != null)
                    {
                        AddTime();

                        if (fTime >= 2.0f)
                        {
                            effectAnimationResultSuccess.m_isAutoLoopFinish = true;
                            // fTime is not reset on entering State_Result; it is already at least
                            // 2.0, so it exceeds 0.5 and the frame is created on the next update.
                            this.state = State_Training.State_Result;
                        }
                    }
                    break;
                case State_Training.State_Result:
                    AddTime();

                    if (fTime > 0.5f)
                    {
                        CreateTrainingPlayerFrame();
                        this.state = State_Training.State_Doing;
                        fTime = 0;
                    }
                break;
                case State_Training.State_Doing:

                    {
                    // The frame is re-parented to this scene on every update while training runs.
                    objTrainingPlayerFrame.transform.parent = this.gameObject.transform;

                    TrainingPlayerFrame trainingPlayerFrame = objTrainingPlayerFrame.GetComponent<TrainingPlayerFrame>();
                    if (trainingPlayerFrame.bEnd == true)
                    {
                        this.state = State_Training.State_ResultWait;
                    }

                    // bEffectLevelupDone limits the level-up effect to one spawn, even though
                    // bLevelUp stays true.
                    if (this.bEffectLevelupDone == false && trainingPlayerFrame.bLevelUp == true) {

                        var effect = this.CreateAnimation( this.PrefabLevelUpEffect, new Vector3( 0,3,10) );
                if ( effect != null )
                {
                effect.nSortingLayerOffset = 30;
                }

                        this.bEffectLevelupDone = true;
                    }

                    }

                    break;
                    case State_Training.State_ResultWait:
                        AddTime();

                        if (fTime > 3.0f)
                        {
                            this.state = State_Training.State_End;
                            fTime = 0;
                            SoundManager.Instance.StopTempBGM( "Training", true );
                        }
                    break;
                case State_Training.State_End:
                    // The state does not change here, so the finish reply is sent on every update
                    // while the scene stays in State_End.
                    GameController.Instance.SceneReply_TrainingEffectFinish();
                break;
            }
        }
        else if (GameWorkData.Instance.trainingWorkData.type == GameWorkData.TrainingWorkData.Type.Succession)
        {
            // Succession skips the player frame: 2 s after the result animation appears, it stops
            // the BGM and goes straight to State_End.
            switch (this.state)
            {
                //前処理演出再生待ち
                case State_Training.State_Effect:
                    if (effectAnimationResultSuccess != null)
                    {
                        AddTime();

                        if (fTime >= 2.0f)
                        {
                            effectAnimationResultSuccess.m_isAutoLoopFinish = true;
                            this.state = State_Training.State_End;
                            SoundManager.Instance.StopTempBGM( "Training", true );
                        }
                    }
                    break;
                case State_Training.State_End:
                    GameController.Instance.SceneReply_SuccessionEffectFinish();
                    break;
            }
        }
    }

    public void CreateTrainingPlayerFrame()
    {
        // The null check means only one frame is created, however often this is called.
        if (objTrainingPlayerFrame == null)
        {
            objTrainingPlayerFrame = GameObject.Instantiate(prefabTrainingPlayerFrame) as GameObject;
            objTrainingPlayerFrame.transform.parent = this.gameObject.transform;

            TrainingPlayerFrame trainingPlayerFrame = objTrainingPlayerFrame.GetComponent<TrainingPlayerFrame>();

            trainingPlayerFrame.SetParam(
                GameWorkData.Instance.trainingWorkData.nLevel,
                GameWorkData.Instance.trainingWorkData.nMaxLevel,
                GameWorkData.Instance.trainingWorkData.nExp,
                GameWorkData.Instance.trainingWorkData.nAfterLevel,
                GameWorkData.Instance.trainingWorkData.nAfterMaxLevel,
                GameWorkData.Instance.trainingWorkData.nAfterExp,
                GameWorkData.Instance.trainingWorkData.playerTraining
                );

            // Opens the frame with the default sound effect.
            objTrainingPlayerFrame.gameObject.Open(SE_ID.Default);
        }
    }

    /// <summary>
    /// Seconds accumulated by AddTime from GameMath.DeltaTime; the states compare it to their
    /// thresholds.
    /// </summary>
    float fTime = 0;
    public void AddTime() {
        fTime += GameMath.DeltaTime();
    }
}
