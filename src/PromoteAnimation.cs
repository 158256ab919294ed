/*
 * Plays a promotion effect. StartAnimation creates a main and a background EffectSpriteStudio
 * effect under this object and attaches a face built from objTargetFace to a center slot and six
 * side slots inside the main effect. It then starts both effects together through one shared
 * ReadySync. Once the main effect finishes or starts looping, EndAnimation tears down every child
 * except the one named "Target", and a mouse-down calls the same EndAnimation early. The
 * FadeoutFace methods hide slots inside the main effect, so StartAnimation must have created it
 * first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*
 * プロモーション
 */
public class PromoteAnimation : AnimationBase
{
  public Camera sceneCamera;
  public GameObject objTargetFace;
  public GameObject prefabMainAnime;
  public GameObject prefabBgAnime;
  
  GameObject objMainAnime;
  GameObject objBgAnime;
  EffectSpriteStudio scriptMainAnime;
  EffectSpriteStudio scriptBgAnime;

  string CENTER_FACE = "gen_1_2";
  /// <summary>
  /// Slot order matters: StartAnimation fills side slot k with foodPlayer[k], and FadeoutFaceWave
  /// pairs index k with k + 3.
  /// </summary>
  string[] SIDE_FACE_LIST = {
    "gen_L_1_1",
    "gen_L_2_1",
    "gen_L_3",
    "gen_R_1_1",
    "gen_R_2_1",
    "gen_R_3_1",
  };

  /**  顔非表示 */
  public void FadeoutFace() {
    objMainAnime.FindFromNameInChild(CENTER_FACE).SetActive(false);
    for (int i = 0; i < SIDE_FACE_LIST.Length; ++i) {
      objMainAnime.FindFromNameInChild(SIDE_FACE_LIST[i]).SetActive(false);
    }
  }

  /** 指定された波の顔非表示 */
  public void FadeoutFaceWave(int wave_num) {
    // Hides one left and one right slot per wave: wave 1 uses indices 0 and 3, wave 2 uses 1 and
    // 4, and wave 3 uses 2 and 5, so only 1 to 3 stay inside the six-entry list.
    objMainAnime.FindFromNameInChild(SIDE_FACE_LIST[wave_num-1]).SetActive(false);
    objMainAnime.FindFromNameInChild(SIDE_FACE_LIST[wave_num + 2]).SetActive(false);
  }

  protected override void OnAwake()
  {
    base.OnAwake();
  }

  protected override void OnStart()
  {
    base.OnStart();
  }

  public void CreateAnimation()
  {
    StartCoroutine(StartAnimation());
  }

