/*
 * Plays the on-screen presentation of a resolved battle turn and applies each result to the live
 * battle data as it is shown. BattleEffectDisp walks the turn's action roots in order: it shows
 * portraits and the skill, weapon or war-god cut-ins, then passes each root's effect to PlayEffect
 * or PlayEffectSequence. Those go through StartEffectGlobal or StartEffectLocal into
 * StartEffectInside, which spawns the sprite effect and, at each display time, calls
 * StartEffectOne to run the matching BattleEffectDisp_Action handler. Multi-hit effects share one
 * EffectActorData so a damage or heal total is split across hits, and PlayEffectTrigger flags let
 * parallel coroutines wait for each other. Screen shake, tint and gray-out go through one
 * PostEffect_Battle created in OnAwake and released in OnDestroyCalled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Nearly all work runs as coroutines started on this component, and they chain through its
/// StartCoroutine. Destroying the component or deactivating its GameObject halts any effect in
/// progress, including handlers that have only applied part of a turn's results.
/// </summary>
public class BattleEffectManager : EffectManager
{
    /// <summary>
    /// Work state shared by every repetition and hit of one effect instance. It holds one entry per
    /// target actor, a hit counter and the total hit count. Handlers use it to hand out a target's
    /// total value in pieces across the hits instead of all at once.
    /// </summary>
    private class EffectActorData
    {
        /// <summary>
        /// Parallel to the actors array passed into StartEffectInside. Each slot's divider holds
        /// that actor's remaining amount for this effect.
        /// </summary>
        public EffectActorDataOne[] data;

        /// <summary>
        /// Hits dispatched so far. StartEffectInsideOne increments it before running the handlers,
        /// so a handler sees 1 on the first hit and nMax on the last.
        /// </summary>
        public int nNum;

        /// <summary>
        /// Display-time entries multiplied by repetitions. When nNum reaches this value, GetValue
        /// switches from a rate-based share to the remainder.
        /// </summary>
        public int nMax;

        /// <summary>
        /// Linear search that returns the first slot whose actor matches, or -1. Every handler
        /// treats -1 as "this target is not part of this effect instance" and skips the entry.
        /// </summary>
        public int GetDataIndex(ActorID actor)
        {
            for (var nIndex = 0; nIndex < data.Length; nIndex++)
            {
                if (data[nIndex].actor == actor)
                {
                    return nIndex;
                }
            }
            return -1;
        }

        /// <summary>
        /// Reseeds one actor's divider with the full amount to spread. Handlers call it only while
        /// nNum is at most 1, so the total is fixed on the first hit and later hits draw from it.
        /// </summary>
        public void SetTotal(int nIndex, int nTotal)
        {
            data[nIndex].divider.Reset(nTotal);
        }

        /// <summary>
        /// Returns this hit's share of the actor's amount. Example: an effect with 2 display times
        /// and 3 repetitions has nMax 6; hits 1 to 5 call Get with their rate, and hit 6 calls
        /// GetRemain, so whatever is left is shown on the last hit.
        /// </summary>
        public int GetValue(int nIndex, float fRate)
        {
            var result = 0;
            if (nNum >= nMax)
            {
                result = data[nIndex].divider.GetRemain();
            }
            else
            {
                result = data[nIndex].divider.Get(fRate);
            }
            return result;
        }
    }

    /// <summary>
    /// A struct held in an array, so its fields are changed in place through data[i]. A copy taken
    /// into a local variable would not write back into the array.
    /// </summary>
    private struct EffectActorDataOne
    {
        public ActorID actor;

        public RandomNumberDivide divider;
    }

    /// <summary>
    /// Handshake object between MemberChangeEffectOne and its caller. The coroutine sets Playing,
    /// then Looping once the frame animation loops, and then waits until the caller moves status
    /// off Looping. After that it plays the end animation and finally sets Finish.
    /// </summary>
    public class MemberChangeEffectOne_Status
    {
        public enum Status
        {
            Playing,
            Looping,
            Ending,
            Finish
        }

        /// <summary>
        /// Marked volatile so the coroutine's polling loop sees a value written elsewhere instead
        /// of a cached read.
        /// </summary>
        public volatile Status status;

        /// <summary>
        /// Releases the Looping wait. The coroutine sets Looping unconditionally once the frame
        /// loops, so a call made before that point is overwritten; the caller must call it after
        /// status reads Looping.
        /// </summary>
        public void FinishLoop()
        {
            status = Status.Ending;
        }
    }

    /// <summary>
    /// Flags shared between coroutines. The effect raises on at each hit and again when it ends,
    /// and raises on2 only when it has finished dispatching. Sequence entries and the lock-on wait
    /// listen to on, and lock-on markers wait for on2 before playing their end animation.
    /// </summary>
    public class PlayEffectTrigger
    {
        public volatile bool on;

        public volatile bool on2;
    }

    /// <summary>
    /// Values 0 to 2 index effectSkillUseBack in BattleEffectDisp_Skill. None means no skill cut-in
    /// is played.
    /// </summary>
    public enum SkillUse_Effect
    {
        None = -1,
        Support = 0,
        Heal = 1,
        Attack = 2
    }

    /// <summary>
    /// Indexed by the SkillUse_Effect value, so it needs at least three entries.
    /// </summary>
    public GameObject[] effectSkillUseBack;

    public GameObject effectSkillUseFront;

    public GameObject effectSupport;

    public GameObject effectWeaponUse;

    /// <summary>
    /// Its world y is the vertical base for DispMethod.Center effects placed on the enemy side.
    /// </summary>
    public GameObject objectEffectCenter;

    /// <summary>
    /// Indexed by the FormationCombo value cast to byte. BattleEffectDisp_FormationCombo checks the
    /// kind only against this array's length, so the face and BG arrays below need at least as many
    /// entries.
    /// </summary>
    public GameObject[] effectFormationCombo;

    public GameObject[] effectFormationComboFace;

    public GameObject[] effectFormationComboBG;

    /// <summary>
    /// Parent of the cut-in text objects made by CreateCutinText and of the formation combo texts.
    /// </summary>
    public GameObject objFormationComboEffectParent;

    public GameObject effectSubMemberChangeFace;

    public GameObject effectSubMemberChangeFrame;

    public GameObject prefabSubMemberChangeText;

    public GameObject prefabWeaponEffectBack;

    public GameObject prefabWeaponEffectFront;

    public AudioClip seWeaponLockon;

    public GameObject prefabWeaponLockon_1;

    public GameObject prefabWeaponLockon_2;

    public GameObject prefabPlayerFrame;

    public Sprite spriteWeaponFrame;

    public Sprite spritePlayerFrame;

    public Material materialSpriteWhite;

    public Color colorAttackUp;

    public Color colorDeffenceUp;

    public GameObject objSkillEffectCenter;

    /// <summary>
    /// List that BattleEffectDisp_ActionAttack polls after a boss dies. It waits up to one second
    /// for entries, then swaps in a fresh list and waits on every AnimationStatus in the old one.
    /// </summary>
    public ArrayList arrayBossDeadAnime = new ArrayList();

    /// <summary>
    /// Passed to PostEffect_Battle.Init in OnAwake.
    /// </summary>
    public Texture2D postEffectFadeTexture;

    /// <summary>
    /// Created in OnAwake. Shake, PostEffect and PostEffectGameOver use it without a null check, so
    /// they must not run before OnAwake.
    /// </summary>
    protected PostEffect_Battle postEffect;

    public GameObject effectWarGod;

    /// <summary>
    /// One combo step in seconds. The combo delays below multiply nCombo by the same 0.35 written
    /// as a literal.
    /// </summary>
    private const float fWeaponComboTimeOne = 0.35f;

    /// <summary>
    /// Per-actor countdown in seconds, keyed by the actor ID cast to ushort. It delays each
    /// support-result popup so popups on one actor appear one after another. Entries are added in
    /// GetEffectStringDelay and never removed; OnUpdate lowers them every frame, so they go
    /// negative once idle.
    /// </summary>
    private Dictionary<ushort, float> effectStringDelay = new Dictionary<ushort, float>();

    /// <summary>
    /// Lock for effectStringDelay, taken by both OnUpdate and GetEffectStringDelay.
    /// </summary>
    private object lockObjectEffectStringDelay = new object();

    /// <summary>
    /// Number of attack handlers currently waiting on boss death animations. It goes up before the
    /// wait and down after it.
    /// </summary>
    private int nBossDestroyWaitCounter;

    /// <summary>
    /// Overlay part names for formation combo faces, indexed by position in posIDList. A face
    /// loaded for index 4 or higher would read past these four names.
    /// </summary>
    private static string[] szFormationComboFaceSSOverlayList = new string[4] { "chara0", "chara1", "chara2", "chara3" };

    /// <summary>
    /// Copied into the post effect each time PostEffect renders, so a change takes effect on the
    /// next rendered frame.
    /// </summary>
    public float postEffectShakeWidth = 100f;

    /// <summary>
    /// Creates the post effect first, so Shake and rendering have an object to work on.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();
        postEffect = new PostEffect_Battle();
        postEffect.Init(postEffectFadeTexture);
    }

    /// <summary>
    /// Releases the post effect's resources before the base teardown runs.
    /// </summary>
    protected override void OnDestroyCalled()
    {
        if (postEffect != null)
        {
            postEffect.Release();
        }
        base.OnDestroyCalled();
    }

    /// <summary>
    /// Counts every pending popup delay down by this frame's delta time, then advances the post
    /// effect.
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();
        var deltaTime = GameMath.DeltaTime();
        lock (lockObjectEffectStringDelay)
        {
            // Walks a copy of the keys. Writing through the indexer while enumerating the live key
            // collection would invalidate that enumerator.
            foreach (var key in new List<ushort>(effectStringDelay.Keys))
            {
                effectStringDelay[key] = effectStringDelay[key] - deltaTime;
            }
        }
        if (postEffect != null)
        {
            postEffect.Process();
        }
    }

    /// <summary>
    /// Returns how long the caller should wait before showing its popup, and books fDelay more for
    /// the next popup on the same actor. Example with fDelay 0.5: the first call adds 0.5 and
    /// returns 0. A call 0.2 s later finds 0.3, returns 0.3 and stores 0.8. Once the stored value
    /// has dropped below zero, the next call returns 0 and restarts the entry at 0.5.
    /// </summary>
    private float GetEffectStringDelay(ActorID actor, float fDelay)
    {
        lock (lockObjectEffectStringDelay)
        {
            if (effectStringDelay.ContainsKey((ushort)actor))
            {
                var fDelayNow = effectStringDelay[(ushort)actor];
                var result = fDelayNow;
                // A negative value means every earlier popup has already appeared, so no wait is
                // needed and the count starts fresh.
                if (fDelayNow < 0f)
                {
                    fDelayNow = fDelay;
                    result = 0f;
                }
                else
                {
                    fDelayNow += fDelay;
                }
                effectStringDelay[(ushort)actor] = fDelayNow;
                return result;
            }
            // First popup for this actor: show it now and make the next one wait fDelay.
            effectStringDelay.Add((ushort)actor, fDelay);
            return 0f;
        }
    }

    /// <summary>
    /// Maps one result action to its display coroutine by runtime type. It returns the started
    /// Coroutine, or null when nothing was started or the type matches no branch. Callers that wait
    /// on the result skip null.
    /// </summary>
    private Coroutine StartEffectOne(BattleTurnResultAction.ActionRoot actionRoot, BattleTurnResultAction.Action action, EffectActorData effectActor, float fDispRate, float fNumberRate, EffectSequenceOne.TargetType targetType)
    {
        var actor = actionRoot.actor;
        var nID = actionRoot.nID;
        // With a shared multi-hit work object, actions not marked for arrow multi-display run only
        // on the first hit. Later hits (nNum above 1) start nothing for them.
        if (effectActor != null && !action.isArrowMultiDisp() && effectActor.nNum > 1)
        {
            return null;
        }
        if (action is BattleTurnResultAction.ActionMiss)
        {
            return StartCoroutine(BattleEffectDisp_ActionMiss(actionRoot, action as BattleTurnResultAction.ActionMiss));
        }
        // ActionAttackDebug is cast to ActionAttack, so it must be tested before the ActionAttack
        // branch. With isDebug set, numbers are shown but no actor data changes.
        if (action is BattleTurnResultAction.ActionAttackDebug)
        {
            return StartCoroutine(BattleEffectDisp_ActionAttack(actionRoot, action as BattleTurnResultAction.ActionAttack, effectActor, fDispRate, fNumberRate, targetType, true));
        }
        if (action is BattleTurnResultAction.ActionAttack)
        {
            return StartCoroutine(BattleEffectDisp_ActionAttack(actionRoot, action as BattleTurnResultAction.ActionAttack, effectActor, fDispRate, fNumberRate, targetType));
        }
        if (action is BattleTurnResultAction.ActionHeal)
        {
            return StartCoroutine(BattleEffectDisp_ActionHeal(action as BattleTurnResultAction.ActionHeal, effectActor, fDispRate, fNumberRate, nID, targetType));
        }
        if (action is BattleTurnResultAction.ActionResurrect)
        {
            return StartCoroutine(BattleEffectDisp_ActionResurrect(action as BattleTurnResultAction.ActionResurrect, effectActor));
        }
        if (action is BattleTurnResultAction.ActionSchizogenesis)
        {
            return StartCoroutine(BattleEffectDisp_ActionSchizogenesis(action as BattleTurnResultAction.ActionSchizogenesis, effectActor));
        }
        if (action is BattleTurnResultAction.ActionSummon)
        {
            return StartCoroutine(BattleEffectDisp_ActionSummon(action as BattleTurnResultAction.ActionSummon, effectActor));
        }
        if (action is BattleTurnResultAction.ActionCharge)
        {
            return StartCoroutine(BattleEffectDisp_ActionCharge(actor, action as BattleTurnResultAction.ActionCharge));
        }
        if (action is BattleTurnResultAction.ActionAttackSupport)
        {
            return StartCoroutine(BattleEffectDisp_ActionAttackSupport(action as BattleTurnResultAction.ActionAttackSupport, effectActor));
        }
        if (action is BattleTurnResultAction.ActionDeffenceSupport)
        {
            return StartCoroutine(BattleEffectDisp_ActionDeffenceSupport(action as BattleTurnResultAction.ActionDeffenceSupport, effectActor));
        }
        if (action is BattleTurnResultAction.ActionBothSupport)
        {
            return StartCoroutine(BattleEffectDisp_ActionBothSupport(action as BattleTurnResultAction.ActionBothSupport, effectActor));
        }
        if (action is BattleTurnResultAction.ActionCover)
        {
            return StartCoroutine(BattleEffectDisp_ActionCover(action as BattleTurnResultAction.ActionCover, effectActor));
        }
        if (action is BattleTurnResultAction.ActionAttackWeakening)
        {
            return StartCoroutine(BattleEffectDisp_ActionAttackWeakening(action as BattleTurnResultAction.ActionAttackWeakening, effectActor));
        }
        if (action is BattleTurnResultAction.ActionDeffenceWeakening)
        {
            return StartCoroutine(BattleEffectDisp_ActionDeffenceWeakening(action as BattleTurnResultAction.ActionDeffenceWeakening, effectActor));
        }
        if (action is BattleTurnResultAction.ActionBothWeakening)
        {
            return StartCoroutine(BattleEffectDisp_ActionBothWeakening(action as BattleTurnResultAction.ActionBothWeakening, effectActor));
        }
        if (action is BattleTurnResultAction.ActionParalysis)
        {
            return StartCoroutine(BattleEffectDisp_ActionParalysis(action as BattleTurnResultAction.ActionParalysis, effectActor));
        }
        if (action is BattleTurnResultAction.ActionAddEffect)
        {
            return StartCoroutine(BattleEffectDisp_ActionAddEffect(actionRoot, action as BattleTurnResultAction.ActionAddEffect, effectActor));
        }
        if (action is BattleTurnResultAction.ActionRemoveEffect)
        {
            return StartCoroutine(BattleEffectDisp_ActionRemoveEffect(action as BattleTurnResultAction.ActionRemoveEffect, effectActor));
        }
        if (action is BattleTurnResultAction.ActionForceDestroy)
        {
            return StartCoroutine(BattleEffectDisp_ActionForceDestroy(action as BattleTurnResultAction.ActionForceDestroy, effectActor));
        }
        if (action is BattleTurnResultAction.ActionForceHeal)
        {
            return StartCoroutine(BattleEffectDisp_ActionForceHeal(action as BattleTurnResultAction.ActionForceHeal, effectActor));
        }
        if (action is BattleTurnResultAction.ActionForceMove)
        {
            return StartCoroutine(BattleEffectDisp_ActionForceMove(action as BattleTurnResultAction.ActionForceMove, effectActor));
        }
        if (action is BattleTurnResultAction.ActionChange)
        {
            return StartCoroutine(BattleEffectDisp_ActionChange(actionRoot, action as BattleTurnResultAction.ActionChange, effectActor));
        }
        if (action is BattleTurnResultAction.ActionScript)
        {
            return StartCoroutine(BattleEffectDisp_ActionScript(actionRoot, action as BattleTurnResultAction.ActionScript, effectActor));
        }
        if (action is BattleTurnResultAction.ActionDestroySkill)
        {
            return StartCoroutine(BattleEffectDisp_ActionDestroySkill(actionRoot, action as BattleTurnResultAction.ActionDestroySkill, effectActor));
        }
        if (action is BattleTurnResultAction.ActionSummonPlayer)
        {
            return StartCoroutine(BattleEffectDisp_ActionSummonPlayer(action as BattleTurnResultAction.ActionSummonPlayer, effectActor));
        }
        if (action is BattleTurnResultAction.ActionResurrectPlayer)
        {
            return StartCoroutine(BattleEffectDisp_ActionResurrectPlayer(action as BattleTurnResultAction.ActionResurrectPlayer, effectActor));
        }
        if (action is BattleTurnResultAction.ActionRemainReduction)
        {
            return StartCoroutine(BattleEffectDisp_ActionRemainReduction(action as BattleTurnResultAction.ActionRemainReduction, effectActor));
        }
        return null;
    }

    /// <summary>
    /// Plays one sequence entry. It uses the root's targetEffect when the entry has no effect of
    /// its own, optionally waits for another entry's trigger, applies the entry delay, and then
    /// runs a global or local effect. If nothing was played, it dispatches the matching actions
    /// directly with no work object, so their full values appear at once.
    /// </summary>
    private IEnumerator PlayEffect(EffectSequenceOne sequence, BattleTurnResultAction.ActionRoot actionBase, float fDispRate, PlayEffectTrigger trigger, PlayEffectTrigger waitTrigger)
    {
        var effect = sequence.effect;
        if (effect == null)
        {
            effect = actionBase.effect.targetEffect;
        }
        var isPlayEffect = false;
        if (effect != null)
        {
            if (waitTrigger != null)
            {
                // Holds until the awaited entry's first hit, or its end, raises on.
                while (!waitTrigger.on)
                {
                    yield return null;
                }
            }
            if (sequence.delay > 0)
            {
                // delay is in hundredths of a second: a value of 50 waits 0.5 s.
                yield return StartCoroutine(GameFuncs.WaitForSeconds((float)sequence.delay * 0.01f));
            }
            switch (effect.eDispType)
            {
                case ConstEffectData.DispType.Global:
                    isPlayEffect = true;
                    yield return StartCoroutine(StartEffectGlobal(effect, actionBase, sequence.targetType, fDispRate, trigger));
                    break;
                case ConstEffectData.DispType.Local:
                    isPlayEffect = true;
                    yield return StartCoroutine(StartEffectLocal(effect, actionBase, sequence.targetType, fDispRate, trigger));
                    break;
            }
        }
        // Raised here as well, so waiters are released when no effect played or the display type
        // matched neither case.
        if (trigger != null)
        {
            trigger.on = true;
            trigger.on2 = true;
        }
        // Fallback dispatch for entries that produced no visual effect.
        if (!isPlayEffect)
        {
            Coroutine waitCoroutine = null;
            for (var i = 0; i < actionBase.actions.Length; i++)
            {
                // Only actions whose category matches this entry's main target type are shown.
                if (actionBase.actions[i].CheckCategory(EffectSequenceOne.GetTargetTypeMain(sequence.targetType)))
                {
                    waitCoroutine = StartEffectOne(actionBase, actionBase.actions[i], null, 1f, 1f, sequence.targetType);
                }
            }
            // Only the last started handler is awaited; any others keep running in parallel.
            if (waitCoroutine != null)
            {
                yield return waitCoroutine;
            }
        }
    }

    /// <summary>
    /// Starts every valid entry of a sequence at once, each with its own trigger. An entry is made
    /// to wait for another when its nWaitEffectIndex names a different, valid entry in range.
    /// Afterwards it waits for every started entry in index order.
    /// </summary>
    private IEnumerator PlayEffectSequence(ConstEffectSequence sequence, BattleTurnResultAction.ActionRoot actionBase)
    {
        if (sequence.sequence.Length > 0)
        {
            var waitCoroutine = new Coroutine[sequence.sequence.Length];
            waitCoroutine.Clear();
            // One trigger per entry, created up front so an entry can be handed the trigger of an
            // entry that starts after it.
            var trigger = new PlayEffectTrigger[sequence.sequence.Length];
            for (var i = 0; i < sequence.sequence.Length; i++)
            {
                trigger[i] = new PlayEffectTrigger();
            }
            for (var i = 0; i < sequence.sequence.Length; i++)
            {
                if (sequence.sequence[i].isValid())
                {
                    PlayEffectTrigger waitTrigger = null;
                    var nWaitEffectIndex = sequence.sequence[i].nWaitEffectIndex;
                    // Self-references, out-of-range indices and invalid targets are ignored, and
                    // such an entry starts at once. An invalid entry is never started, so its
                    // trigger would never be raised and a wait on it would never end.
                    if (nWaitEffectIndex >= 0 && nWaitEffectIndex != i && nWaitEffectIndex < sequence.sequence.Length && sequence.sequence[nWaitEffectIndex].isValid())
                    {
                        waitTrigger = trigger[nWaitEffectIndex];
                    }
                    // Reads the entry through actionBase.effect.sequenceEffect. When called from
                    // BattleEffectDisp, this is the same object as sequence.
                    waitCoroutine[i] = StartCoroutine(PlayEffect(actionBase.effect.sequenceEffect.sequence[i], actionBase, sequence.sequence[i].dispRate, trigger[i], waitTrigger));
                }
            }
            // Slots for invalid entries stay null and are skipped.
            for (var i = 0; i < waitCoroutine.Length; i++)
            {
                if (waitCoroutine[i] != null)
                {
                    yield return waitCoroutine[i];
                }
            }
        }
    }

    /// <summary>
    /// Waits nCombo steps of 0.35 s each (nCombo 3 waits 1.05 s). It then adds a large weapon wait
    /// to the acting player and flags an additional weapon use. It only logs when the actor is not
    /// a player.
    /// </summary>
    private IEnumerator DispWeaponCombo_ActionComboUse(BattleTurnResultWeaponCombo.ActionComboUse action)
    {
        if (action.nCombo > 0)
        {
            yield return StartCoroutine(GameFuncs.WaitForSeconds((float)action.nCombo * 0.35f));
        }
        var player = GetActorData(action.actor) as BattlePlayerData;
        if (player != null)
        {
            Debug.Log("Combo = " + player.playerData.name);
            player.AddWeaponWait(99999999);
            player.isAdditionUseWeapon = true;
        }
        else
        {
            Debug.Log("Combo = (null)");
        }
    }

    /// <summary>
    /// Waits nCombo steps, flies a particle from the source actor's centre to the receiver's over
    /// 0.35 s, waits that flight time, and then applies the combo weapon wait to the receiver if it
    /// is a player.
    /// </summary>
    private IEnumerator DispWeaponCombo_ActionConnect(BattleTurnResultWeaponCombo.ActionConnect action)
    {
        if (action.nCombo > 0)
        {
            yield return StartCoroutine(GameFuncs.WaitForSeconds((float)action.nCombo * 0.35f));
        }
        var posFrom = GetActorPos(action.actor, 0.5f, 0.5f);
        var posTo = GetActorPos(action.actorTo, 0.5f, 0.5f);
        DispFlying(SpriteCorrecter.Find("Particle00"), posFrom, posTo, 0.35f, 0.3f, 0f);
        yield return StartCoroutine(GameFuncs.WaitForSeconds(0.35f));
        var player = GetActorData(action.actorTo) as BattlePlayerData;
        if (player != null)
        {
            player.AddWeaponWait_Combo();
        }
    }

    /// <summary>
    /// Public entry point that plays a whole turn result and then reports completion to BattleMain.
    /// It plays the formation combo cut-in first when one is set. For each action root it runs
    /// Setup, shows the acting player's banner, plays any skill, weapon or war-god cut-in, plays
    /// the root's effect or sequence, restores UI hidden for weapons and adds root-level weapon
    /// wait. It ends by waiting for the background clear, or two seconds, before
    /// BattleEffectFinish.
    /// </summary>
    public IEnumerator BattleEffectDisp(BattleTurnResult result)
    {
        if (result.nAction > 0)
        {
            // Looping auras spawned for consecutive weapon roots. A non-weapon root or the end of
            // the turn destroys them. The array has seven slots, one per weapon root in an
            // unbroken run.
            var weaponComboEffects = new EffectShuriken[7];
            var nWeaponComboEffect = 0;
            var eFormationComboKind = (FormationCombo)BattleData.Instance.nFormationComboKind;
            // Kind zero means no formation combo. Enemy damage lines are hidden only while the
            // cut-in plays.
            if ((byte)eFormationComboKind != 0)
            {
                BattleMain.Instance.ShowEnemyDamageLine(false);
                yield return StartCoroutine(BattleEffectDisp_FormationCombo(eFormationComboKind, BattleData.Instance.nFormationComboEffect, BattleData.Instance.sFormationComboPosID));
                BattleMain.Instance.ShowEnemyDamageLine(true);
            }
            var fNextWait = 0f;
            var fSkillReadyTime = 0f;
            Coroutine waitCoroutine = null;
            var isWeaponUseEffect = true;
            BattleTurnResultAction.ActionRoot actionPrev = null;
            var nWeaponCombo = 0;
            var nAction = result.nAction;
            // Clamps the count so a value larger than the actions array cannot index past its end.
            if (nAction > result.actions.Length)
            {
                nAction = result.actions.Length;
            }
            for (var nActIndex = 0; nActIndex < nAction; nActIndex++)
            {
                // Entries that are not action roots are skipped entirely.
                var actionBase = result.actions[nActIndex] as BattleTurnResultAction.ActionRoot;
                if (actionBase != null)
                {
                    actionBase.Setup();
                    if (fNextWait > 0f)
                    {
                        yield return StartCoroutine(GameFuncs.WaitForSeconds(fNextWait));
                    }
                    var isSpecialEffect = false;
                    BattleActorData actorData = null;
                    BattlePlayerData actorPlayer = null;
                    // Weapon, weapon-link and skill roots from players, and every war-god root,
                    // count as special: they get a cut-in and no 0.35 s banner pause.
                    if (actionBase.actor.isValid())
                    {
                        actorData = GetActorData(actionBase.actor);
                        actorPlayer = actorData as BattlePlayerData;
                        if (actorPlayer != null)
                        {
                            // Weapon and weapon-link roots clear the player's weapon wait and use
                            // flag before anything plays.
                            if (actionBase.type == BattleTurnResultAction.ActionRoot.Type.WeaponLink)
                            {
                                actorPlayer.ResetWeaponWait();
                                actorPlayer.SetUseWeapon(false);
                                isSpecialEffect = true;
                            }
                            else if (actionBase.type == BattleTurnResultAction.ActionRoot.Type.Weapon)
                            {
                                actorPlayer.ResetWeaponWait();
                                actorPlayer.SetUseWeapon(false);
                                isSpecialEffect = true;
                            }
                            else if (actionBase.type == BattleTurnResultAction.ActionRoot.Type.Skill)
                            {
                                // A skill root frees the player's slot in the skill position
                                // table, using the converted player position.
                                var posID = BattleMain.Instance.playerSet.ConvPlayerPosID(actorPlayer.posID);
                                BattleData.Instance.battleSkillPos.Clear(posID);
                                isSpecialEffect = true;
                            }
                        }
                        else if (actionBase.actor.isWarGod)
                        {
                            // Each war-god root adds one to the persistent use count.
                            ++GameWorkData.Instance.nWarGodUseCount;
                            isSpecialEffect = true;
                        }
                    }
                    // Every player-driven root shows a portrait banner with the player's name and
                    // a sound. Only non-special roots then pause 0.35 s; special ones go on to
                    // their cut-in.
                    if (actorPlayer != null)
                    {
                        var pos = GetActorPos(actionBase.actor);
                        var anime = base.gameObject.CreateChildObject("ActionAnime");
                        anime.transform.position = pos;
                        var s = anime.AddComponent<SetSortingLayer>();
                        anime.SetLayerChildAll(base.gameObject);
                        s.OrderInLayer = 80;
                        var anime2 = anime.AddComponent<BattleEffectPlayerAction>();
                        anime2.nFaceID = actorPlayer.playerData.nFaceID;
                        anime2.szName = actorPlayer.playerData.name;
                        SoundManager.Instance.PlaySE(SE_ID.Battle_PlayerAction);
                        if (!isSpecialEffect)
                        {
                            yield return StartCoroutine(GameFuncs.WaitForSeconds(0.35f));
                        }
                    }
                    if (isSpecialEffect)
                    {
                        // fSkillReadyTime is 0.5 after a non-special root and 0 after a special
                        // one, so a cut-in that follows a normal action starts half a second
                        // later.
                        if (fSkillReadyTime > 0f)
                        {
                            yield return StartCoroutine(GameFuncs.WaitForSeconds(fSkillReadyTime));
                        }
                        // A weapon link only passes combo weapon wait to the linked player and
                        // then skips the rest of the iteration. No effect plays, actionPrev is not
                        // updated and fSkillReadyTime keeps its earlier value.
                        if (actionBase.type == BattleTurnResultAction.ActionRoot.Type.WeaponLink && actorPlayer != null)
                        {
                            // Assumes the first action of a weapon-link root is an
                            // ActionWeaponLink.
                            var action = actionBase.actions[0] as BattleTurnResultAction.ActionWeaponLink;
                            var actorData2 = GetActorData(action.actorTo);
                            var player = actorData2 as BattlePlayerData;
                            if (player != null)
                            {
                                player.AddWeaponWait_Combo();
                            }
                            continue;
                        }
                        if (actionBase.type == BattleTurnResultAction.ActionRoot.Type.Weapon && actorPlayer != null)
                        {
                            nWeaponCombo++;
                            // The aura is parented to the acting player's object at its local
                            // origin. It loops and deletes itself once its object is destroyed at
                            // the end of the combo run.
                            var effectWeaponCombo = Instantiate(BattleMain.Instance.effectWeaponCombo) as GameObject;
                            effectWeaponCombo.ToChildObject(GetActorObject(actionBase.actor));
                            effectWeaponCombo.transform.localPosition = Vector3.zero;
                            var sl = effectWeaponCombo.AddComponent<SetSortingLayer>();
                            sl.OrderInLayer = 21;
                            sl.isChild = true;
                            var script = effectWeaponCombo.AddComponent<EffectShuriken>();
                            script.SetLoop(true);
                            script.isAutoDelete = true;
                            weaponComboEffects[nWeaponComboEffect] = script;
                            nWeaponComboEffect++;
                            // Only the first weapon root of a turn gets the full weapon-use
                            // cut-in, with BGM muted over 0.5 s. Later weapon roots wait 0.75 s
                            // instead, unless the debug flag keeps the full cut-in for every
                            // weapon root.
                            if (isWeaponUseEffect)
                            {
                                SoundManager.Instance.MuteBGM(true, 0.5f);
                                BattleMain.Instance.ShowEnemyDamageLine(false);
                                yield return StartCoroutine(BattleEffectDisp_WeaponUse(actorPlayer));
                                if (!DebugData.Instance.isWeaponUseWithSkill)
                                {
                                    isWeaponUseEffect = false;
                                }
                            }
                            else
                            {
                                yield return StartCoroutine(GameFuncs.WaitForSeconds(0.75f));
                            }
                            // The second weapon cut-in, with the weapon icon and name, follows for
                            // every weapon root.
                            yield return StartCoroutine(BattleEffectDisp_WeaponUse2(actorPlayer));
                        }
                        else
                        {
                            // A special root that is not a weapon ends any running weapon combo:
                            // each aura is destroyed and the BGM is unmuted.
                            if (nWeaponComboEffect > 0)
                            {
                                for (var i = 0; i < nWeaponComboEffect; i++)
                                {
                                    Destroy(weaponComboEffects[i].gameObject);
                                    SoundManager.Instance.MuteBGM(false, 0f);
                                }
                                nWeaponComboEffect = 0;
                                weaponComboEffects.Clear();
                            }
                            var isDispSkillEffect = true;
                            // With the debug weapon-with-skill flag, a skill directly after a
                            // weapon root by the same actor skips its own cut-in.
                            if (DebugData.Instance.isWeaponUseWithSkill && actionPrev != null && actionPrev.type == BattleTurnResultAction.ActionRoot.Type.Weapon && actionPrev.actor == actionBase.actor)
                            {
                                isDispSkillEffect = false;
                            }
                            if (isDispSkillEffect)
                            {
                                yield return StartCoroutine(BattleEffectDisp_Skill(actionBase, true));
                            }
                        }
                    }
                    else if (nWeaponComboEffect > 0)
                    {
                        for (var i = 0; i < nWeaponComboEffect; i++)
                        {
                            Destroy(weaponComboEffects[i].gameObject);
                            SoundManager.Instance.MuteBGM(false, 0f);
                        }
                        nWeaponComboEffect = 0;
                        weaponComboEffects.Clear();
                    }
                    waitCoroutine = null;
                    var effect = actionBase.effect;
                    // Single-effect path. A weapon root first starts lock-on markers on the enemy
                    // side and hides the player side, the damage lines and the objEraseAtWeaponUse
                    // objects. It waits until the latest-appearing marker loops before the effect
                    // begins.
                    if (effect.sequenceEffect == null)
                    {
                        PlayEffectTrigger trigger = null;
                        if (actionBase.type == BattleTurnResultAction.ActionRoot.Type.Weapon)
                        {
                            BattleMain.Instance.enemySet.LockonStart();
                            BattleMain.Instance.playerSet.isRender = false;
                            BattleMain.Instance.ShowEnemyDamageLine(false);
                            foreach (var objErase in BattleMain.Instance.objEraseAtWeaponUse)
                            {
                                objErase.SetActive(false);
                            }
                            var triggerWait = new PlayEffectTrigger();
                            // The returned trigger is handed to PlayEffect; when the effect raises
                            // on2, every marker plays its end animation.
                            trigger = BattleEffectDisp_WeaponLockon(actionBase, triggerWait);
                            while (!triggerWait.on)
                            {
                                yield return null;
                            }
                        }
                        // The root's effect is converted to a single sequence entry with rate 1
                        // and no wait trigger.
                        waitCoroutine = StartCoroutine(PlayEffect((EffectSequenceOne)actionBase.effect, actionBase, 1f, trigger, null));
                    }
                    else
                    {
                        waitCoroutine = StartCoroutine(PlayEffectSequence(actionBase.effect.sequenceEffect, actionBase));
                    }
                    if (waitCoroutine != null)
                    {
                        yield return waitCoroutine;
                    }
                    // Restored after every root, whatever its type, which undoes the hiding done
                    // for weapon roots.
                    BattleMain.Instance.playerSet.isRender = true;
                    BattleMain.Instance.ShowEnemyDamageLine(true);
                    foreach (var objErase in BattleMain.Instance.objEraseAtWeaponUse)
                    {
                        objErase.SetActive(true);
                    }
                    if (actionBase.type == BattleTurnResultAction.ActionRoot.Type.Weapon)
                    {
                        BattleMain.Instance.enemySet.LockonEnd();
                    }
                    if (actorData != null)
                    {
                        // Root-level weapon wait is added after the effect; handlers add each
                        // target's own weapon wait earlier, during the hits.
                        actorData.AddWeaponWait(actionBase.weaponWaitAdd);
                    }
                    // Both paths set fNextWait to 0; only the cut-in lead-in time differs.
                    if (isSpecialEffect)
                    {
                        fNextWait = 0f;
                        fSkillReadyTime = 0f;
                    }
                    else
                    {
                        fNextWait = 0f;
                        fSkillReadyTime = 0.5f;
                    }
                    actionPrev = actionBase;
                }
            }
            // Destroys auras left by a turn that ended on weapon roots and unmutes the BGM.
            if (nWeaponComboEffect > 0)
            {
                for (var i = 0; i < nWeaponComboEffect; i++)
                {
                    Destroy(weaponComboEffects[i].gameObject);
                    SoundManager.Instance.MuteBGM(false, 0f);
                }
                nWeaponComboEffect = 0;
                weaponComboEffects.Clear();
            }
        }
        // Runs even when the turn had no actions.
        BattleMain.Instance.BeforeBattleEffectFinish();
        // When the background is in clear mode, the turn waits for the clear to complete instead
        // of the fixed two seconds.
        if (BattleBG.Instance.isClear)
        {
            while (!BattleBG.Instance.isClearComplete)
            {
                yield return null;
            }
        }
        else
        {
            yield return StartCoroutine(GameFuncs.WaitForSeconds(2f));
        }
        BattleMain.Instance.BattleEffectFinish();
        yield return 0;
    }

    /// <summary>
    /// Plays one effect for all targets together, at the average of their pivot positions. Example:
    /// two targets at x 1 and 3 with z 10 and 20 give x 2 and an averaged z of 15, halved to 7.5.
    /// </summary>
    private IEnumerator StartEffectGlobal(ConstEffectData effect, BattleTurnResultAction.ActionRoot action, EffectSequenceOne.TargetType targetType, float fDispRate, PlayEffectTrigger trigger)
    {
        var actorTarget = action.GetTargetActors(targetType);
        // No target list: both flags are raised so anything waiting on this trigger is released,
        // and the coroutine stops.
        if (actorTarget == null)
        {
            if (trigger != null)
            {
                trigger.on = true;
                trigger.on2 = true;
            }
            yield break;
        }
        var vZero = Vector3.zero;
        for (var i = 0; i < actorTarget.Length; i++)
        {
            vZero += GetActorPos(actorTarget[i], effect.pivot.x, effect.pivot.y);
        }
        vZero /= actorTarget.Length;
        // Depth is halved, as StartEffectLocal does for each single target.
        vZero.z *= 0.5f;
        yield return StartCoroutine(StartEffectInside(effect, actorTarget, vZero, action, targetType, fDispRate, trigger));
    }

    /// <summary>
    /// True for the two effect IDs held in entries 1 and 13 of the conversion table. For those
    /// effects, StartEffectLocal gives dead or missing targets no instance.
    /// </summary>
    private bool SkipEffectIfDead(int nEffectDataID)
    {
        return nEffectDataID == ConstData.Instance.effectConversionTable[1].nEffectDataID || nEffectDataID == ConstData.Instance.effectConversionTable[13].nEffectDataID;
    }

    /// <summary>
    /// Runs one StartEffectInside per target at that target's own pivot, all in parallel, and waits
    /// for all of them. Each instance gets a one-actor array, so its EffectActorData splits values
    /// for that actor alone and skips results for other actors.
    /// </summary>
    private IEnumerator StartEffectLocal(ConstEffectData effect, BattleTurnResultAction.ActionRoot action, EffectSequenceOne.TargetType targetType, float fDispRate, PlayEffectTrigger trigger)
    {
        var effects = action.GetTargetActors(targetType);
        if (effects == null)
        {
            if (trigger != null)
            {
                trigger.on = true;
                trigger.on2 = true;
            }
            yield break;
        }
        var coroutines = new Coroutine[effects.Length];
        coroutines.Clear();
        var skipEffectIfDead = SkipEffectIfDead(effect.id);
        for (var i = 0; i < effects.Length; i++)
        {
            if (skipEffectIfDead)
            {
                var actorData = GetActorData(effects[i]);
                if (actorData == null || !actorData.isLiving)
                {
                    // The skipped slot stays null and the wait loop passes over it.
                    continue;
                }
            }
            var actors = new[]
            {
                effects[i]
            };
            var pos = GetActorPos(effects[i], effect.pivot.x, effect.pivot.y);
            pos.z *= 0.5f;
            coroutines[i] = StartCoroutine(StartEffectInside(effect, actors, pos, action, targetType, fDispRate, trigger));
        }
        for (var i = 0; i < coroutines.Length; i++)
        {
            if (coroutines[i] != null)
            {
                yield return coroutines[i];
            }
        }
        // Covers the case where every target was skipped and no instance raised the flags.
        if (trigger != null)
        {
            trigger.on = true;
            trigger.on2 = true;
        }
    }

    /// <summary>
    /// Core of one effect instance. It picks the repetition count, prepares the shared per-actor
    /// work state and decides where and under which parent the effect is drawn. It then waits for
    /// the enemy attacker's animation, a flying particle or a short lead-in, and starts
    /// StartEffectInsideOne once per repetition, spaced by an interval. Example: NumMin 2 and
    /// NumMax 5 give 2 plus GameMath.rand(3) repetitions; with 3 display times and 4 repetitions,
    /// nMax is 12.
    /// </summary>
    public IEnumerator StartEffectInside(ConstEffectData effect, ActorID[] actors, Vector3 pos, BattleTurnResultAction.ActionRoot action, EffectSequenceOne.TargetType targetType, float fDispRate, PlayEffectTrigger trigger)
    {
        var effectWork = new EffectActorData();
        effectWork.data = new EffectActorDataOne[actors.Length];
        var nDispNum = 1;
        if (effect.isMultiDisp)
        {
            nDispNum = effect.nMultiDisp_NumMin;
            if (effect.nMultiDisp_NumMax > effect.nMultiDisp_NumMin)
            {
                nDispNum += GameMath.rand((uint)(effect.nMultiDisp_NumMax - effect.nMultiDisp_NumMin));
            }
        }
        effectWork.nNum = 0;
        // Total hits across all repetitions. GetValue hands out the remainder once nNum reaches
        // this value.
        effectWork.nMax = effect.dispTimeData.Length * nDispNum;
        for (var i = 0; i < actors.Length; i++)
        {
            effectWork.data[i].actor = actors[i];
            // Each divider is cleared here; the first hit's handler sets the real total through
            // SetTotal.
            effectWork.data[i].divider.Reset();
        }
        var fTimeStart = 0f;
        var fTimeInterval = 0f;
        if (effect.isMultiDisp)
        {
            // The start offset is randF times fMultiDisp_StartOffset. The interval spreads the
            // rest of fMultiDisp_TotalTime, scaled by 0.9 + randF × 0.1, over the gaps between
            // repetitions. Example: total 1.2 s, offset 0.2 s, scale 0.95 and 3 repetitions give
            // (1.0 × 0.95) / 2 = 0.475 s between starts.
            fTimeStart = GameMath.randF() * effect.fMultiDisp_StartOffset;
            fTimeInterval = (effect.fMultiDisp_TotalTime - fTimeStart) * (0.9f + GameMath.randF() * 0.1f);
            if (nDispNum > 1)
            {
                // With a single repetition the interval is never used, because the wait only
                // happens between repetitions.
                fTimeInterval /= nDispNum - 1;
            }
            if (fTimeStart > 0f)
            {
                yield return StartCoroutine(GameFuncs.WaitForSeconds(fTimeStart));
            }
        }
        var isDispLine = true;
        var fRotation = 0f;
        var posFrom = Vector3.zero;
        var isEnemy = false;
        // With no acting actor, posFrom stays at the origin and the attacker is treated as not an
        // enemy.
        if (action.actor != ActorID.InvalidActor)
        {
            posFrom = GetActorPos(action.actor, 0.5f, 0.5f);
            isEnemy = action.actor.isEnemy;
        }
        BattleEnemyAnimation enemyAnimation = null;
        // An enemy attacker's animation sets the timing: hits wait for its damage frame instead of
        // a particle or fixed lead-in.
        if (isEnemy)
        {
            var actorObject = GetActorObject(action.actor);
            if (actorObject != null)
            {
                enemyAnimation = actorObject.GetComponentInChildren<BattleEnemyAnimation>();
            }
        }
        var objParent = base.gameObject;
        // Local-clip effects on enemy targets go under the enemy set's effect parent when one
        // exists, and DispSpriteEffect then converts the position into that parent's camera space.
        // Only the first target is checked.
        if (effect.clipType == ConstEffectData.ClipType.Local && !actors[0].isPlayer && !actors[0].isPosID && BattleMain.Instance.enemySet.objEffectParent != null)
        {
            objParent = BattleMain.Instance.enemySet.objEffectParent;
        }
        // Only Normal keeps the flying-particle line from attacker to target; every other method
        // turns it off.
        switch (effect.eDispMethod)
        {
            case ConstEffectData.DispMethod.Normal:
                break;
            case ConstEffectData.DispMethod.Target:
                isDispLine = false;
                break;
            case ConstEffectData.DispMethod.Self:
                isDispLine = false;
                // Self draws the effect at the attacker's pivot instead of the target's.
                pos = GetActorPos(action.actor, effect.pivot.x, effect.pivot.y);
                break;
            case ConstEffectData.DispMethod.Rotation:
                isDispLine = false;
                // The angle of the attacker-to-target vector is measured from +Y, converted to
                // degrees and negated, and the effect is placed at the attacker. Example: a target
                // straight to the right gives Atan2(1, 0) = 90°, so fRotation is −90.
                fRotation = -Mathf.Atan2(pos.x - posFrom.x, pos.y - posFrom.y) * 57.29578f;
                pos = posFrom;
                break;
            // Center places the effect relative to the camera view instead of the targets. The
            // pivot offsets are measured from 0.5, so a pivot of 0.5 lands at the view centre
            // horizontally.
            case ConstEffectData.DispMethod.Center:
                {
                    isDispLine = false;
                    if (actors != null)
                    {
                        CameraBase cameraBase = null;
                        if (actors[0].isPlayer || actors[0].isPosID)
                        {
                            // Player side: both pivot offsets scale with the player camera's view
                            // rectangle.
                            cameraBase = BattleMain.Instance.playerSet;
                            var viewRect = cameraBase.GetViewRect();
                            pos = ConvPos(cameraBase, new Vector3((effect.pivot.x - 0.5f) * viewRect.width, (effect.pivot.y - 0.5f) * viewRect.height, pos.z));
                        }
                        else
                        {
                            // Enemy side: x scales with the view width, while y starts at
                            // objectEffectCenter's height and adds the pivot offset times 4.6.
                            cameraBase = BattleMain.Instance.enemySet;
                            var viewRect2 = cameraBase.GetViewRect();
                            var y = objectEffectCenter.transform.position.y;
                            pos = ConvPos(cameraBase, new Vector3((effect.pivot.x - 0.5f) * viewRect2.width, y + (effect.pivot.y - 0.5f) * 4.6f, pos.z));
                        }
                    }
                    break;
                }
            // Rotation2 uses the same angle as Rotation but keeps the effect at the target
            // position.
            case ConstEffectData.DispMethod.Rotation2:
                isDispLine = false;
                fRotation = -Mathf.Atan2(pos.x - posFrom.x, pos.y - posFrom.y) * 57.29578f;
                break;
            case ConstEffectData.DispMethod.Custom:
                isDispLine = false;
                break;
        }
        if (enemyAnimation != null)
        {
            var enemy = GetActorData(action.actor, true) as BattleEnemyData;
            BattleEnemyAction attackAction = null;
            if (enemy != null)
            {
                attackAction = enemy.action;
            }
            // When StartAttack returns true, the hits wait for the animation's damage frame.
            // Otherwise the fixed damaged-frame time is waited.
            if (enemyAnimation.StartAttack(attackAction, action.nID))
            {
                while (!enemyAnimation.isDamagedFrame)
                {
                    yield return null;
                }
            }
            else
            {
                yield return StartCoroutine(GameFuncs.WaitForSeconds(enemyAnimation.GetDamagedFrameTime()));
            }
        }
        else if (isDispLine)
        {
            // The particle flies from attacker to target over 0.5 s, and the hits start when it
            // arrives.
            DispFlying(SpriteCorrecter.Find("Particle00"), posFrom, pos, 0.5f, 0.3f, 2f);
            yield return StartCoroutine(GameFuncs.WaitForSeconds(0.5f));
        }
        else if (!GameMath.isSpeedUp())
        {
            yield return StartCoroutine(GameFuncs.WaitForSeconds(0.3f));
        }
        Coroutine c = null;
        for (var j = 0; j < nDispNum; j++)
        {
            // Each repetition gets fNumberRate 1/nDispNum, so with 4 repetitions each hit's rate
            // is quartered. The effect's fixed nRotation is added to the computed angle.
            c = StartCoroutine(StartEffectInsideOne(effect, effectWork, pos, posFrom, objParent, fRotation + (float)effect.nRotation, action, targetType, trigger, fDispRate, 1f / (float)nDispNum));
            if (j < nDispNum - 1 && fTimeInterval > 0f)
            {
                yield return StartCoroutine(GameFuncs.WaitForSeconds(fTimeInterval));
            }
        }
        // Only the last repetition is awaited; earlier ones may still be running.
        if (c != null)
        {
            yield return c;
        }
        // Ends the attacker animation started above, after all repetitions were started and the
        // last has finished.
        if (enemyAnimation != null)
        {
            enemyAnimation.EndAttack();
        }
        if (trigger != null)
        {
            trigger.on = true;
            trigger.on2 = true;
        }
    }

    /// <summary>
    /// Spawns the sprite effect without waiting for it, then walks the display-time table. At each
    /// entry it waits until that time, raises on, bumps the shared hit counter and dispatches every
    /// action whose category matches the main target type at this hit's rate. Afterwards it raises
    /// both flags, waits for every dispatched handler and, unless sped up, holds 0.33 s.
    /// </summary>
    private IEnumerator StartEffectInsideOne(ConstEffectData effect, EffectActorData effectWork, Vector3 pos, Vector3 posFrom, GameObject parent, float fRotation, BattleTurnResultAction.ActionRoot action, EffectSequenceOne.TargetType targetType, PlayEffectTrigger trigger, float fDispRate, float fNumberRate)
    {
        var waitSync = new WaitSync();
        StartCoroutine(DispSpriteEffect(effect, pos, posFrom, parent, fRotation, waitSync));
        var fPrevTime = 0f;
        var arrayList = new ArrayList();
        for (var i = 0; i < effect.dispTimeData.Length; i++)
        {
            // Times are measured from the start of this repetition, and an entry not later than
            // the previous one fires without waiting. Example: times 0.2, 0.2 and 0.5 wait 0.2, 0
            // and 0.3.
            if (effect.dispTimeData[i].dispTime > fPrevTime)
            {
                yield return StartCoroutine(GameFuncs.WaitForSeconds(effect.dispTimeData[i].dispTime - fPrevTime));
                fPrevTime = effect.dispTimeData[i].dispTime;
            }
            if (trigger != null)
            {
                trigger.on = true;
            }
            // Incremented before dispatch, and shared by all repetitions, so across the whole
            // instance the handlers see 1 on the first hit and nMax on the last.
            effectWork.nNum++;
            if (action.actions != null)
            {
                for (var j = 0; j < action.actions.Length; j++)
                {
                    if (action.actions[j].CheckCategory(EffectSequenceOne.GetTargetTypeMain(targetType)))
                    {
                        // The rate passed is the repetition share times the entry's dispRate.
                        // Example: 0.25 × 0.4 = 0.1. StartEffectOne may return null, which the
                        // wait loop skips.
                        arrayList.Add(StartEffectOne(action, action.actions[j], effectWork, fDispRate, fNumberRate * effect.dispTimeData[i].dispRate, targetType));
                    }
                }
            }
        }
        if (trigger != null)
        {
            trigger.on = true;
            trigger.on2 = true;
        }
        if (arrayList.Count > 0)
        {
            for (var i = 0; i < arrayList.Count; i++)
            {
                var c = arrayList[i] as Coroutine;
                if (c != null)
                {
                    yield return c;
                }
            }
        }
        if (GameMath.isSpeedUp())
        {
            yield break;
        }
        yield return StartCoroutine(GameFuncs.WaitForSeconds(0.33f));
    }

    /// <summary>
    /// Returns an actor's position in this manager's space. Players are found by grid cell, either
    /// directly for position IDs or through their data's posID. The war god uses the enemy set's
    /// origin, and enemies use their index. fXOfs and fYOfs are passed on to the set as the point
    /// within the actor, and the result is converted from that set's camera.
    /// </summary>
    public Vector3 GetActorPos(ActorID actor, float fXOfs = 0.5f, float fYOfs = 0.5f)
    {
        Vector3 vector;
        if (actor.isPlayer)
        {
            if (actor.isPosID)
            {
                var posID = (PlayerPosID)actor;
                vector = BattleMain.Instance.playerSet.GetPlayerPos(posID.x, posID.y, fXOfs, fYOfs);
            }
            else
            {
                var battlePlayerData = BattleData.Instance.playerData[actor.nActorID];
                vector = BattleMain.Instance.playerSet.GetPlayerPos(battlePlayerData.posID.x, battlePlayerData.posID.y, fXOfs, fYOfs, false);
            }
            return ConvPos(BattleMain.Instance.playerSet, vector);
        }
        if (actor.isWarGod)
        {
            vector = Vector3.zero;
            return ConvPos(BattleMain.Instance.enemySet, vector);
        }
        vector = BattleMain.Instance.enemySet.GetEnemyPos(actor.nActorID, fXOfs, fYOfs);
        return ConvPos(BattleMain.Instance.enemySet, vector);
    }

    /// <summary>
    /// Takes the actor object's rectangle and shifts it by the difference between the actor's raw
    /// and converted centre, which moves it into this manager's space; fZ receives the converted
    /// depth. Every non-player actor takes the enemy branch.
    /// </summary>
    private Rect GetActorRect(ActorID actor, out float fZ)
    {
        if (actor.isPlayer)
        {
            var battlePlayerData = BattleData.Instance.playerData[actor.nActorID];
            var pos = BattleMain.Instance.playerSet.GetPlayerPos(battlePlayerData.posID.x, battlePlayerData.posID.y, 0.5f, 0.5f, false);
            var posConv = ConvPos(BattleMain.Instance.playerSet, pos);
            var rect = GetActorObject(actor).GetRect(true);
            rect.x += posConv.x - pos.x;
            rect.y += posConv.y - pos.y;
            fZ = posConv.z;
            return rect;
        }
        else
        {
            var pos = BattleMain.Instance.enemySet.GetEnemyPos(actor.nActorID, 0.5f, 0.5f);
            var posConv = ConvPos(BattleMain.Instance.enemySet, pos);
            var rect = GetActorObject(actor).GetRect(true);
            rect.x += posConv.x - pos.x;
            rect.y += posConv.y - pos.y;
            fZ = posConv.z;
            return rect;
        }
    }

    /// <summary>
    /// Player actors resolve through their battle data; every other actor is looked up by enemy
    /// index.
    /// </summary>
    private GameObject GetActorObject(ActorID actor)
    {
        if (actor.isPlayer)
        {
            return BattleMain.Instance.playerSet.GetPlayerObject(BattleData.Instance.playerData[actor.nActorID]);
        }
        return BattleMain.Instance.enemySet.GetEnemyObject(actor.nActorID);
    }

    /// <summary>
    /// Returns null for invalid and war-god actors. With isSubActor, an enemy whose nSubID is
    /// between 1 and child.Length resolves to child[nSubID − 1]; nSubID 0 or out of range gives the
    /// parent. Example: nSubID 2 with three children returns child[1].
    /// </summary>
    private BattleActorData GetActorData(ActorID actor, bool isSubActor = false)
    {
        if (!actor.isValid() || actor.isWarGod)
        {
            return null;
        }
        if (actor.isPlayer)
        {
            return BattleData.Instance.playerData[actor.nActorID];
        }
        var battleEnemyData = BattleData.Instance.enemyData[actor.nActorID];
        if (isSubActor && actor.nSubID > 0 && battleEnemyData.child != null && actor.nSubID <= battleEnemyData.child.Length)
        {
            battleEnemyData = battleEnemyData.child[actor.nSubID - 1];
        }
        return battleEnemyData;
    }

    /// <summary>
    /// A miss resets an enemy attacker's pending action and, for a skill root, gives a light red
    /// shake (power 0.5 gives about 0.635). Either way it takes 0.5 s.
    /// </summary>
    private IEnumerator BattleEffectDisp_ActionMiss(BattleTurnResultAction.ActionRoot actionRoot, BattleTurnResultAction.ActionMiss action)
    {
        var actor = actionRoot.actor;
        var actorData = GetActorData(actor, true);
        if (actorData is BattleEnemyData)
        {
            var battleEnemyData = actorData as BattleEnemyData;
            battleEnemyData.action.Reset();
            if (actionRoot.type == BattleTurnResultAction.ActionRoot.Type.Skill)
            {
                Shake(0.5f, 0.003f, true, 1f);
            }
        }
        yield return StartCoroutine(GameFuncs.WaitForSeconds(0.5f));
    }

    /// <summary>
    /// Loads the effect prefab and its optional sound together, instantiates the prefab under
    /// parent at pos with the effect's scale and a z rotation, and attaches the matching animation
    /// driver. It then publishes the driver's status on waitSync. If the prefab failed to load, it
    /// marks waitSync finished instead, and no sound plays.
    /// </summary>
    private IEnumerator DispSpriteEffect(ConstEffectData effect, Vector3 pos, Vector3 posFrom, GameObject parent, float fRotation, WaitSync waitSync = null)
    {
        var multiAsync = new ResourceReadAsyncMulti();
        multiAsync.Add("Effect", SpriteEffectReader.Instance.Get(effect.nEffectID));
        if (effect.se != null)
        {
            multiAsync.Add("SE", SEReader.Instance.Get(effect.se.filename));
        }
        if (!multiAsync.isFinish)
        {
            yield return StartCoroutine(multiAsync.WaitForReadEnd());
        }
        var effectResource = multiAsync.GetResource("Effect") as GameObject;
        if (effectResource != null)
        {
            var resource = effect.resource;
            var isSpriteStudio = false;
            if (resource != null)
            {
                isSpriteStudio = resource.isSpriteStudio;
            }
            var fScale = 1f;
            // SpriteStudio effects are scaled to 0.01 of the effect's configured scale; other
            // effects use the scale as is.
            if (isSpriteStudio)
            {
                fScale = 0.01f;
            }
            // When the parent is not this manager, pos is converted into the parent's camera
            // space, and a depth above 10 is pulled forward by 10 but not below 10. Example: z 14
            // becomes 10, z 25 becomes 15 and z 8 is unchanged.
            if (parent != base.gameObject)
            {
                pos = parent.GetCameraBase().ConvPos(this, pos);
                if (pos.z > 10f)
                {
                    pos.z -= 10f;
                    if (pos.z < 10f)
                    {
                        pos.z = 10f;
                    }
                }
            }
            var objEffect = Instantiate(effectResource) as GameObject;
            objEffect.transform.parent = parent.transform;
            objEffect.transform.localPosition = pos;
            objEffect.transform.localScale = new Vector3(fScale * effect.scale.x, fScale * effect.scale.y, 1f);
            objEffect.transform.localEulerAngles = new Vector3(0f, 0f, fRotation);
            objEffect.SetLayerChildAll(parent);
            AnimationBase animationBase = null;
            if (isSpriteStudio)
            {
                // SpriteStudio effects get the resource data and this manager's GameObject as the
                // receiver for animation actions.
                animationBase = objEffect.AddComponent<EffectSpriteStudio>();
                (animationBase as EffectSpriteStudio).effectResourceData = effect.resource;
                (animationBase as EffectSpriteStudio).actionReciever = base.gameObject;
            }
            else
            {
                animationBase = objEffect.AddComponent<EffectShuriken>();
            }
            // Custom effects are wrapped in an EffectAnimation object placed at pos, with the
            // effect at its local origin. It is given the attacker and target positions and the
            // effect data to animate with.
            if (effect.eDispMethod == ConstEffectData.DispMethod.Custom)
            {
                var objAnime = parent.CreateChildObject("EffectAnime");
                objEffect.transform.parent = objAnime.transform;
                objEffect.transform.localPosition = Vector3.zero;
                objAnime.transform.localPosition = pos;
                var effectAnimation = objAnime.AddComponent<EffectAnimation>();
                effectAnimation.effectScript = animationBase;
                effectAnimation.posFrom = posFrom;
                effectAnimation.posTo = pos;
                effectAnimation.effectData = effect;
                if (waitSync != null)
                {
                    waitSync.animeStatus = effectAnimation.GetStatus();
                }
            }
            if (waitSync != null)
            {
                waitSync.animeStatus = animationBase.GetStatus();
            }
            // The sound is played from the loaded clip, only once the prefab has loaded.
            if (effect.se != null)
            {
                SoundManager.Instance.PlaySE(multiAsync.GetResource("SE") as AudioClip);
            }
        }
        else if (waitSync != null)
        {
            waitSync.isFinish = true;
        }
    }

    /// <summary>
    /// True while any attack handler is waiting on boss death animations.
    /// </summary>
    public bool IsInBossDestroyEffect()
    {
        return nBossDestroyWaitCounter > 0;
    }

    /// <summary>
    /// For each damage entry matching the sub target type, it works out the number to show (a share
    /// of the total inside a multi-hit effect), picks colour and scale, and plays the number.
    /// Unless isDebug is set, it also applies weapon wait, damage or heal, and shake. After the
    /// loop it clears the attacker's charge and support once per effect, resets an enemy attacker's
    /// action and refreshes enemy lines. It then waits for the last number animation and, after a
    /// boss death, for the death animations.
    /// </summary>
    private IEnumerator BattleEffectDisp_ActionAttack(BattleTurnResultAction.ActionRoot actionRoot, BattleTurnResultAction.ActionAttack action, EffectActorData effectWork, float fDispRate, float fNumberRate, EffectSequenceOne.TargetType targetType, bool isDebug = false)
    {
        var actor = actionRoot.actor;
        var actorAttacker = GetActorData(actor);
        var nActionID = actionRoot.nID;
        var statusLast = (AnimationStatus)null;
        var isBossDead = false;
        foreach (int nIndex in action.GetDataIndexList(EffectSequenceOne.GetTargetTypeSub(targetType)))
        {
            var nValue = action.damage[nIndex].nDamage;
            var isHeal = action.damage[nIndex].isHeal;
            if (effectWork != null)
            {
                var dataIndex = effectWork.GetDataIndex(action.damage[nIndex].actor);
                // Targets outside this instance are skipped; under StartEffectLocal each instance
                // holds one actor.
                if (dataIndex < 0)
                {
                    continue;
                }
                // The first hit seeds the divider with the entry's total scaled for fDispRate, and
                // every hit then draws its share from it.
                if (effectWork.nNum <= 1)
                {
                    effectWork.SetTotal(dataIndex, action.damage[nIndex].GetDivideDamage(fDispRate));
                }
                nValue = effectWork.GetValue(dataIndex, fNumberRate);
            }
            var actorObject = GetActorObject(action.damage[nIndex].actor);
            if (actorObject != null)
            {
                // Colour precedence: a rate of −20 or lower beats critical, critical beats a rate
                // of 20 or more, and a heal overrides all of them.
                var colorID = Number_ColorID.DamageNormal;
                var fScale = 1f;
                if (action.damage[nIndex].nRate <= -20)
                {
                    colorID = Number_ColorID.DamageDown;
                    fScale = 0.75f;
                }
                else if ((action.damage[nIndex].uFlag & BattleTurnResult.CalcResultFlag.Critical) != BattleTurnResult.CalcResultFlag.None)
                {
                    colorID = Number_ColorID.DamageCritical;
                }
                else if (action.damage[nIndex].nRate >= 20)
                {
                    colorID = Number_ColorID.DamageUp;
                }
                if (isHeal)
                {
                    colorID = Number_ColorID.Heal;
                }
                // Scale for a rate of 20 or more is 1.1 + (rate − 20) × 0.005, capped at 1.35.
                // Example: rate 40 gives 1.2, and rate 70 or higher gives 1.35.
                if (action.damage[nIndex].nRate >= 20)
                {
                    fScale = 1.1f + (float)(action.damage[nIndex].nRate - 20) * 0.005f;
                    if (fScale > 1.35f)
                    {
                        fScale = 1.35f;
                    }
                }
                var animationDamage = actorObject.GetComponentInChildren<AnimationDamage>();
                var isLast = true;
                if (effectWork != null)
                {
                    // The number counts as final only when the entry reports all of its value
                    // handed out and this is the effect's last hit. Without a work object, every
                    // number is final and the action ID passed is 0.
                    isLast = (action.damage[nIndex].isAllGet() && !(effectWork.nNum < effectWork.nMax));
                    statusLast = animationDamage.Damage(nValue, nActionID, isLast, colorID, fScale, action.damage[nIndex].uFlag, actorAttacker, GetActorData(action.damage[nIndex].actor));
                }
                else
                {
                    statusLast = animationDamage.Damage(nValue, 0, true, colorID, fScale, action.damage[nIndex].uFlag, actorAttacker, GetActorData(action.damage[nIndex].actor));
                }
                if (!isDebug)
                {
                    var actorData = GetActorData(action.damage[nIndex].actor);
                    if (actorData == null)
                    {
                        // Targets with no battle data still show the number but skip the state
                        // changes and shake.
                        continue;
                    }
                    actorData.AddWeaponWait(action.damage[nIndex].weaponWaitAdd);
                    // Zeroed after use, so later hits or a repeated dispatch of the same action do
                    // not add it again.
                    action.damage[nIndex].weaponWaitAdd = 0;
                    var fShakePower = 0f;
                    if (isHeal)
                    {
                        actorData.Heal(nValue);
                    }
                    else
                    {
                        // Damage returns the shake power for this hit; heals leave the shake power
                        // at 0.
                        fShakePower = actorData.Damage(nValue);
                    }
                    // A death forces full-power shake and flags a boss death. Otherwise a skill
                    // root shakes with at least 0.5. The screen shakes only when the target is a
                    // player.
                    if (actorData.isDead)
                    {
                        if (actorData is BattleEnemyData && (actorData as BattleEnemyData).isBoss)
                        {
                            isBossDead = true;
                        }
                        fShakePower = 1f;
                    }
                    else if (actionRoot.type == BattleTurnResultAction.ActionRoot.Type.Skill && fShakePower < 0.5f)
                    {
                        fShakePower = 0.5f;
                    }
                    if (action.damage[nIndex].actor.isPlayer)
                    {
                        Shake(fShakePower);
                    }
                }
            }
        }
        if (!isDebug)
        {
            if (actorAttacker != null)
            {
                var actorData2 = GetActorData(actor, true);
                // Charge and attack support are cleared only for non-weapon roots, and only on the
                // first hit or without a work object, so later hits of one effect do not repeat
                // it. isChargeContinue keeps the charge.
                if (actionRoot.type != BattleTurnResultAction.ActionRoot.Type.Weapon && actionRoot.type != BattleTurnResultAction.ActionRoot.Type.WeaponLink && (effectWork == null || effectWork.nNum <= 1))
                {
                    if (!action.isChargeContinue)
                    {
                        actorAttacker.SetCharge(0);
                    }
                    actorAttacker.SetAttackSupport(0);
                }
                if (actorData2 is BattleEnemyData)
                {
                    var battleEnemyData = actorData2 as BattleEnemyData;
                    battleEnemyData.action.Reset();
                }
            }
            // Enemy lines are refreshed after the damage entries, once per handler call.
            BattleData.Instance.enemyData.UpdateLine();
        }
        if (statusLast != null)
        {
            yield return StartCoroutine(statusLast.WaitEnd());
        }
        if (isBossDead)
        {
            var arrayList = arrayBossDeadAnime;
            var fStartTime = Time.time;
            nBossDestroyWaitCounter++;
            // Waits until entries arrive, another handler swaps the list, or one second passes.
            while (arrayList == arrayBossDeadAnime && (arrayList.Count <= 0 && Time.time < fStartTime + 1f))
            {
                yield return null;
            }
            if (arrayBossDeadAnime.Count > 0)
            {
                arrayList = arrayBossDeadAnime;
                // The list is replaced before waiting, so a later boss death fills a fresh list
                // while this handler waits on the old one.
                arrayBossDeadAnime = new ArrayList();
                for (var i = 0; i < arrayList.Count; i++)
                {
                    if (arrayList[i] is AnimationStatus)
                    {
                        yield return StartCoroutine((arrayList[i] as AnimationStatus).WaitEnd());
                    }
                }
            }
            nBossDestroyWaitCounter--;
        }
    }

    /// <summary>
    /// Works like the attack handler for heal entries. It splits the value across hits, shows a
    /// damage or heal number depending on bIsDamage, and applies the value as a signed heal. A zero
    /// share shows no number, but weapon wait and the heal call still run.
    /// </summary>
    private IEnumerator BattleEffectDisp_ActionHeal(BattleTurnResultAction.ActionHeal action, EffectActorData effectWork, float fDispRate, float fNumberRate, int nActionID, EffectSequenceOne.TargetType targetType)
    {
        var statusLast = (AnimationStatus)null;
        foreach (int nIndex in action.GetDataIndexList(EffectSequenceOne.GetTargetTypeSub(targetType)))
        {
            var nValue = action.heal[nIndex].nHeal;
            if (effectWork != null)
            {
                var dataIndex = effectWork.GetDataIndex(action.heal[nIndex].actor);
                if (dataIndex < 0)
                {
                    continue;
                }
                if (effectWork.nNum <= 1)
                {
                    effectWork.SetTotal(dataIndex, action.heal[nIndex].GetDivideHeal(fDispRate));
                }
                nValue = effectWork.GetValue(dataIndex, fNumberRate);
            }
            var actorObject = GetActorObject(action.heal[nIndex].actor);
            if (actorObject != null)
            {
                var animationDamage = actorObject.GetComponentInChildren<AnimationDamage>();
                if (effectWork != null)
                {
                    if (nValue > 0)
                    {
                        if (action.heal[nIndex].bIsDamage)
                        {
                            statusLast = animationDamage.Damage(nValue, nActionID, action.heal[nIndex].isAllGet() && !(effectWork.nNum < effectWork.nMax));
                        }
                        else
                        {
                            statusLast = animationDamage.Heal(nValue, nActionID, action.heal[nIndex].isAllGet() && !(effectWork.nNum < effectWork.nMax));
                        }
                    }
                }
                else
                {
                    if (nValue > 0)
                    {
                        if (action.heal[nIndex].bIsDamage)
                        {
                            statusLast = animationDamage.Damage(nValue);
                        }
                        else
                        {
                            statusLast = animationDamage.Heal(nValue);
                        }
                    }
                }
                var actorData = GetActorData(action.heal[nIndex].actor);
                if (actorData == null)
                {
                    continue;
                }
                actorData.AddWeaponWait(action.heal[nIndex].weaponWaitAdd);
                action.heal[nIndex].weaponWaitAdd = 0;
                // The value is negated for damage entries. Example: nValue 30 with bIsDamage calls
                // Heal(−30).
                actorData.Heal(!action.heal[nIndex].bIsDamage ? nValue : (-nValue));
            }
        }
        if (statusLast != null)
        {
            yield return StartCoroutine(statusLast.WaitEnd());
        }
    }

    /// <summary>
    /// Revives each listed actor belonging to this instance with nHP, showing a heal number and the
    /// revive sound. It then charges the user nHPCost as damage. The final wait follows the last
    /// animation started, which is the cost animation when a cost applies.
    /// </summary>
    private IEnumerator BattleEffectDisp_ActionResurrect(BattleTurnResultAction.ActionResurrect action, EffectActorData effectWork)
    {
        var statusLast = (AnimationStatus)null;
        for (var i = 0; i < action.resurrect.Length; i++)
        {
            var nHP = action.resurrect[i].nHP;
            if (effectWork != null && effectWork.GetDataIndex(action.resurrect[i].actor) < 0)
            {
                continue;
            }
            var actorObject = GetActorObject(action.resurrect[i].actor);
            if (actorObject != null)
            {
                var animationDamage = actorObject.GetComponentInChildren<AnimationDamage>();
                statusLast = animationDamage.Heal(nHP);
                GetActorData(action.resurrect[i].actor).Resurrect(nHP);
                SoundManager.Instance.PlaySE(SE_ID.Battle_EnemyRevive);
            }
        }
        if (action.nHPCost > 0)
        {
            var actorObject2 = GetActorObject(action.userActor);
            if (actorObject2 != null)
            {
                var animationDamage2 = actorObject2.GetComponentInChildren<AnimationDamage>();
                statusLast = animationDamage2.Damage(action.nHPCost);
                GetActorData(action.userActor).Damage(action.nHPCost);
            }
        }
        BattleData.Instance.enemyData.UpdateLine();
        if (statusLast != null)
        {
            yield return StartCoroutine(statusLast.WaitEnd());
        }
    }

    /// <summary>
    /// Splits an enemy. The data layer creates the new enemy at nHPRate and returns its index, the
    /// enemy set spawns its piece, and the two animations are started with −1 for the original and
    /// +1 for the new one. It always takes 0.5 s, even when nothing splits.
    /// </summary>
    private IEnumerator BattleEffectDisp_ActionSchizogenesis(BattleTurnResultAction.ActionSchizogenesis action, EffectActorData effectWork)
    {
        var obj = GetActorObject(action.actor);
        if (obj != null)
        {
            var actorData = GetActorData(action.actor);
            if (actorData != null)
            {
                var battleEnemyData = actorData as BattleEnemyData;
                if (battleEnemyData != null)
                {
                    int nDataIndex;
                    var battleEnemyDataNew = battleEnemyData.Schizogenesis(BattleData.Instance.enemyData, action.nHPRate, out nDataIndex);
                    if (battleEnemyDataNew != null)
                    {
                        var enemyPiece = BattleMain.Instance.enemySet.AddEnemy(nDataIndex);
                        BattleEnemyAnimation battleEnemyAnimation = null;
                        BattleEnemyAnimation battleEnemyAnimation2 = null;
                        battleEnemyAnimation = obj.GetComponentInChildren<BattleEnemyAnimation>();
                        battleEnemyAnimation2 = enemyPiece.gameObject.GetComponentInChildren<BattleEnemyAnimation>();
                        if (battleEnemyAnimation != null && battleEnemyAnimation2 != null)
                        {
                            battleEnemyAnimation.Schizogenesis(-1f);
                            battleEnemyAnimation2.Schizogenesis(1f);
                        }
                        SoundManager.Instance.PlaySE(SE_ID.Battle_EnemySplit);
                    }
                }
            }
        }
        yield return StartCoroutine(GameFuncs.WaitForSeconds(0.5f));
    }

    /// <summary>
    /// Adds each summoned enemy to the data and the enemy set, and gives it an appear animation and
    /// an auto-scaled summon effect sized to the piece. Horizon, lines and sorting order are
    /// refreshed once after all summons.
    /// </summary>
    private IEnumerator BattleEffectDisp_ActionSummon(BattleTurnResultAction.ActionSummon action, EffectActorData effectWork)
    {
        for (var i = 0; i < action.summon.Length; i++)
        {
            int nDataIndex;
            var battleEnemyData = BattleEnemyDataExtension.Summon(BattleData.Instance.enemyData, action.summon[i].nID, action.summon[i].nLevel, action.summon[i].line, out nDataIndex);
            if (battleEnemyData != null)
            {
                var enemyPiece = BattleMain.Instance.enemySet.AddEnemy(nDataIndex);
                var animationEnemyAppear = enemyPiece.gameObject.AddComponent<AnimationEnemyAppear>();
                animationEnemyAppear.enemyData = enemyPiece.enemyData;
                animationEnemyAppear.enemyPiece = enemyPiece;
                var objSummon = Instantiate(BattleMain.Instance.effectSummon) as GameObject;
                if (objSummon != null)
                {
                    objSummon.ToChildObject(enemyPiece.gameObject);
                    objSummon.transform.localPosition = new Vector3(0f, 0f, 0f);
                    var effectScale = enemyPiece.GetEffectScale(true);
                    objSummon.transform.localScale = new Vector3(effectScale, effectScale, 1f);
                    var effectShuriken = objSummon.AddComponent<EffectShuriken>();
                    effectShuriken.isAutoScale = true;
                }
            }
        }
        BattleData.Instance.enemyData.UpdateHorizon();
        BattleData.Instance.enemyData.UpdateLine();
        EnemySet.Instance.UpdateEnemySortingOrder();
        yield return StartCoroutine(GameFuncs.WaitForSeconds(0.5f));
    }

    /// <summary>
    /// Flashes the enemy fade overlay twice, fading in at speed 10 and out at speed 5 and waiting
    /// for each. It then pauses 0.2 s and fades in at speed 3, leaving the overlay on;
    /// ChangeEffect_Normal_After fades it out at speed 1.
    /// </summary>
    private IEnumerator ChangeEffect_Normal_Before()
    {
        for (var i = 0; i < 2; i++)
        {
            BattleMain.Instance.enemyFadeAdd.fadeSpeed = 10f;
            BattleMain.Instance.enemyFadeAdd.isFade = true;
            while (BattleMain.Instance.enemyFadeAdd.isAnimate)
            {
                yield return null;
            }
            BattleMain.Instance.enemyFadeAdd.fadeSpeed = 5f;
            BattleMain.Instance.enemyFadeAdd.isFade = false;
            while (BattleMain.Instance.enemyFadeAdd.isAnimate)
            {
                yield return null;
            }
        }
        yield return StartCoroutine(GameFuncs.WaitForSeconds(0.2f));
        BattleMain.Instance.enemyFadeAdd.fadeSpeed = 3f;
        BattleMain.Instance.enemyFadeAdd.isFade = true;
        while (BattleMain.Instance.enemyFadeAdd.isAnimate)
        {
            yield return null;
        }
    }

    private IEnumerator ChangeEffect_Normal_After()
    {
        BattleMain.Instance.enemyFadeAdd.fadeSpeed = 1f;
        BattleMain.Instance.enemyFadeAdd.isFade = false;
        while (BattleMain.Instance.enemyFadeAdd.isAnimate)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Transforms an enemy into a new form. It stops the BGM early when a different track will
    /// play, then runs the change effect: type 0 is the fade flash, type 1 has none, and any other
    /// type is a SpriteStudio effect held until it loops. The enemy data is reset to the new ID and
    /// HP, and its piece is refreshed and awaited until ready. Then the new BGM plays and the
    /// effect is finished.
    /// </summary>
    private IEnumerator BattleEffectDisp_ActionChange(BattleTurnResultAction.ActionRoot actionRoot, BattleTurnResultAction.ActionChange action, EffectActorData effectWork)
    {
        if (action.nBGM > 0 && (int)SoundManager.Instance.GetNowBGM() != action.nBGM)
        {
            SoundManager.Instance.StopBGM(1f);
        }
        var actor = actionRoot.actor;
        var actorData = GetActorData(actor);
        GameObject enemyObj = null;
        if (actorData is BattleEnemyData)
        {
            enemyObj = BattleMain.Instance.enemySet.GetEnemyObject(actor.nActorID);
        }
        AnimationBattleBase_SS effectSS = null;
        AnimationStatus effectSS_Status = null;
        // Types 0 and 1 are handled the same way in both halves of the change; every other value
        // is used as the SpriteStudio effect ID.
        if (action.nEffectType == 0)
        {
            yield return StartCoroutine(ChangeEffect_Normal_Before());
        }
        else if (action.nEffectType != 1)
        {
            var enemyPiece = enemyObj.GetComponentInChildren<EnemyPiece>();
            if (enemyPiece != null)
            {
                effectSS = enemyPiece.gameObject.AddComponent<AnimationBattleBase_SS>();
                effectSS.m_nEffectID = action.nEffectType;
                effectSS.enemyPieceScript = enemyPiece;
                effectSS.m_fAbsoluteZ = 50f;
                effectSS_Status = effectSS.GetStatus();
                while (!effectSS.IsLoop())
                {
                    yield return null;
                }
            }
        }
        if (enemyObj != null)
        {
            var actorEnemy = actorData as BattleEnemyData;
            actorEnemy.Reset(action.nID);
            actorEnemy.nHP = action.nHP;
            if (enemyObj != null)
            {
                var script = enemyObj.GetComponent<EnemyPiece>();
                if (script != null)
                {
                    script.UpdateInfo();
                    while (!script.IsEnemyStillReady())
                    {
                        yield return null;
                    }
                }
            }
        }
        if (action.nBGM > 0)
        {
            BattleData.Instance.changeBGM = (BGM_PACK_ID)action.nBGM;
            SoundManager.Instance.PlayBGM(BattleData.Instance.changeBGM);
        }
        if (action.nEffectType == 0)
        {
            yield return StartCoroutine(ChangeEffect_Normal_After());
        }
        else if (action.nEffectType != 1)
        {
            if (effectSS != null)
            {
                // The looping effect is allowed to run to its end, and the handler waits until it
                // has finished.
                effectSS.m_isAutoLoopFinish = true;
                while (!effectSS_Status.isFinish)
                {
                    yield return null;
                }
            }
        }
    }

    /// <summary>
    /// Ends at once during replays. Otherwise it loads the script with the action's ID and stops if
    /// the controller is not ready. For an enemy actor it passes the face and name for display,
    /// then waits while the script runs.
    /// </summary>
    private IEnumerator BattleEffectDisp_ActionScript(BattleTurnResultAction.ActionRoot actionRoot, BattleTurnResultAction.ActionScript action, EffectActorData effectWork)
    {
        if (BattleData.Instance.isPlayingReplay)
        {
            yield break;
        }
        var actor = actionRoot.actor;
        var actorData = GetActorData(actor);
        var actorEnemy = actorData as BattleEnemyData;
        var scriptData = ScriptController.Instance.GetFromID(action.nID);
        if (scriptData != null)
        {
            yield return StartCoroutine(GameController.Instance.ReadScript(scriptData));
            if (!ScriptController.Instance.isReady)
            {
                yield break;
            }
            ScriptController.Instance.m_isSaveOnFade = false;
            if (actorEnemy != null)
            {
                ScriptController.Instance.nBattleActor_FaceID = actorEnemy.still.nFaceID[actorEnemy.nColorID];
                ScriptController.Instance.szBattleActor_Name = actorEnemy.enemyData.name;
            }
        }
        while (ScriptController.Instance.isExecuting)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Clears every listed skill position, then takes 0.5 s.
    /// </summary>
    private IEnumerator BattleEffectDisp_ActionDestroySkill(BattleTurnResultAction.ActionRoot actionRoot, BattleTurnResultAction.ActionDestroySkill action, EffectActorData effectWork)
    {
        foreach (var posID in action.pos)
        {
            BattleData.Instance.battleSkillPos.Clear(posID);
        }
        yield return StartCoroutine(GameFuncs.WaitForSeconds(0.5f));
    }

    /// <summary>
    /// Adds each summoned player to the battle data, binds it to the piece at its grid cell and
    /// plays that piece's face-change effect.
    /// </summary>
    private IEnumerator BattleEffectDisp_ActionSummonPlayer(BattleTurnResultAction.ActionSummonPlayer action, EffectActorData effectWork)
    {
        for (var i = 0; i < action.summon.Length; i++)
        {
            int nDataIndex;
            var posID = action.summon[i].posID;
            var battlePlayerData = BattlePlayerDataExtension.Add(BattleData.Instance.playerData, action.summon[i].nID, action.summon[i].nLevel, posID, action.summon[i].actorType, out nDataIndex);
            if (battlePlayerData != null)
            {
                BattleMain.Instance.playerSet.playerScript[posID.x, posID.y].battlePlayerData = battlePlayerData;
                var playerPiece = BattleMain.Instance.playerSet.playerScript[posID.x, posID.y] as PlayerPiece;
                playerPiece.FaceChangeEffect();
            }
        }
        yield return StartCoroutine(GameFuncs.WaitForSeconds(0.5f));
    }

    /// <summary>
    /// With a valid position, the player is added back onto that grid cell. Otherwise it goes into
    /// the first empty substitute slot, unless it is already a substitute. Once placed, it is
    /// removed from the dead list and from the evaluation's dead IDs.
    /// </summary>
    private IEnumerator BattleEffectDisp_ActionResurrectPlayer(BattleTurnResultAction.ActionResurrectPlayer action, EffectActorData effectWork)
    {
        var posID = action.posID;
        if (posID != PlayerPosID.InvalidPos)
        {
            int nDataIndex;
            var battlePlayerData = BattlePlayerDataExtension.Add(BattleData.Instance.playerData, action.targetPlayer, posID, out nDataIndex);
            if (battlePlayerData != null)
            {
                BattleMain.Instance.playerSet.playerScript[posID.x, posID.y].battlePlayerData = battlePlayerData;
                var playerPiece = BattleMain.Instance.playerSet.playerScript[posID.x, posID.y] as PlayerPiece;
                playerPiece.FaceChangeEffect();
                var nDeadIndex = Array.FindIndex(BattleData.Instance.deadPlayerData, (BattlePlayerData x) => x != null && x.playerData.uniqueID == battlePlayerData.playerData.uniqueID);
                if (nDeadIndex >= 0)
                {
                    BattleData.Instance.deadPlayerData[nDeadIndex] = null;
                }
                if (GameWorkData.Instance.battleEvaluation.deadPlayerUIDs.Contains(battlePlayerData.playerData.uniqueID))
                {
                    GameWorkData.Instance.battleEvaluation.deadPlayerUIDs.Remove(battlePlayerData.playerData.uniqueID);
                }
            }
        }
        else
        {
            var nSubIndex = Array.FindIndex(BattleData.Instance.subPlayerData, (BattlePlayerData x) => x != null && x.playerData.uniqueID == action.targetPlayer.playerData.uniqueID);
            if (nSubIndex < 0)
            {
                for (var i = 0; i < BattleData.Instance.subPlayerData.Length; i++)
                {
                    if (BattleData.Instance.subPlayerData[i] == null)
                    {
                        BattleData.Instance.subPlayerData[i] = action.targetPlayer;
                        BattleData.Instance.subPlayerData[i].posID = PlayerPosID.InvalidPos;
                        BattleMain.Instance.UpdateSubPlayerNum();
                        var nDeadIndex = Array.FindIndex(BattleData.Instance.deadPlayerData, (BattlePlayerData x) => x != null && x.playerData.uniqueID == action.targetPlayer.playerData.uniqueID);
                        if (nDeadIndex >= 0)
                        {
                            BattleData.Instance.deadPlayerData[nDeadIndex] = null;
                        }
                        if (GameWorkData.Instance.battleEvaluation.deadPlayerUIDs.Contains(action.targetPlayer.playerData.uniqueID))
                        {
                            GameWorkData.Instance.battleEvaluation.deadPlayerUIDs.Remove(action.targetPlayer.playerData.uniqueID);
                        }
                        break;
                    }
                }
            }
        }
        yield return StartCoroutine(GameFuncs.WaitForSeconds(0.5f));
    }

    /// <summary>
    /// Builds the cut-in for a skill. A player gets its face, plus the skill-name image (or text
    /// when no image exists), or a chain-count text when isSkill is false; the back effect is
    /// chosen from the skill type on the player's line. The war god gets its face and optional item
    /// icon in the war-god effect. It waits until the cut-in finishes. Enemies get no cut-in.
    /// </summary>
    private IEnumerator BattleEffectDisp_Skill(BattleTurnResultAction.ActionRoot action, bool isSkill = true, int nCombo = -1)
    {
        var actor = GetActorData(action.actor);
        GameObject objFace = null;
        GameObject objName = null;
        GameObject objItem = null;
        var effectType = SkillUse_Effect.None;
        if (actor is BattlePlayerData)
        {
            var reader = FaceReader.Instance.Get((actor as BattlePlayerData).playerData.nFaceID);
            if (!reader.isFinish)
            {
                yield return StartCoroutine(FaceReader.WaitForReadEnd(reader));
            }
            objFace = new GameObject("Face");
            var spriteRenderer = objFace.AddSpriteRenderer();
            spriteRenderer.sprite = reader.resource;
            objName = new GameObject("Name");
            if (isSkill)
            {
                var isCreateSprite = false;
                if ((actor as BattlePlayerData).playerData.skill.nameStillID > 0)
                {
                    var reader2 = SkillNameReader.Instance.Get((actor as BattlePlayerData).playerData.skill.nameStillID);
                    if (!reader2.isFinish)
                    {
                        yield return StartCoroutine(SkillNameReader.WaitForReadEnd(reader2));
                    }
                    if (reader2.resource != null)
                    {
                        var spriteRenderer2 = objName.AddSpriteRenderer();
                        spriteRenderer2.sprite = reader2.resource;
                        isCreateSprite = true;
                    }
                }
                if (!isCreateSprite)
                {
                    // Text fallback when the skill has no name image or the image failed to load;
                    // it is scaled by 3.5.
                    var ktuiDrawFont = objName.AddTextComponect(string.Empty);
                    objName.transform.localScale = new Vector3(3.5f, 3.5f, 1f);
                    ktuiDrawFont.Text = (actor as BattlePlayerData).playerData.skill.name;
                }
            }
            else
            {
                var ktuiDrawFont2 = objName.AddTextComponect(string.Empty);
                objName.transform.localScale = new Vector3(3.5f, 3.5f, 1f);
                // With isSkill false, the localized chain text is formatted with nCombo.
                ktuiDrawFont2.Text = string.Format("{0}連鎖！".Localize(), nCombo);
            }
            var skill = (actor as BattlePlayerData).playerData.skill;
            var posID = (actor as BattlePlayerData).posID;
            // Heal skills use the heal back effect, support and charge skills the support one, and
            // everything else the attack one.
            switch (skill.GetSkillType(posID.line))
            {
                case PlayerSkillType.Heal:
                    effectType = SkillUse_Effect.Heal;
                    break;
                case PlayerSkillType.Support:
                case PlayerSkillType.Charge:
                    effectType = SkillUse_Effect.Support;
                    break;
                default:
                    effectType = SkillUse_Effect.Attack;
                    break;
            }
        }
        else
        {
            if (!(actor is BattleEnemyData))
            {
                if (action.actor.isWarGod)
                {
                    var wgd = ConstData.Instance.warGodData[action.actor.nActorID];
                    var reader = FaceReader.Instance.GetWarGod(wgd.nImageID);
                    if (!reader.isFinish)
                    {
                        yield return StartCoroutine(FaceReader.WaitForReadEnd(reader));
                    }
                    objFace = new GameObject("Face");
                    objFace.transform.localScale = new Vector3(0.99f, 0.99f, 1f);
                    var spriteRenderer = objFace.AddSpriteRenderer();
                    spriteRenderer.sprite = reader.resource;
                    if (wgd.nEffectIcon > 0)
                    {
                        var readerItem = ItemIconReader.Instance.Get(wgd.nEffectIcon);
                        if (!readerItem.isFinish)
                        {
                            yield return StartCoroutine(ItemIconReader.WaitForReadEnd(readerItem));
                        }
                        objItem = new GameObject("Item");
                        objItem.transform.localScale = new Vector3(0.99f, 0.99f, 1f);
                        var spriteRenderer2 = objItem.AddSpriteRenderer();
                        spriteRenderer2.sprite = readerItem.resource;
                    }
                }
            }
        }
        if (action.actor.isWarGod)
        {
            var objEffectWG = Instantiate(effectWarGod) as GameObject;
            objEffectWG.transform.parent = base.transform;
            objEffectWG.transform.localPosition = BattleMain.Instance.GetEffectPos(BattleMain.SpriteStudioPos.ScreenCenter);
            objEffectWG.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
            var scriptWG = objEffectWG.AddComponent<EffectSpriteStudio>();
            scriptWG.nSortingLayerOffset = 100;
            if (objFace != null)
            {
                var addFace = new EffectSpriteStudio.AddObject("card_img", objFace);
                addFace.nLayerOrderOffset = 0;
                scriptWG.Add(addFace);
            }
            if (objItem != null)
            {
                var addItem = new EffectSpriteStudio.AddObject("dummy_ball", objItem);
                addItem.nLayerOrderOffset = 1;
                scriptWG.Add(addItem);
            }
            objEffectWG.SetLayerChildAll(base.gameObject);
            SoundManager.Instance.PlaySE(SE_ID.Battle_GunshinKourin);
            var statusWG = scriptWG.GetStatus();
            while (!statusWG.isFinish)
            {
                yield return null;
            }
        }
        else if (effectType != SkillUse_Effect.None)
        {
            var objEffectB = Instantiate(effectSkillUseBack[(int)effectType]) as GameObject;
            objEffectB.transform.parent = transform;
            objEffectB.transform.localPosition = BattleMain.Instance.GetEffectPos(BattleMain.SpriteStudioPos.PlayerCenter);
            objEffectB.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
            var scriptB = objEffectB.AddComponent<EffectSpriteStudio>();
            scriptB.nSortingLayerOffset = 100;
            if (objFace != null)
            {
                scriptB.Add(new EffectSpriteStudio.AddObject("skill_general", objFace));
            }
            objEffectB.SetLayerChildAll(base.gameObject);
            var objEffectF = Instantiate(effectSkillUseFront) as GameObject;
            objEffectF.transform.parent = transform;
            objEffectF.transform.localPosition = BattleMain.Instance.GetEffectPos(BattleMain.SpriteStudioPos.PlayerCenter);
            objEffectF.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
            var scriptF = objEffectF.AddComponent<EffectSpriteStudio>();
            scriptF.nSortingLayerOffset = 110;
            if (objName != null)
            {
                // The name object is duplicated because each of the two overlay parts needs its
                // own object.
                var objNameCopy = Instantiate(objName) as GameObject;
                scriptF.Add(new EffectSpriteStudio.AddObject("dummy_skill_name", objName));
                scriptF.Add(new EffectSpriteStudio.AddObject("dummy_skill_name_1", objNameCopy));
            }
            objEffectF.SetLayerChildAll(base.gameObject);
            SoundManager.Instance.PlaySE(SE_ID.Battle_SkillDischarge);
            var statusB = scriptB.GetStatus();
            var statusF = scriptF.GetStatus();
            // Waits until both the back and the front layers have finished.
            while (!statusB.isFinish || !statusF.isFinish)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Shows floating text at the top of the actor after the staggered delay from
    /// GetEffectStringDelay, which spaces popups 0.5 s apart. Callers start it without waiting, so
    /// their own timing is unaffected.
    /// </summary>
    private IEnumerator BattleEffectDisp_SupprotResult(ActorID actor, string text, Color color)
    {
        var fDelay = GetEffectStringDelay(actor, 0.5f);
        if (fDelay > 0f)
        {
            yield return StartCoroutine(GameFuncs.WaitForSeconds(fDelay));
        }
        var pos = GetActorPos(actor, 0.5f, 0f);
        var effectObj = Instantiate(effectSupport, pos, Quaternion.identity) as GameObject;
        effectObj.transform.parent = transform;
        effectObj.SetLayerChildAll(base.gameObject);
        var script = effectObj.GetComponent<BattleEffect_SupportResult>();
        script.textObject.ChangeText(text);
        if (script.textObjectShadow != null)
        {
            script.textObjectShadow.ChangeText(text);
        }
        script.textObject.SetObjectColor(color);
    }

    /// <summary>
    /// Weapon cut-in over the enemy side. The player's face, the weapon frame and the job icon are
    /// overlaid with the same position and rotation flags. The enemy fade stays on for the cut-in's
    /// full length.
    /// </summary>
    private IEnumerator BattleEffectDisp_WeaponUse(BattlePlayerData player)
    {
        Sprite spriteFace = null;
        if (player != null)
        {
            var reader = FaceReader.Instance.Get(player.playerData.nFaceID);
            if (!reader.isFinish)
            {
                yield return StartCoroutine(FaceReader.WaitForReadEnd(reader));
            }
            spriteFace = reader.resource;
        }
        SoundManager.Instance.PlaySE(SE_ID.Battle_WeaponDischarge);
        var obj = Instantiate(effectWeaponUse) as GameObject;
        obj.transform.parent = transform;
        obj.transform.localPosition = BattleMain.Instance.GetEffectPos(BattleMain.SpriteStudioPos.EnemyCenter);
        obj.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
        var script = obj.AddComponent<EffectSpriteStudio>();
        if (spriteFace != null)
        {
            script.Add(new EffectSpriteStudio.AddObject("stl_face_0000", spriteFace.CreateGameObject("Face"), EffectSpriteStudio.AddObject.AddType.None, EffectSpriteStudioParts_Base.Flags.PositionTreatIgnore | EffectSpriteStudioParts_Base.Flags.PositionYTreatEveryFrame | EffectSpriteStudioParts_Base.Flags.RotationTreatIgnore));
        }
        script.Add(new EffectSpriteStudio.AddObject("ss_face_frame", spriteWeaponFrame.CreateGameObject("Frame"), EffectSpriteStudio.AddObject.AddType.None, EffectSpriteStudioParts_Base.Flags.PositionTreatIgnore | EffectSpriteStudioParts_Base.Flags.PositionYTreatEveryFrame | EffectSpriteStudioParts_Base.Flags.RotationTreatIgnore));
        if (player != null)
        {
            script.Add(new EffectSpriteStudio.AddObject("ui_battle_unit_icon_job_mil", SpriteCorrecter.GetJobIcon(player.playerData.job.nIconID, false).CreateGameObject("JobIcon"), EffectSpriteStudio.AddObject.AddType.None, EffectSpriteStudioParts_Base.Flags.PositionTreatIgnore | EffectSpriteStudioParts_Base.Flags.PositionYTreatEveryFrame | EffectSpriteStudioParts_Base.Flags.RotationTreatIgnore));
        }
        obj.SetLayerChildAll(base.gameObject);
        BattleMain.Instance.enemyFade.isFade = true;
        yield return StartCoroutine(script.GetStatus().WaitEnd());
        BattleMain.Instance.enemyFade.isFade = false;
    }

    /// <summary>
    /// Starts one lock-on marker per target, 0.2 s apart, and returns the trigger whose on2 ends
    /// every marker. Only the first marker started, for the last target with the longest delay,
    /// holds triggerWait, so the caller resumes after every marker has appeared. Example with 3
    /// targets: delays 0.4, 0.2 and 0, and the 0.4 marker releases the caller. With no targets,
    /// triggerWait is raised at once.
    /// </summary>
    private PlayEffectTrigger BattleEffectDisp_WeaponLockon(BattleTurnResultAction.ActionRoot action, PlayEffectTrigger triggerWait)
    {
        var playEffectTrigger = new PlayEffectTrigger();
        var actorTarget = action.GetTargetActors(EffectSequenceOne.TargetType.All);
        if (actorTarget != null && actorTarget.Length > 0)
        {
            for (var i = actorTarget.Length - 1; i > -1; i--)
            {
                var actorID = actorTarget[i];
                StartCoroutine(BattleEffectDisp_WeaponLockonOne(actorID, playEffectTrigger, triggerWait, (float)i * 0.2f));
                triggerWait = null;
            }
        }
        else
        {
            triggerWait.on = true;
        }
        return playEffectTrigger;
    }

    /// <summary>
    /// After its delay, it plays the lock sound and places a marker at the target's position
    /// converted into the enemy set's space, at depth 80. Once the marker loops it releases
    /// triggerWait, and when trigger.on2 is raised it plays the end animation.
    /// </summary>
    private IEnumerator BattleEffectDisp_WeaponLockonOne(ActorID actorID, PlayEffectTrigger trigger, PlayEffectTrigger triggerWait, float fDelay)
    {
        if (fDelay > 0.001f)
        {
            yield return StartCoroutine(GameFuncs.WaitForSeconds(fDelay));
        }
        SoundManager.Instance.PlaySE(seWeaponLockon);
        var enemyPos = GetActorPos(actorID);
        enemyPos = BattleMain.Instance.enemySet.ConvPos(this, enemyPos);
        var objLock = Instantiate(prefabWeaponLockon_2) as GameObject;
        objLock.transform.parent = BattleMain.Instance.enemySet.transform;
        objLock.transform.localPosition = new Vector3(enemyPos.x, enemyPos.y, 80f);
        objLock.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
        // Reparenting keeps the world position set under the enemy set, so the marker stays where
        // it was placed.
        objLock.transform.parent = BattleMain.Instance.enemySet.objParent.transform;
        var animeLock = objLock.AddComponent<EffectSpriteStudio>();
        animeLock.nSortingLayerOffset = 110;
        while (!animeLock.isLooping)
        {
            yield return null;
        }
        if (triggerWait != null)
        {
            triggerWait.on = true;
        }
        while (!trigger.on2)
        {
            yield return null;
        }
        animeLock.Play(EffectSpriteStudio.AnimationType.End);
    }

    /// <summary>
    /// Loads the weapon icon and, for a positive icon ID, the weapon-name image through the icon
    /// kind table. It then plays the back and front weapon effects at the player centre and waits
    /// for the back one only.
    /// </summary>
    private IEnumerator BattleEffectDisp_WeaponUse2(BattlePlayerData player)
    {
        Sprite spriteWeapon = null;
        Sprite spriteWeaponName = null;
        if (player != null && player.weapon != null && player.weapon.weapon != null)
        {
            var readerItem = ItemIconReader.Instance.Get(player.weapon.weapon.nIcon);
            if (!readerItem.isFinish)
            {
                yield return StartCoroutine(ItemIconReader.WaitForReadEnd(readerItem));
            }
            spriteWeapon = readerItem.resource;
            if (player.weapon.weapon.nIcon > 0)
            {
                var icon = ConstData.Instance.itemIconKind[player.weapon.weapon.nIcon];
                var readerWeaponName = WeaponNameReader.Instance.Get(icon.nItemIconKindID);
                if (!readerWeaponName.isFinish)
                {
                    yield return StartCoroutine(WeaponNameReader.WaitForReadEnd(readerWeaponName));
                }
                spriteWeaponName = readerWeaponName.resource;
            }
        }
        var obj = Instantiate(prefabWeaponEffectBack) as GameObject;
        obj.transform.parent = base.transform;
        obj.transform.localPosition = BattleMain.Instance.GetEffectPos(BattleMain.SpriteStudioPos.PlayerCenter);
        obj.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
        var script = obj.AddComponent<EffectSpriteStudio>();
        if (spriteWeapon != null)
        {
            script.Add(new EffectSpriteStudio.AddObject("skill_general", spriteWeapon.CreateGameObject("Weapon")));
        }
        SoundManager.Instance.PlaySE(SE_ID.Battle_SkillDischarge);
        obj.SetLayerChildAll(base.gameObject);
        var objF = Instantiate(prefabWeaponEffectFront) as GameObject;
        objF.transform.parent = transform;
        objF.transform.localPosition = BattleMain.Instance.GetEffectPos(BattleMain.SpriteStudioPos.PlayerCenter);
        objF.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
        var scriptF = objF.AddComponent<EffectSpriteStudio>();
        if (spriteWeaponName != null)
        {
            scriptF.Add(new EffectSpriteStudio.AddObject("ui_battle_skillname_0000", spriteWeaponName.CreateGameObject("WeaponName")));
        }
        scriptF.nSortingLayerOffset = 10;
        objF.SetLayerChildAll(base.gameObject);
        yield return StartCoroutine(script.GetStatus().WaitEnd());
    }

    /// <summary>
    /// Loads the joining player's face and creates a frame effect and a face effect with the
    /// localized join text. Both are held on one ReadySync so they start together. Status then
    /// follows the sequence described on MemberChangeEffectOne_Status.
    /// </summary>
    public IEnumerator MemberChangeEffectOne(BattlePlayerData player, MemberChangeEffectOne_Status status)
    {
        status.status = MemberChangeEffectOne_Status.Status.Playing;
        var reader = FaceReader.Instance.Get(player.playerData.nFaceID, false);
        while (!reader.isFinish)
        {
            yield return null;
        }
        var syncSS = new EffectSpriteStudio.ReadySync();
        syncSS.Pause();
        EffectSpriteStudio scriptFrame = null;
        var objFrame = Instantiate(effectSubMemberChangeFrame) as GameObject;
        objFrame.transform.parent = transform;
        objFrame.transform.localPosition = BattleMain.Instance.GetEffectPos(BattleMain.SpriteStudioPos.ScreenCenter, 100f);
        objFrame.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
        scriptFrame = objFrame.AddComponent<EffectSpriteStudio>();
        objFrame.SetLayerChildAll(base.gameObject);
        scriptFrame.isWaitShuriken = false;
        scriptFrame.nSortingLayerOffset = 10;
        scriptFrame.SetReadySync(syncSS);
        var ssStatus = scriptFrame.GetStatus();
        EffectSpriteStudio scriptFace = null;
        var objFace = Instantiate(effectSubMemberChangeFace) as GameObject;
        objFace.transform.parent = transform;
        objFace.transform.localPosition = BattleMain.Instance.GetEffectPos(BattleMain.SpriteStudioPos.ScreenCenter, 100f);
        objFace.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
        scriptFace = objFace.AddComponent<EffectSpriteStudio>();
        objFace.SetLayerChildAll(base.gameObject);
        scriptFace.nSortingLayerOffset = 0;
        scriptFace.isWaitShuriken = false;
        scriptFace.Add(new EffectSpriteStudio.AddObject("chara", reader.resource.CreateGameObject("Face")));
        var objText = Instantiate(prefabSubMemberChangeText) as GameObject;
        objText.ChangeText(string.Format("{0}が\n救援に駆けつけた！".Localize(), player.playerData.name));
        scriptFace.Add(new EffectSpriteStudio.AddObject("text_dummy", objText));
        scriptFace.SetReadySync(syncSS);
        // Both effects are registered on syncSS; once Wait returns, unpausing starts them
        // together.
        yield return syncSS.Wait();
        syncSS.Pause(false);
        SoundManager.Instance.PlaySE(SE_ID.Battle_GeneralChange);
        while (!scriptFrame.isLooping)
        {
            yield return null;
        }
        status.status = MemberChangeEffectOne_Status.Status.Looping;
        // Holds the looping frame until the caller calls FinishLoop.
        while (status.status == MemberChangeEffectOne_Status.Status.Looping)
        {
            yield return null;
        }
        status.status = MemberChangeEffectOne_Status.Status.Ending;
        scriptFrame.Play(EffectSpriteStudio.AnimationType.End);
        if (ssStatus != null)
        {
            yield return StartCoroutine(ssStatus.WaitEnd());
        }
        status.status = MemberChangeEffectOne_Status.Status.Finish;
    }

    /// <summary>
    /// Formation combo cut-in. It rejects kinds outside 1 to effectFormationCombo.Length − 1 and
    /// loads faces for valid positions, keyed face0, face1 and so on by list index. It then starts
    /// a white fade and layers background, faces and top effect, synced to start together. One or
    /// two sliding texts show the bonus, and after the top effect ends the BattleMain display flag
    /// is cleared.
    /// </summary>
    private IEnumerator BattleEffectDisp_FormationCombo(FormationCombo eFormationCombo, int nFormationComboEffect, PlayerPosID[] posIDList)
    {
        if ((int)eFormationCombo >= effectFormationCombo.Length || (byte)eFormationCombo < 1)
        {
            yield break;
        }
        var multiAsync = new ResourceReadAsyncMulti();
        for (var i = 0; i < posIDList.Length; i++)
        {
            if (posIDList[i].isValid())
            {
                var battlePlayerData = BattleData.Instance.playerData.GetPlayerFromPos(posIDList[i].x, posIDList[i].y, true);
                if (battlePlayerData != null)
                {
                    multiAsync.Add(string.Format("face{0}", i), FaceReader.Instance.Get(battlePlayerData.playerData.nFaceID));
                }
            }
        }
        if (!multiAsync.isFinish)
        {
            yield return StartCoroutine(multiAsync.WaitForReadEnd());
        }
        var syncSS = new EffectSpriteStudio.ReadySync();
        syncSS.Pause();
        CreateAnimeSprite("Fade", SpriteCorrecter.Find("White"), new Vector3(0f, 0f, 15f), "COL:0:0,A:0:0,A:0.3:0.6,A:1.4:0.6,A:1.7:0,S:0:10000");
        EffectSpriteStudio scriptBG = null;
        var objBG = Instantiate(effectFormationComboBG[(byte)eFormationCombo]) as GameObject;
        objBG.transform.parent = transform;
        objBG.transform.localPosition = BattleMain.Instance.GetEffectPos(BattleMain.SpriteStudioPos.ScreenCenter, 100f);
        objBG.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
        scriptBG = objBG.AddComponent<EffectSpriteStudio>();
        objBG.SetLayerChildAll(base.gameObject);
        scriptBG.isWaitShuriken = false;
        scriptBG.nSortingLayerOffset = 0;
        scriptBG.SetReadySync(syncSS);
        EffectSpriteStudio scriptFace = null;
        var objFace = Instantiate(effectFormationComboFace[(byte)eFormationCombo]) as GameObject;
        objFace.transform.parent = transform;
        objFace.transform.localPosition = BattleMain.Instance.GetEffectPos(BattleMain.SpriteStudioPos.ScreenCenter, 100f);
        objFace.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
        scriptFace = objFace.AddComponent<EffectSpriteStudio>();
        objFace.SetLayerChildAll(base.gameObject);
        scriptFace.nSortingLayerOffset = 10;
        scriptFace.isWaitShuriken = false;
        for (var i = 0; i < posIDList.Length; i++)
        {
            var key = string.Format("face{0}", i);
            // Positions that were invalid or had no player were never loaded, so they get no face
            // overlay.
            if (multiAsync.isContain(key))
            {
                var sprite = multiAsync.GetResource(key) as Sprite;
                if (sprite != null)
                {
                    scriptFace.Add(new EffectSpriteStudio.AddObject(szFormationComboFaceSSOverlayList[i], sprite.CreateGameObject("Face")));
                }
            }
        }
        scriptFace.SetReadySync(syncSS);
        EffectSpriteStudio scriptTop = null;
        var objTop = Instantiate(effectFormationCombo[(byte)eFormationCombo]) as GameObject;
        objTop.transform.parent = transform;
        objTop.transform.localPosition = BattleMain.Instance.GetEffectPos(BattleMain.SpriteStudioPos.ScreenCenter, 100f);
        objTop.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
        scriptTop = objTop.AddComponent<EffectSpriteStudio>();
        objTop.SetLayerChildAll(base.gameObject);
        scriptTop.isWaitShuriken = false;
        scriptTop.nSortingLayerOffset = 20;
        scriptTop.SetReadySync(syncSS);
        yield return syncSS.Wait();
        syncSS.Pause(false);
        var strAdd = new string[8];
        var nStrAdd = 0;
        var fStart = 0f;
        var fEnd = 0.45f;
        var fStart2 = 2.5f;
        var fEnd2 = 2.5f;
        float fY = 0;
        switch (eFormationCombo)
        {
            case FormationCombo.Column:
                // Damage-up values are only floored at 0; the other bonuses are clamped to the
                // range 0 to 100.
                strAdd[nStrAdd++] = string.Format("ダメージ {0}%UP!".Localize(), Mathf.Max(nFormationComboEffect, 0));
                fY = 0.7f;
                break;
            case FormationCombo.Row:
                strAdd[nStrAdd++] = string.Format("被ダメージ {0}%DOWN!".Localize(), GameMath.MinMax(nFormationComboEffect, 0, 100));
                fY = 0.7f;
                break;
            case FormationCombo.Slanting:
                strAdd[nStrAdd++] = string.Format("麻痺 {0}%!".Localize(), GameMath.MinMax(nFormationComboEffect, 0, 100));
                fY = 0.7f;
                break;
            case FormationCombo.Square:
                strAdd[nStrAdd++] = string.Format("被ダメージ {0}%DOWN!".Localize(), GameMath.MinMax(nFormationComboEffect, 0, 100));
                strAdd[nStrAdd++] = string.Format("ダメージ {0}%UP!".Localize(), Mathf.Max(nFormationComboEffect, 0));
                fY = 1.8f;
                break;
            case FormationCombo.Circle:
                strAdd[nStrAdd++] = string.Format("麻痺 {0}%!".Localize(), GameMath.MinMax(nFormationComboEffect, 0, 100));
                fY = 1.8f;
                break;
        }
        var fDelay = 0f;
        // Texts are staggered by 0.5 / (count + 2): one line gives about 0.167 s and two lines
        // give 0.125 s. Each later line sits 0.5 lower.
        var fDelayOne = 0.5f / (nStrAdd + 2);
        for (var j = 0; j < nStrAdd; j++)
        {
            var animationCutin = CreateCutinText("ComboEffect", strAdd[j], new Vector3(1.1f, fY, 5f), null);
            animationCutin.transform.parent = objFormationComboEffectParent.transform;
            animationCutin.GetComponent<Renderer>().sortingOrder += 20;
            animationCutin.transform.localEulerAngles = Vector3.zero;
            animationCutin.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
            animationCutin.timeDelay = fStart + fDelay;
            animationCutin.timeFadeIn = fEnd - fStart;
            // The hold time shrinks by the line's delay, so every line ends at 2.5 s. Fade-out
            // length is 0 because both end values are 2.5.
            animationCutin.timeStop = fStart2 - fEnd - fDelay * 1f;
            animationCutin.timeFadeOut = fEnd2 - fStart2;
            animationCutin.isRight2Left = true;
            fDelay += fDelayOne;
            fY -= 0.5f;
        }
        SoundManager.Instance.PlaySE(SE_ID.Battle_FormationCombo);
        if (scriptTop != null)
        {
            yield return StartCoroutine(scriptTop.GetStatus().WaitEnd());
        }
        BattleMain.Instance.isFormationComboEffectDisp = false;
    }

    /// <summary>
    /// Creates framed text under the combo parent on this manager's sorting layer, 30 orders above
    /// its renderer. The renderer starts hidden and an AnimationCutin is attached, using spriteTime
    /// when one is given.
    /// </summary>
    private AnimationCutin CreateCutinText(string name, string text, Vector3 pos, AnimationTime spriteTime = null)
    {
        var obj = new GameObject(name);
        var ktuiDrawFont = obj.AddTextComponect(text);
        ktuiDrawFont.fFrameSize = 2f;
        ktuiDrawFont.cTextFrameColor = new Color(0.9137255f, 0.05490196f, 0.05490196f, 1f);
        ktuiDrawFont.cTextColor = new Color(1f, 0.99607843f, 0.6745098f, 1f);
        obj.transform.parent = objFormationComboEffectParent.transform;
        obj.layer = base.gameObject.layer;
        obj.GetComponent<Renderer>().enabled = false;
        obj.GetComponent<Renderer>().sortingLayerID = GetComponent<Renderer>().sortingLayerID;
        obj.GetComponent<Renderer>().sortingOrder = GetComponent<Renderer>().sortingOrder + 30;
        obj.transform.localPosition = pos;
        var animationCutin = obj.AddComponent<AnimationCutin>();
        if (spriteTime != null)
        {
            animationCutin.animationTime = spriteTime;
        }
        ktuiDrawFont.GetComponent<Renderer>().enabled = false;
        return animationCutin;
    }

    /// <summary>
    /// Adds charge to the actor and starts its popup without waiting; it always takes 0.5 s.
    /// </summary>
    private IEnumerator BattleEffectDisp_ActionCharge(ActorID actor, BattleTurnResultAction.ActionCharge action)
    {
        var actorData = GetActorData(actor);
        if (actorData != null)
        {
            actorData.Charge(action.nCharge);
            StartCoroutine(BattleEffectDisp_SupprotResult(actor, "溜め!!".Localize(), new Color(1f, 0.5f, 0.1f, 1f)));
        }
        yield return StartCoroutine(GameFuncs.WaitForSeconds(0.5f));
    }

    /// <summary>
    /// For each target in this instance, applies attack support, adds weapon wait (zeroed after
    /// use) and queues a popup. It then takes 0.5 s.
    /// </summary>
    private IEnumerator BattleEffectDisp_ActionAttackSupport(BattleTurnResultAction.ActionAttackSupport action, EffectActorData effectWork)
    {
        for (var n = 0; n < action.attackSupport.Length; n++)
        {
            if (effectWork != null && effectWork.GetDataIndex(action.attackSupport[n].actor) < 0)
            {
                continue;
            }
            var actorData = GetActorData(action.attackSupport[n].actor);
            if (actorData != null)
            {
                actorData.AttackSupport(action.attackSupport[n].nAttackSupport);
                actorData.AddWeaponWait(action.attackSupport[n].weaponWaitAdd);
                action.attackSupport[n].weaponWaitAdd = 0;
                StartCoroutine(BattleEffectDisp_SupprotResult(action.attackSupport[n].actor, string.Format("攻▲{0}％".Localize(), action.attackSupport[n].nAttackSupport), new Color(1f, 0.5f, 0.1f, 1f)));
            }
        }
        yield return StartCoroutine(GameFuncs.WaitForSeconds(0.5f));
    }

    /// <summary>
    /// Defence version of the support handler, with the same skip, weapon-wait and popup rules.
    /// </summary>
    private IEnumerator BattleEffectDisp_ActionDeffenceSupport(BattleTurnResultAction.ActionDeffenceSupport action, EffectActorData effectWork)
    {
        for (var n = 0; n < action.deffenceSupport.Length; n++)
        {
            if (effectWork != null && effectWork.GetDataIndex(action.deffenceSupport[n].actor) < 0)
            {
                continue;
            }
            var actorData = GetActorData(action.deffenceSupport[n].actor);
            if (actorData != null)
            {
                actorData.DeffenceSupport(action.deffenceSupport[n].nDeffenceSupport);
                actorData.AddWeaponWait(action.deffenceSupport[n].weaponWaitAdd);
                action.deffenceSupport[n].weaponWaitAdd = 0;
                StartCoroutine(BattleEffectDisp_SupprotResult(action.deffenceSupport[n].actor, string.Format("防▲{0}％".Localize(), action.deffenceSupport[n].nDeffenceSupport), new Color(0.1f, 1f, 0.5f, 1f)));
            }
        }
        yield return StartCoroutine(GameFuncs.WaitForSeconds(0.5f));
    }

    /// <summary>
    /// Applies both supports. The two popups go through the string delay, so the defence text
    /// appears 0.5 s after the attack text.
    /// </summary>
    private IEnumerator BattleEffectDisp_ActionBothSupport(BattleTurnResultAction.ActionBothSupport action, EffectActorData effectWork)
    {
        for (var n = 0; n < action.bothSupport.Length; n++)
        {
            if (effectWork != null && effectWork.GetDataIndex(action.bothSupport[n].actor) < 0)
            {
                continue;
            }
            var actorData = GetActorData(action.bothSupport[n].actor);
            if (actorData != null)
            {
                actorData.AttackSupport(action.bothSupport[n].nAttackSupport);
                actorData.DeffenceSupport(action.bothSupport[n].nDeffenceSupport);
                actorData.AddWeaponWait(action.bothSupport[n].weaponWaitAdd);
                action.bothSupport[n].weaponWaitAdd = 0;
                StartCoroutine(BattleEffectDisp_SupprotResult(action.bothSupport[n].actor, string.Format("攻▲{0}％".Localize(), action.bothSupport[n].nAttackSupport), new Color(1f, 0.5f, 0.1f, 1f)));
                StartCoroutine(BattleEffectDisp_SupprotResult(action.bothSupport[n].actor, string.Format("防▲{0}％".Localize(), action.bothSupport[n].nDeffenceSupport), new Color(0.1f, 1f, 0.5f, 1f)));
            }
        }
        yield return StartCoroutine(GameFuncs.WaitForSeconds(0.5f));
    }

    /// <summary>
    /// Applies cover, showing the defence popup text and colour with the cover value.
    /// </summary>
    private IEnumerator BattleEffectDisp_ActionCover(BattleTurnResultAction.ActionCover action, EffectActorData effectWork)
    {
        for (var n = 0; n < action.cover.Length; n++)
        {
            if (effectWork != null && effectWork.GetDataIndex(action.cover[n].actor) < 0)
            {
                continue;
            }
            var actorData = GetActorData(action.cover[n].actor);
            if (actorData != null)
            {
                actorData.Cover(action.cover[n].nCover);
                actorData.AddWeaponWait(action.cover[n].weaponWaitAdd);
                action.cover[n].weaponWaitAdd = 0;
                StartCoroutine(BattleEffectDisp_SupprotResult(action.cover[n].actor, string.Format("防▲{0}％".Localize(), action.cover[n].nCover), new Color(0.1f, 1f, 0.5f, 1f)));
            }
        }
        yield return StartCoroutine(GameFuncs.WaitForSeconds(0.5f));
    }

    /// <summary>
    /// Waits 0.5 s before applying the weakening, so the change lands after the hit; no popup is
    /// shown.
    /// </summary>
    private IEnumerator BattleEffectDisp_ActionAttackWeakening(BattleTurnResultAction.ActionAttackWeakening action, EffectActorData effectWork)
    {
        yield return StartCoroutine(GameFuncs.WaitForSeconds(0.5f));
        for (var n = 0; n < action.attackWeakening.Length; n++)
        {
            if (effectWork != null && effectWork.GetDataIndex(action.attackWeakening[n].actor) < 0)
            {
                continue;
            }
            var actorData = GetActorData(action.attackWeakening[n].actor);
            if (actorData != null)
            {
                actorData.AttackWeakening(action.attackWeakening[n].nAttackWeakening);
            }
        }
    }

    private IEnumerator BattleEffectDisp_ActionDeffenceWeakening(BattleTurnResultAction.ActionDeffenceWeakening action, EffectActorData effectWork)
    {
        yield return StartCoroutine(GameFuncs.WaitForSeconds(0.5f));
        for (var n = 0; n < action.deffenceWeakening.Length; n++)
        {
            if (effectWork != null && effectWork.GetDataIndex(action.deffenceWeakening[n].actor) < 0)
            {
                continue;
            }
            var actorData = GetActorData(action.deffenceWeakening[n].actor);
            if (actorData != null)
            {
                actorData.DeffenceWeakening(action.deffenceWeakening[n].nDeffenceWeakening);
            }
        }
    }

    private IEnumerator BattleEffectDisp_ActionBothWeakening(BattleTurnResultAction.ActionBothWeakening action, EffectActorData effectWork)
    {
        yield return StartCoroutine(GameFuncs.WaitForSeconds(0.5f));
        for (var n = 0; n < action.bothWeakening.Length; n++)
        {
            if (effectWork != null && effectWork.GetDataIndex(action.bothWeakening[n].actor) < 0)
            {
                continue;
            }
            var actorData = GetActorData(action.bothWeakening[n].actor);
            if (actorData != null)
            {
                actorData.AttackWeakening(action.bothWeakening[n].nAttackWeakening);
                actorData.DeffenceWeakening(action.bothWeakening[n].nDeffenceWeakening);
            }
        }
    }

    /// <summary>
    /// Paralyses only living targets. A paralysed enemy and every child part have their pending
    /// action reset.
    /// </summary>
    private IEnumerator BattleEffectDisp_ActionParalysis(BattleTurnResultAction.ActionParalysis action, EffectActorData effectWork)
    {
        yield return StartCoroutine(GameFuncs.WaitForSeconds(0.5f));
        for (var n = 0; n < action.paralysis.Length; n++)
        {
            if (effectWork != null && effectWork.GetDataIndex(action.paralysis[n].actor) < 0)
            {
                continue;
            }
            var actorData = GetActorData(action.paralysis[n].actor);
            if (actorData != null && actorData.isLiving)
            {
                actorData.SetParalysis();
                if (actorData is BattleEnemyData)
                {
                    var battleEnemyData = actorData as BattleEnemyData;
                    battleEnemyData.action.Reset();
                    if (battleEnemyData.child != null)
                    {
                        for (var i = 0; i < battleEnemyData.child.Length; i++)
                        {
                            battleEnemyData.child[i].action.Reset();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds special effects after a 0.5 s lead-in, used only when isEffect is set. AddSpecialEffect
    /// takes the entry by ref, so the popup switch reads the entry as it stands after the call.
    /// Debuff values are negated for display: param2 −15 shows as 15. Paralysing effects also reset
    /// the enemy's and its children's pending actions.
    /// </summary>
    private IEnumerator BattleEffectDisp_ActionAddEffect(BattleTurnResultAction.ActionRoot actionRoot, BattleTurnResultAction.ActionAddEffect action, EffectActorData effectWork)
    {
        if (action.isEffect)
        {
            yield return StartCoroutine(GameFuncs.WaitForSeconds(0.5f));
        }
        for (var n = 0; n < action.specialEffect.Length; n++)
        {
            if (effectWork != null && effectWork.GetDataIndex(action.specialEffect[n].actor) < 0)
            {
                continue;
            }
            var actorData = GetActorData(actionRoot.actor);
            var actorData2 = GetActorData(action.specialEffect[n].actor);
            if (actorData2 != null && actorData2.isLiving && action.specialEffect[n].effect != null && actorData2.AddSpecialEffect(ref action.specialEffect[n].effect, actorData, null))
            {
                string str = null;
                var color = Color.white;
                switch (action.specialEffect[n].effect.effect)
                {
                    case SpecialEffectType.AttackBuff:
                        str = string.Format("攻▲{0}％".Localize(), action.specialEffect[n].effect.param2);
                        color = new Color(1f, 0.5f, 0.1f, 1f);
                        break;
                    case SpecialEffectType.AttackDebuff:
                        str = string.Format("攻▼{0}％".Localize(), -action.specialEffect[n].effect.param2);
                        color = Color.red;
                        break;
                    case SpecialEffectType.DiffenceBuff:
                        str = string.Format("防▲{0}％".Localize(), action.specialEffect[n].effect.param2);
                        color = new Color(0.1f, 1f, 0.5f, 1f);
                        break;
                    case SpecialEffectType.DiffenceDebuff:
                        str = string.Format("防▼{0}％".Localize(), -action.specialEffect[n].effect.param2);
                        color = Color.red;
                        break;
                    case SpecialEffectType.SpeedBuff:
                        str = string.Format("速▲{0}％".Localize(), action.specialEffect[n].effect.param2);
                        color = new Color(0.313f, 0.596f, 0.972f, 1f);
                        break;
                    case SpecialEffectType.SpeedDebuff:
                        str = string.Format("速▼{0}％".Localize(), -action.specialEffect[n].effect.param2);
                        color = Color.red;
                        break;
                    case SpecialEffectType.ChargeBuff:
                        str = "溜め!!".Localize();
                        color = new Color(1f, 0.5f, 0.1f, 1f);
                        break;
                    case SpecialEffectType.AddEffectRegist:
                        break;
                    case SpecialEffectType.AddEffectRegistDown:
                        break;
                    case SpecialEffectType.AddIncreaseRaceDamage:
                        break;
                    case SpecialEffectType.AddDecreaseRaceDamage:
                        break;
                    case SpecialEffectType.AddIncreaseRaceDiffence:
                        break;
                    case SpecialEffectType.AddDecreaseRaceDiffence:
                        break;
                    case SpecialEffectType.AddIncreasePassiveDamage:
                        break;
                }
                if (str != null)
                {
                    StartCoroutine(BattleEffectDisp_SupprotResult(action.specialEffect[n].actor, str, color));
                }
                if (action.specialEffect[n].effect.effect.isParalysis() && actorData2 is BattleEnemyData)
                {
                    var battleEnemyData = actorData2 as BattleEnemyData;
                    battleEnemyData.action.Reset();
                    if (battleEnemyData.child != null)
                    {
                        for (var i = 0; i < battleEnemyData.child.Length; i++)
                        {
                            battleEnemyData.child[i].action.Reset();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes special effects from living targets in this instance and completes within the call,
    /// with no wait.
    /// </summary>
    private IEnumerator BattleEffectDisp_ActionRemoveEffect(BattleTurnResultAction.ActionRemoveEffect action, EffectActorData effectWork)
    {
        for (var i = 0; i < action.specialEffect.Length; i++)
        {
            if (effectWork != null && effectWork.GetDataIndex(action.specialEffect[i].actor) < 0)
            {
                continue;
            }
            var actorData = GetActorData(action.specialEffect[i].actor);
            if (actorData != null && actorData.isLiving && action.specialEffect[i].effectID != 0)
            {
                actorData.RemoveSpecialEffect(action.specialEffect[i].effectID, action.specialEffect[i].nTurn);
            }
        }
        yield break;
    }

    /// <summary>
    /// After 0.5 s, shows and applies each forced damage value to the targets in this instance,
    /// then waits for the last number animation.
    /// </summary>
    private IEnumerator BattleEffectDisp_ActionForceDestroy(BattleTurnResultAction.ActionForceDestroy action, EffectActorData effectWork)
    {
        yield return StartCoroutine(GameFuncs.WaitForSeconds(0.5f));
        var statusLast = (AnimationStatus)null;
        if (action != null && action.forceDestroy != null)
        {
            for (var n = 0; n < action.forceDestroy.Length; n++)
            {
                if (effectWork != null && effectWork.GetDataIndex(action.forceDestroy[n].actor) < 0)
                {
                    continue;
                }
                var actorObject = GetActorObject(action.forceDestroy[n].actor);
                if (actorObject != null)
                {
                    var animationDamage = actorObject.GetComponentInChildren<AnimationDamage>();
                    statusLast = animationDamage.Damage(action.forceDestroy[n].nDamage);
                }
                GetActorData(action.forceDestroy[n].actor).Damage(action.forceDestroy[n].nDamage);
            }
            if (statusLast != null)
            {
                yield return StartCoroutine(statusLast.WaitEnd());
            }
        }
    }

    /// <summary>
    /// After 0.5 s, shows and applies forced heals, with damage entries applied as negative heals.
    /// Zero values show no number but are still applied.
    /// </summary>
    private IEnumerator BattleEffectDisp_ActionForceHeal(BattleTurnResultAction.ActionForceHeal action, EffectActorData effectWork)
    {
        yield return StartCoroutine(GameFuncs.WaitForSeconds(0.5f));
        var statusLast = (AnimationStatus)null;
        for (var n = 0; n < action.forceHeal.Length; n++)
        {
            var nHeal = action.forceHeal[n].nHeal;
            if (effectWork != null && effectWork.GetDataIndex(action.forceHeal[n].actor) < 0)
            {
                continue;
            }
            var actorObject = GetActorObject(action.forceHeal[n].actor);
            if (actorObject != null)
            {
                var animationDamage = actorObject.GetComponentInChildren<AnimationDamage>();
                if (nHeal > 0)
                {
                    if (action.forceHeal[n].bIsDamage)
                    {
                        statusLast = animationDamage.Damage(nHeal);
                    }
                    else
                    {
                        statusLast = animationDamage.Heal(nHeal);
                    }
                }
                var actorData = GetActorData(action.forceHeal[n].actor);
                actorData.Heal(!action.forceHeal[n].bIsDamage ? nHeal : (-nHeal));
            }
        }
        if (statusLast != null)
        {
            yield return StartCoroutine(statusLast.WaitEnd());
        }
    }

    /// <summary>
    /// Starts the forced move on the player grid and waits until the set stops animating.
    /// </summary>
    private IEnumerator BattleEffectDisp_ActionForceMove(BattleTurnResultAction.ActionForceMove action, EffectActorData effectWork)
    {
        BattleMain.Instance.playerSet.ForceMovePlayer(action.posBase, action.nMoveDir, action.nMoveNum);
        while (BattleMain.Instance.playerSet.IsAnimate())
        {
            yield return null;
        }
    }

    /// <summary>
    /// A positive reduction advances the current turn counter, updates the remaining-turns display
    /// and plays a full-power shake with drag 10.
    /// </summary>
    private IEnumerator BattleEffectDisp_ActionRemainReduction(BattleTurnResultAction.ActionRemainReduction action, EffectActorData effectWork)
    {
        if (action.nReduction > 0)
        {
            GameWorkData.Instance.stage.nowTurn += action.nReduction;
            BattleMain.Instance.turnRemain.Set(GameWorkData.Instance.stage.nowTurn);
            Shake(1f, 0.003f, true, 10f);
        }
        yield break;
    }

    /// <summary>
    /// Pushes the current shake width before rendering the frame through the post effect.
    /// </summary>
    protected override RenderTexture PostEffect(RenderTexture srcTexture)
    {
        postEffect.m_fShakeWidth = postEffectShakeWidth;
        return postEffect.Render(srcTexture);
    }

    /// <summary>
    /// Powers of 0.1 or less are ignored. The strength is 0.1 + power^0.75 × 0.9, and it only ever
    /// raises the current shake, while damper, red flag and drag are always overwritten. Example:
    /// power 1 gives 1.0, and power 0.5 gives about 0.635.
    /// </summary>
    public void Shake(float fPower, float fDumper = 0.003f, bool isRed = true, float fDrag = 1f)
    {
        if (fPower > 0.1f)
        {
            var fShake = 0.1f + Mathf.Pow(fPower, 0.75f) * 0.9f;
            if (postEffect.m_fShakePower < fShake)
            {
                postEffect.m_fShakePower = fShake;
            }
            postEffect.m_fShakeDumpber = fDumper;
            postEffect.m_isRed = isRed;
            postEffect.m_fDrag = fDrag;
        }
    }

    /// <summary>
    /// Turns the gray post-effect mode on or off.
    /// </summary>
    public void PostEffectGameOver(bool isSet)
    {
        postEffect.m_isGray = isSet;
    }

    public void OnEffectSpriteStudioAction(string action)
    {
    }
}
