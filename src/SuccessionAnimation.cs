/*
 * Stages a clash between a target character, a big food character and a row of assist clones.
 * OnAwake finds the Target, BigFood and Food children, records their start positions and parks the
 * food template and big food off screen. Begin binds faces, runs AnimationAppear objects that
 * bring everyone in, lays out and shuffles the clones, waits for the target, shows an effect for
 * one second, then calls CreateClashAnimation. With assists, CreateClashAnimation adds a
 * SuccessionAnimationStruggle; otherwise it goes straight to the final clash, which
 * OnStruggleFinish also reaches after half a second. The food and assist arrays and nAssistMarker
 * are shared by Begin, the struggle setup and OnTriggerEnter2D.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class SuccessionAnimation : AnimationBase
{
  public Camera sceneCamera;
  public PlayerData targetPlayer;
  /// <summary>
  /// Slot 0 holds the big food's data, and slots 1 to assistNum feed the assist clones in order.
  /// </summary>
  public PlayerData[] foodPlayer;
  public bool isSuccess = true;
  /// <summary>
  /// OnAwake uses the inspector value for its placeholder fill; Begin then recomputes this from
  /// foodPlayer.
  /// </summary>
  public int assistNum;

  protected int nDirection;
  protected int nColliderFinishCount;
  protected int nFlyinCount;
  protected Vector3 vTargetStartPos;
  protected Vector3 vBigFoodStartPos;
  protected Vector3 vFoodStartPos;
  /// <summary>
  /// Holds the assist clones; its capacity of 10 bounds how many can be laid out.
  /// </summary>
  protected GameObject[] food = new GameObject[10];

  public GameObject objTarget;
  public GameObject objBigFood;
  public GameObject objFood;
  public GameObject objTargetFace;
  public GameObject objBigFoodFace;
  private GameObject objEffect;

  /// <summary>
  /// Spacing between clones, equal to the collider width plus a 0.08 gap. It is set in Begin only
  /// when assists exist.
  /// </summary>
  float fFoodSize;

  /// <summary>
  /// These two arrays are shuffled in step in Begin, so entry k gives the position and the clone
  /// index of the k-th assist to be hit.
  /// </summary>
  Vector3[] arAssistPos;
  /// <summary>
  /// Stays -1 until assists exist. After that it indexes arAssistHitSequence for the assist that
  /// OnTriggerEnter2D currently accepts.
  /// </summary>
  int nAssistMarker = -1;
  int[] arAssistHitSequence;

  protected override void OnAwake()
  {
    base.OnAwake();

    // A single placeholder with id 1 fills targetPlayer and slots 0 to assistNum of foodPlayer.
    PlayerData tmp = new PlayerData();
    tmp.id = 1;
    targetPlayer = tmp;

    foodPlayer = new PlayerData[10];

    for (int i = 0; i < assistNum + 1; i++)
    {
      foodPlayer[i] = tmp;
    }

    // Inspector references take priority; a named child is looked up only when its reference is
    // unset.
    if (objTarget == null)
    {
      objTarget = this.gameObject.FindFromNameInChild("Target");
    }

    if (objBigFood == null)
    {
      objBigFood = this.gameObject.FindFromNameInChild("BigFood");
    }

    if (objFood == null)
    {
      objFood = this.gameObject.FindFromNameInChild("Food");
    }

    vTargetStartPos = objTarget.transform.localPosition;
    vBigFoodStartPos = objBigFood.transform.localPosition;
    vFoodStartPos = objFood.transform.localPosition;

    objTarget.GetComponent<TrainingTarget>().vDefaultPos = vTargetStartPos;
    // Zero gravity keeps the added 2D body from falling under physics.
    var rb = objTarget.AddComponent<Rigidbody2D>();
    rb.gravityScale = 0.0f;

    // Parks the food template at y -10 and the big food at y 8, the same heights that the appear
    // animations in Begin start from.
    objFood.transform.localPosition = new Vector3(objFood.transform.localPosition.x, -10.0f, objFood.transform.localPosition.z);
    objBigFood.transform.localPosition = new Vector3(0.0f, 8.0f, objBigFood.transform.localPosition.z);

    
  }

  protected override void OnStart()
  {
    base.OnStart();
  }

  public void CreateAnimation()
  {
    StartCoroutine(Begin());
  }

  public IEnumerator Begin()
  {
    // Slot 0 is the big food, so four valid entries, for example, give three assists.
    assistNum = OtherExtension.ValidCount(foodPlayer) - 1;
    this.gameObject.FindFromNameInChildWithCache("TargetFace", ref objTargetFace).GetComponent<PlayerFace>().playerData = targetPlayer;
    this.gameObject.FindFromNameInChildWithCache("BigFoodFace", ref objBigFoodFace).GetComponent<PlayerFace>().playerData = foodPlayer[0];

    GameObject objAnim = new GameObject("big food");
    objAnim.transform.parent = this.gameObject.transform;
    AnimationAppear bigFoodAnim = objAnim.AddComponent<AnimationAppear>();
    bigFoodAnim.objPlayer = objBigFood;
    bigFoodAnim.objReceiver = this.gameObject;
    bigFoodAnim.vStartPoint = new Vector3(0.0f, 8.0f, objBigFood.transform.localPosition.z);
    bigFoodAnim.vEndPoint = vBigFoodStartPos;
    bigFoodAnim.isZoomUp = false;

    objAnim = new GameObject("target");
    objAnim.transform.parent = this.gameObject.transform;
    AnimationAppear targetAnim = objAnim.AddComponent<AnimationAppear>();
    targetAnim.objPlayer = objTarget;
    targetAnim.objReceiver = this.gameObject;
    // The target rises from y -6 to its recorded start position.
    targetAnim.vStartPoint = new Vector3(0.0f, -6.0f, objTarget.transform.localPosition.z);
    targetAnim.vEndPoint = vTargetStartPos;
    targetAnim.isZoomUp = false;

    // アシスト分の食われキャラを生成
    if (assistNum > 0)
    {
      arAssistPos = new Vector3[assistNum];
      arAssistHitSequence = new int[assistNum];
      fFoodSize = objFood.GetComponent<BoxCollider2D>().size.x + 0.08f;
      // This centers the row on x = 0. With a collider width of 1.0, fFoodSize is 1.08, and three
      // assists start at -1.08 and sit at -1.08, 0 and 1.08.
      float fPos = -fFoodSize / 2.0f * (assistNum - 1);
      for (int i = 0; i < assistNum; i++)
      {
        // Clone k is named food_k, and OnTriggerEnter2D reads k back from this name.
        food[i] = Object.Instantiate(objFood) as GameObject;
        food[i].transform.parent = this.gameObject.transform;
        food[i].name = "food_" + i;
        food[i].SetActive(true);
        food[i].GetComponentInChildren<PlayerFace>().playerData = foodPlayer[i + 1];

        objAnim = new GameObject("foodAppear_" + i);
        objAnim.transform.parent = this.gameObject.transform;
        AnimationAppear foodAnim = objAnim.AddComponent<AnimationAppear>();
        foodAnim.objPlayer = food[i];
        foodAnim.objReceiver = this.gameObject;
        // Each clone rises from y -10 into the food row at its own x, after a random delay of up
        // to one second.
        foodAnim.vStartPoint = new Vector3(fPos, -10, objTarget.transform.localPosition.z);
        foodAnim.vEndPoint = new Vector3(fPos, vFoodStartPos.y, vFoodStartPos.z);
        foodAnim.isZoomUp = false;
        foodAnim.fStartDelay = Random.Range(0.0f, 1.0f);

        fPos += fFoodSize;

        arAssistPos[i] = foodAnim.vEndPoint;
        arAssistHitSequence[i] = i;
      }

      // Fisher–Yates shuffle: the same swap is applied to both arrays, so each position stays
      // paired with its own clone index.
      for (int i = 0; i < assistNum; i++)
      {
        System.Random r = new System.Random();
        // NextDouble is below 1 and the cast truncates, so rnd falls in i to assistNum - 1; with
        // three assists and i = 0, it is 0, 1 or 2.
        var rnd = i + (int)(r.NextDouble() * (assistNum - i));
        Vector3 val = arAssistPos[rnd];
        arAssistPos[rnd] = arAssistPos[i];
        arAssistPos[i] = val;

        int valh = arAssistHitSequence[rnd];
        arAssistHitSequence[rnd] = arAssistHitSequence[i];
        arAssistHitSequence[i] = valh;
      }

      nAssistMarker = 0;
    }

    // Only the target's arrival is awaited, so clones with a long random delay may still be
    // moving.
    while (!targetAnim.GetStatus().isFinish)
      yield return null;

    StartCoroutine(
      DispSpriteEffect(
        ConstData.Instance.effectData[44],
        new Vector3(0.0f, 1.5f, 0.0f),
        this.gameObject,
        0.0f,
        true,
        false,
        null,
        delegate (GameObject result)
        {
          objEffect = result;
        }
      )
    );

    // 演出の尺まち
    yield return StartCoroutine(GameFuncs.WaitForSeconds(1.0f));

    // The effect stored by the callback is removed after the one-second wait, and then the clash
    // stage begins.
    Destroy(objEffect);
    CreateClashAnimation();
  }

  public void CreateClashAnimation()
  {
    if (assistNum > 0)
    {
      // アシストがいる時の最初の攻撃時生成するアニメーション
      GameObject objClash = new GameObject("press_down");
      objClash.transform.parent = this.gameObject.transform;
      SuccessionAnimationStruggle animation = objClash.AddComponent<SuccessionAnimationStruggle>();
      animation.objBasePlayer = objTarget;
      animation.objFoodPlayer = objBigFood;
      animation.objReceiver = this.gameObject;
      // One clash runs per assist, and the shuffled positions are passed on as the knock-out
      // targets.
      animation.nClashTimes = assistNum;
      animation.fChargeDistance = 1.5f;
      animation.fChargeTime = 0.8f;
      animation.fRecoverTime = 0.3f;
      animation.fBaseKnockBackDistance = 7.0f;
      animation.vKnockOutTargets = arAssistPos;
    }
    else
    {
      CreateFinalClashAnimation();
    }
       
  }

  public IEnumerator AssistClash()
  {
    for (int i = 0; i < assistNum; i++)
    {
      // Each later assist runs faster: i = 0 gives 1.0, while i = 2 gives 0.8, so charge takes
      // 0.32 s and flyout 0.24 s.
      float fSpeedFactor = 8.0f / (8.0f + i);

      GameObject objClash = new GameObject("assist_clash_" + i);
      objClash.transform.parent = this.gameObject.transform;
      TrainingAnimationClash AssistClash = objClash.AddComponent<TrainingAnimationClash>();
      AssistClash.objFoodPlayer = food[i];
      AssistClash.objBasePlayer = objTarget;
      AssistClash.objReceiver = this.gameObject;
      AssistClash.vStartPosition = food[i].transform.localPosition;
      // Each assist ends mirrored across x = 0 and is aimed at the target's current position.
      AssistClash.vEndPosition = new Vector3(-AssistClash.vStartPosition.x, AssistClash.vStartPosition.y, AssistClash.vStartPosition.z);
      AssistClash.vDirection = (objTarget.transform.localPosition - food[i].transform.localPosition).normalized;
      AssistClash.nClashTimes = 0;
      AssistClash.mainCamera = sceneCamera;
      AssistClash.fChargeTime = 0.4f * fSpeedFactor;
      AssistClash.eStartState = TrainingAnimationClash.STATE.IDLE;
      AssistClash.fIdleTime = 0.01f;
      AssistClash.fFlyoutTime = 0.3f * fSpeedFactor;
      AssistClash.isFlipAway = true;
      AssistClash.isBaseCharge = false;

      // Clashes run one at a time in clone order, each awaited before the next starts.
      while (!AssistClash.GetStatus().isFinish)
      {
        yield return null;
      }
    }
  }

  // Flyinアニメーション終了後
  public void FlyinAnimationFinish(string name)
  {
  }

  // Clashアニメーション終了後
  public void ClashAnimationFinish(string name)
  {
    // Names match the GameObject names of the clash objects; "finisher" comes from
    // CreateFinalClashAnimation.
    if (name == "clash")
    {
      objTarget.GetComponentInChildren<TrainingTarget>().isAutoCorrection = false;
    }

    if (name == "finisher")
    {
      // The winning side gets a default position at the origin with auto correction on, and then
      // the stage finishes.
      if(isSuccess)
      {
        objTarget.GetComponentInChildren<TrainingTarget>().isAutoCorrection = true;
        objTarget.GetComponentInChildren<TrainingTarget>().vDefaultPos = new Vector3(0.0f, 0.0f, objTarget.transform.localPosition.z);
      }
      else
      {
        objBigFood.GetComponentInChildren<TrainingTarget>().vDefaultPos = new Vector3(0.0f, 0.0f, objBigFood.transform.localPosition.z);
        objBigFood.GetComponentInChildren<TrainingTarget>().isAutoCorrection = true;
      }

      Finish();
    }
  }

  public void CreateFinalClashAnimation()
  {
    // Auto correction on the target is switched on before either outcome, reversing the "clash"
    // notification's switch-off.
    objTarget.GetComponentInChildren<TrainingTarget>().isAutoCorrection = true;
    if (isSuccess)
    {
      GameObject objClash = new GameObject("finisher");
      objClash.transform.parent = this.gameObject.transform;
      TrainingAnimationClash FinalClash = objClash.AddComponent<TrainingAnimationClash>();
      FinalClash.objFoodPlayer = objBigFood;
      FinalClash.objBasePlayer = objTarget;
      FinalClash.objReceiver = this.gameObject;
      FinalClash.mainCamera = sceneCamera;
      FinalClash.vStartPosition = objBigFood.transform.localPosition;
      // On success the target is the base: vDirection points down from the big food toward it, and
      // the big food is sent up to y 8.
      FinalClash.vEndPosition = new Vector3(0.0f, 8.0f, objBigFood.transform.localPosition.z);
      FinalClash.vDirection = new Vector3(0.0f, -1.0f);
      FinalClash.fFlyinTime = 0.0f;
      FinalClash.fIdleTime = 0.0f;
      FinalClash.fChargeTime = 1.0f;
      FinalClash.nClashTimes = 10;
      FinalClash.fFlyoutTime = 0.5f;
      FinalClash.isBigSuccess = true;
      FinalClash.isFlipAway = true;
      FinalClash.isFinalHit = true;
    }
    else
    {
      GameObject objClash = new GameObject("finisher");
      objClash.transform.parent = this.gameObject.transform;
      TrainingAnimationClash FinalClash = objClash.AddComponent<TrainingAnimationClash>();
      // On failure the roles swap: the big food is the base and the target is sent down to y -8.
      // fFlyoutTime keeps its component default here.
      FinalClash.objFoodPlayer = objTarget;
      FinalClash.objBasePlayer = objBigFood;
      FinalClash.objReceiver = this.gameObject;
      FinalClash.mainCamera = sceneCamera;
      FinalClash.vStartPosition = objTarget.transform.localPosition;
      FinalClash.vEndPosition = new Vector3(0.0f, -8.0f, objTarget.transform.localPosition.z);
      FinalClash.vDirection = new Vector3(0.0f, 1.0f);
      FinalClash.fFlyinTime = 0.0f;
      FinalClash.fIdleTime = 0.0f;
      FinalClash.fChargeTime = 1.0f;
      FinalClash.nClashTimes = 10;
      FinalClash.isBigSuccess = false;
      FinalClash.isFlipAway = true;
      FinalClash.isFinalHit = true;
    }
  }

  /// <summary>
  /// Re-centers the assists that are not flying away, using the same spacing rule as Begin; two
  /// survivors at width 1.0 end at -0.54 and 0.54.
  /// </summary>
  private void RecalculateAssistPos()
  {
    List<SuccessionAssist> lstSuccessionFood = new List<SuccessionAssist>();
    for (int i = 0; i < assistNum; i++)
    {
      SuccessionAssist comp = food[i].GetComponent<SuccessionAssist>();
      if (!comp.isFlyAway)
      {
        lstSuccessionFood.Add(comp);
      }
    }

    if (lstSuccessionFood.Count > 0)
    {
      float fPos = -fFoodSize / 2.0f * (lstSuccessionFood.Count - 1);
      for (int i = 0; i < lstSuccessionFood.Count; i++)
      {
        lstSuccessionFood[i].enabled = true;
        lstSuccessionFood[i].isFlyAway = false;
        lstSuccessionFood[i].vDefaultPos = new Vector3(fPos, vFoodStartPos.y, vFoodStartPos.z);
        lstSuccessionFood[i].fSpeed = 0.05f;
        fPos += fFoodSize;
      }
    }
  }

  void OnFastClashFinish()
  {
    // Moves on to the next entry of the shuffled hit order.
    nAssistMarker++;
  }

  void OnStruggleFinish()
  {
    // Waits half a second after the struggle, then starts the final clash.
    StartCoroutine(DelayStartClash(0.5f));
  }

  void OnTriggerEnter2D(Collider2D collider)
  {
    if (collider.name.Contains("food"))
    {
      // Clone index read back from the food_k name.
      int nIndex = collider.name.SplitNameInt(1);
      // Only the assist that is next in the shuffled order reacts; contact with any other clone is
      // ignored.
      if (arAssistHitSequence[nAssistMarker] == nIndex)
      {
        // 食われたキャラの現在位置から肉食キャラへ一番近い表面マテリアルを求める
        Vector3 posFood = food[nIndex].transform.localPosition;
        Vector3 posTarget = objTarget.transform.localPosition;
        float fNecessary = objTarget.GetComponent<BoxCollider2D>().size.x;
        float fSuccessor = food[nIndex].GetComponent<BoxCollider2D>().size.x;
        // Splits the gap by collider widths: with both widths at 1.0, fRate is 0.5 and the contact
        // point lies 0.5 units from the target toward the food.
        float fRate = fNecessary / (fNecessary + fSuccessor);
        Vector3 posColling = posTarget + fRate * (posFood - posTarget).normalized;
        posColling = new Vector3(posColling.x, posColling.y, 1.0f);

        // エフェクト
        string effectName = "eff_p_0057";
        // The effect plays at the contact point. In the SE call below, the integer
        // Random.Range(-1, 1) yields -1 or 0, so the pitch is 0.9 or 1.0.
        StartCoroutine(DispEffect(effectName, posColling, gameObject, 0.0f));

        // SE
        SoundManager.Instance.PlaySE(SE_ID.SwordFight, 1.0f + Random.Range(-1, 1) * 0.1f);

        // 食われキャラを飛ばす
        SuccessionAssist assistScript = food[nIndex].GetComponent<SuccessionAssist>();
        assistScript.enabled = true;
        assistScript.isFlyAway = true;
        // A clone on the right (x > 0) flies right and down, one on the left flies left and down,
        // and one at x = 0 drops straight down.
        float fPos = Random.Range(0.0f, 4.0f) * food[nIndex].transform.localPosition.x;
        assistScript.vFlyDirection = new Vector3(fPos, -1.0f, food[nIndex].transform.localPosition.z).normalized;
        assistScript.fSpeed = 1.5f;
      }
    }
    else
    {
      // Any other contact is forwarded as OnCollision to this object and its children.
      this.gameObject.BroadcastMessage("OnCollision", collider, SendMessageOptions.DontRequireReceiver);
    }
  }

  public void EndAnimation()
  {
    // The winner is kept: "Target" on success and "BigFood" on failure. Clones, helper objects and
    // the loser are destroyed.
    foreach (Transform child in this.gameObject.transform)
    {
      GameObject childGameObject = child.gameObject;
      if (isSuccess)
      {
        if (childGameObject.name != "Target")
        {
          Destroy(childGameObject);
        }
      }
      else
      {
        if (childGameObject.name != "BigFood")
        {
          Destroy(childGameObject);
        }
      }
    }

    // 捕食成功なら捕食側キャラを、失敗なら食われ側キャラの位置と回転を元に戻す
    if (isSuccess)
    {
      // The winner goes back to the origin with its z unchanged; on success only, its rotation is
      // reset as well.
      objTarget.transform.localPosition = new Vector3(0.0f, 0.0f, objTarget.transform.localPosition.z);
      objTarget.transform.localRotation = Quaternion.identity;
    }
    else
    {
      objBigFood.transform.localPosition = new Vector3(0.0f, 0.0f, objBigFood.transform.localPosition.z);
    }

    Finish();
    DestroyThisScript();
  }

  public IEnumerator DelayStartClash(float fSec)
  {
    // Waits fSec seconds through GameFuncs.WaitForSeconds before starting the final clash.
    yield return StartCoroutine(GameFuncs.WaitForSeconds(fSec));
    CreateFinalClashAnimation();
  }
}