  public IEnumerator StartAnimation()
  {
    //同期オブジェクト.
    EffectSpriteStudio.ReadySync ssReadySync = new EffectSpriteStudio.ReadySync();
    // Paused before either effect exists, so neither can start playing before both have registered
    // with this sync object; the pause is lifted only after Wait below.
    ssReadySync.Pause(true);

    // SE再生.
    SoundManager.Instance.PlaySE(SE_ID.EFF_0153);

    // メインエフェクト
    objMainAnime = Instantiate(prefabMainAnime);
    objMainAnime.transform.parent = this.gameObject.transform;
    objMainAnime.transform.localPosition = new Vector3(0, 0, 10);
    // The main effect is scaled by 0.01, and the faces placed inside it use a scale of 100 to
    // cancel that factor (0.01 × 100 = 1).
    objMainAnime.transform.localScale = new Vector3(0.01f, 0.01f, 1);
    scriptMainAnime = objMainAnime.AddComponent<EffectSpriteStudio>();
    scriptMainAnime.m_isAutoLoopFinish = true;
    // Sorting offsets used here are 3 for the background, 8 for the side faces, 13 for the center
    // face and 15 for the main effect.
    scriptMainAnime.nSortingLayerOffset = 15;
    scriptMainAnime.isAutoDelete = true;

    // センターの顔をビルドして、SSに追加する
    GameObject objFaceCenter = gameObject.FindFromNameInChild(CENTER_FACE);
    {
      var playerData = GameWorkData.Instance.trainingWorkData.playerTraining;
      GameObject objFaceAnime = Instantiate(objTargetFace) as GameObject;
      objFaceAnime.transform.localPosition = Vector3.zero;
      PlayerFace playerFace = objFaceAnime.GetComponent<PlayerFace>();
      playerFace.playerData = playerData;

      // ssCenter の親に playerFace を Instantiate し、SSDrawer相当の制御を導入する
      objFaceAnime.transform.parent = objFaceCenter.transform;
      objFaceAnime.transform.localPosition = new Vector3(0, 0, 5.0f);
      objFaceAnime.transform.localScale = new Vector3(100.0f, 100.0f, 1.0f);
      objFaceAnime.SetActive(true);
      EffectSpriteStudio ssCenter = objFaceAnime.AddComponent<EffectSpriteStudio>();
      ssCenter.nSortingLayerOffset = 13;
    }

    int side_i = 0;
    foreach(var sideFace in SIDE_FACE_LIST){
      // side_i advances with the list, so foodPlayer needs at least six entries, and slot k shows
      // foodPlayer[k].
      var playerData = GameWorkData.Instance.trainingWorkData.foodPlayer[side_i];
      GameObject objFace = gameObject.FindFromNameInChild(sideFace);
      GameObject objFaceAnime = Instantiate(objTargetFace) as GameObject;
      objFaceAnime.transform.localPosition = Vector3.zero;
      PlayerFace playerFace = objFaceAnime.GetComponent<PlayerFace>();
      playerFace.playerData = playerData;

      // ssFlacno の親に playerFace を Instantiate し、SSDrawer相当の制御を導入する
      objFaceAnime.transform.parent = objFace.transform;
      objFaceAnime.transform.localPosition = new Vector3(0, 0, 10.0f);
      objFaceAnime.transform.localScale = new Vector3(100.0f, 100.0f, 1.0f);
      objFaceAnime.SetActive(true);
      EffectSpriteStudio ssFace = objFaceAnime.AddComponent<EffectSpriteStudio>();
      ssFace.nSortingLayerOffset = 8;

      side_i ++;
    }

    // Registering the main effect with the same ReadySync as the background effect lets the single
    // Wait below cover both.
    scriptMainAnime.SetReadySync(ssReadySync);


    // 背景エフェクト
    objBgAnime = Instantiate(prefabBgAnime);
    objBgAnime.transform.parent = this.gameObject.transform;
    objBgAnime.transform.localPosition = new Vector3(0, 0, 1);
    objBgAnime.transform.localScale = new Vector3(0.01f, 0.01f, 1);
    scriptBgAnime = objBgAnime.AddComponent<EffectSpriteStudio>();
    scriptBgAnime.m_isAutoLoopFinish = true; // バグで無限ループ修正
    scriptBgAnime.nSortingLayerOffset = 3;
    scriptBgAnime.isAutoDelete = true;
    scriptBgAnime.SetReadySync(ssReadySync);
    // 背景と前景のエフェクトの再生が同時に開始するように、
    // 双方が準備完了状態(ssReadySync)になってからPauseのFalse化の制御を行う
    yield return ssReadySync.Wait();
    ssReadySync.Pause(false);

    // status is read once and then polled every frame. The loop also exits if the main script is
    // gone, and it breaks on looping so that a looping effect does not hold it forever.
    AnimationStatus status = scriptMainAnime.GetStatus();
    while (true)
    {
      if (scriptMainAnime == null || status.isFinish || scriptMainAnime.isLooping)
      {
        break;
      }
      yield return null;
    }

    yield return StartCoroutine(status.WaitEnd());
    // The timer is reset before teardown, so EndAnimation runs with a fresh animationTime.
    this.animationTime.Reset();
    EndAnimation();
  }

  public void EndAnimation()
  {
    // The null checks let this run whether or not StartAnimation got far enough to create the main
    // effect, since a tap can call it at any moment.
    if (scriptMainAnime != null)
    {
      scriptMainAnime.CallBackPlayEnd(this.gameObject);
    }

    if (objMainAnime != null)
    {
      Destroy(objMainAnime);
      objMainAnime = null;
    }

    // Every other child is destroyed, including the background effect and the face instances
    // inside the main effect.
    foreach (Transform child in this.gameObject.transform)
    {
      GameObject childGameObject = child.gameObject;
      if (childGameObject.name != "Target")
      {
        Destroy(childGameObject);
      }
    }

    Finish();
    DestroyThisScript();
  }

  public override void OnMouseEvent_MouseDown(MouseManager_EventParam p)
  {
    // タップしたらアニメーションを終了
    EndAnimation();
  }

  /// <summary>
  /// Builds a face from objTargetFace at the origin and binds playerData, the same steps
  /// StartAnimation performs inline. The result is left without a parent.
  /// </summary>
  private PlayerFace CreatePlayerFace(PlayerData playerData)
  {
    GameObject objAnim = Instantiate(objTargetFace) as GameObject;
    objAnim.transform.localPosition = Vector3.zero;
    PlayerFace playerFace = objAnim.GetComponent<PlayerFace>();
    playerFace.playerData = playerData;

    return playerFace;
  }

}
