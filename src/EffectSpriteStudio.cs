/*
 * Plays a Sprite Studio animation found among this object's children. InitScript finds the parts
 * root, hides it, copies sorting layers, attaches queued objects and scans for specially named
 * parts; those parts are replaced by particle prefabs, sound clips or action markers that load
 * asynchronously. Until those loads and any shared ReadySync report ready, the effect is hidden by
 * zeroing its z scale and deactivating the root. After that, PlayAnimation picks the start, loop,
 * end and end-loop clips by name. Each update sets the speed and fires timed sounds, then
 * NextAnimation advances the sequence until nothing is left and the effect destroys itself.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sprite Studioで作成されたデータを再生するオブジェクトタイプ
/// </summary>
public class EffectSpriteStudio : AnimationBase
{
    /// <summary>
    /// Init and None share -1, so they compare equal. Start through EndLoop index
    /// m_nAnimationIndex, and Num sizes that array. NextAnimation steps by adding 1, so Init is
    /// followed by Start. Custom marks a clip played outside the sequence; it is above EndLoop, so
    /// the sequence ends right after it.
    /// </summary>
    public enum AnimationType {
        Init    = -1,
        None    = -1,
        Start   = 0,
        Loop    = 1,
        End     = 2,
        EndLoop = 3,
        Num     = 4,
        Custom  = 5,
    }

    /// <summary>
    /// Receives "OnEffectSpriteStudioInit" once the root is found and "OnEffectSpriteStudioAction"
    /// with each text user-data key. It is also handed to appended action parts.
    /// </summary>
    public GameObject          actionReciever;
    /// <summary>
    /// Its isFinish is set to true just before the effect finishes and destroys itself, whether by
    /// sequence end or by click.
    /// </summary>
    public WaitSync            waitSync;
    /// <summary>
    /// When non-empty, this named clip plays alone as Custom instead of the start/loop/end
    /// sequence. An unknown name falls back to clip index 0.
    /// </summary>
    public string              animationName = string.Empty;
    /// <summary>
    /// Play count passed for Start, End and Custom clips; NextAnimation passes 0 instead for Loop
    /// and EndLoop.
    /// </summary>
    public int                 nLoopCount    = 1;
    public ConstEffectResource effectResourceData;
    /// <summary>
    /// Scales a replaced particle's ±1 layer offset into a z shift; with rate 0.5, a "_B" part
    /// moves +0.5 in z.
    /// </summary>
    public float               layerOffsetZRate = 1.0f;
    /// <summary>
    /// Only when true is CallBackPlayEnd installed as the root's end callback, which is what sets
    /// isFinishAnime and advances the sequence.
    /// </summary>
    public bool                isAutoDelete  = true;
    /// <summary>
    /// On finish, destroys only this component and leaves the GameObject and its children in place.
    /// </summary>
    public bool                isDeleteScriptOnly;
    /// <summary>
    /// When set, finishing waits while any particle spawned from a replacement is still playing.
    /// </summary>
    public bool                isWaitShuriken = true;
    /// <summary>
    /// Spawned particles are stopped and deactivated on creation, and the flag is copied to their
    /// particle parts.
    /// </summary>
    public bool                isShurikenDeativate;
    /// <summary>
    /// At init, moves the effect by half the screen size in 0.01-unit steps and scales it by 0.01;
    /// a 1280-wide screen gives x = -6.4.
    /// </summary>
    public bool                isFullScreen;
    public bool                isLayerSetup    = true;
    public int                 nSortingLayerOffset;
    /// <summary>
    /// When true, the root's rate is the game speed times playSpeed; when false, playSpeed alone.
    /// </summary>
    public bool                isAutoSpeed = true;
    public float               playSpeed = 1.0f;
    public bool                isEndLoop;
    /// <summary>
    /// Set by EnableClickEnd; switches mouse-down from frame skipping to ending the effect.
    /// </summary>
    private bool               isEnableClickEnd;

    private bool isPause;
    /// <summary>
    /// The setter pushes the state to the root at once. PlayAnimation reapplies it when playback
    /// starts, so pausing before the root exists still takes effect.
    /// </summary>
    public bool pause {
        get {
            return isPause;
        }
        set {
            isPause = value;
            SetPause();
        }
    }

    /// <summary>
    /// When true, OnUpdate leaves the Loop clip as soon as it is current, without waiting for the
    /// clip to end.
    /// </summary>
    public bool m_isAutoLoopFinish { get; set; }

    /// <summary>
    /// Set once PlayAnimation starts the root; it blocks a restart and gates sounds, child
    /// activation, Play and click handling.
    /// </summary>
    private bool        isAnimationPlay;
    private int         m_nAnimationNo;
    /// <summary>
    /// Clip index per sequence type, negative when the clip is missing. It is filled only by the
    /// sequence branch of PlayAnimation.
    /// </summary>
    private int[]       m_nAnimationIndex = new int [(int)AnimationType.Num];
    /// <summary>
    /// When not Init, the next NextAnimation call jumps straight to this type instead of stepping
    /// forward, then clears it.
    /// </summary>
    public  AnimationType m_eReservedType = AnimationType.Init;
    private AnimationType m_eType         = AnimationType.Init;
    private int         m_nSkipFrame;
    
    /// <summary>
    /// Together with fZScale, remembers the z scale from before hiding so it can be restored. The
    /// flag stops a second hide from saving the zeroed value.
    /// </summary>
    private bool        isZScaleZero;
    private float       fZScale = 1.0f;
    private bool        __isEnableRenderer = true;
    /// <summary>
    /// Visible only when both the external flag and readiness hold. The setter calls
    /// UpdateEnableRenderer only when this combined value changes; setting false while not ready
    /// changes nothing.
    /// </summary>
    public  bool        isEnableRenderer {
        get {
            return (__isEnableRenderer && __isReady);
        }
        set {
            bool bFlag = isEnableRenderer;
            __isEnableRenderer = value;
            if (bFlag != isEnableRenderer)
            {
                UpdateEnableRenderer();
            }
        }
    }

    /// <summary>
    /// Starts true, so the SetReady(false) in InitScript counts as a change and hides the effect.
    /// </summary>
    private bool __isReady = true;
    /// <summary>
    /// Becomes true once every replacement load of this effect has finished.
    /// </summary>
    private bool isReadyThis = false;
    public Script_SpriteStudio_PartsRoot scriptRoot;

    /// <summary>
    /// Holds objects added before the root exists. After AppendReservedObject flushes it, it is set
    /// to null, so later Adds are appended directly.
    /// </summary>
    private ArrayList  addObjects    = new ArrayList();
    /// <summary>
    /// Pending replacements collected by ProcessReplaceObject; ProcessReplaceResource uses them and
    /// clears the list.
    /// </summary>
    private ArrayList  replaceObject = new ArrayList();
	public  Vector3    posOrg        = Vector3.zero;

    /// <summary>
    /// Set by the end callback and cleared when another clip starts. While it is true, the camera
    /// part getters return null.
    /// </summary>
    private bool       isFinishAnime;
    public  Library_SpriteStudio.PartsBase cameraScaleParts {
        get { return (isFinishAnime)?(null):(__cameraScaleParts); }
        private set { __cameraScaleParts = value; }
    }

    public  Library_SpriteStudio.PartsBase cameraShakeParts {
        get { return (isFinishAnime)?(null):(__cameraShakeParts); }
        private set { __cameraShakeParts = value; }
    }
    public Library_SpriteStudio.PartsBase cameraMoveParts {
        get { return (isFinishAnime)?(null):(__cameraMoveParts); }
        private set { __cameraMoveParts = value; }
    }
    /// <summary>
    /// Backing fields hold the parts even after finish, so OnDestroyCalled can still tell whether
    /// to unregister.
    /// </summary>
    private Library_SpriteStudio.PartsBase __cameraScaleParts;
    private Library_SpriteStudio.PartsBase __cameraShakeParts;
    private Library_SpriteStudio.PartsBase __cameraMoveParts;

    public bool isLooping {
        get { return m_eType == AnimationType.Loop; }
    }

    /// <summary>
    /// Also true for Init and None, before any clip has been chosen.
    /// </summary>
    public bool isStartAnime {
        get { return m_eType == AnimationType.Start || m_eType == AnimationType.Init || m_eType == AnimationType.None; }
    }

    private ArrayList        shurikenList    = new ArrayList();
    /// <summary>
    /// Appended children wait here inactive until the second update after playback begins, then are
    /// all activated together.
    /// </summary>
    private ArrayList        objActivateList = new ArrayList();
    private int              nStartCounter;
    
    /// <summary>
    /// Sounds timed by frame. Each plays once when the root's current frame reaches its frame, and
    /// isPlay is never reset.
    /// </summary>
    private List<AnimeSE>    seList;

    /// <summary>
    /// Gates a group of effects so they become visible together. Each member registers an ID with
    /// Add and releases it once its own loads finish. UpdateReady, called from each member's
    /// LateUpdate, recomputes readiness, and Pause forces the group to not ready.
    /// </summary>
    public class ReadySync {
        /// <summary>
        /// Static counter shared by every group. Add skips 0 when it wraps, because an ID of 0
        /// means "not registered" to the owning effect.
        /// </summary>
        private static uint id = 0;
        private List<uint> ids = new List<uint>();
        private bool __isReady = true;
        private bool __isStoped = false;
        public uint Add() {
            uint nID = ++id;
            if (nID == 0) {
                nID = ++id;
            }
            ids.Add(nID);
            // Readiness drops at once and returns only when UpdateReady runs after all IDs are
            // released.
            __isReady = false;
            return nID;
        }
        public void Release(uint uID) {
            ids.Remove(uID);
        }
        public bool isReady() {
            return __isReady && !__isStoped;
        }
        public void UpdateReady() {
            // Releasing the last ID does not by itself make the group ready; readiness changes
            // only here.
            __isReady = (ids.Count <= 0);
        }
        public void Pause(bool isPause = true) {
            __isStoped = isPause;
        }
        /// <summary>
        /// Runs on GameController's instance and ends once __isReady is true. It does not check
        /// __isStoped.
        /// </summary>
        public Coroutine Wait() {
            return GameController.Instance.StartCoroutine(WaitInside());
        }
        private IEnumerator WaitInside() {
            while (!__isReady) {
                yield return null;
            }
        }
    }
    private ReadySync readySync;
    private uint uReadySyncID;

    /// <summary>
    /// Needs this effect's own readiness and, when it belongs to a group, the group's readiness as
    /// well.
    /// </summary>
    private bool isReadyAll {
        get {
            if (!isReadyThis) {
                return false;
            }
            return (readySync != null)?(readySync.isReady()):(true);
        }
    }
    /// <summary>
    /// Clears uReadySyncID after releasing it, so repeated calls release the ID only once.
    /// </summary>
    private void ReadyThis() {
        isReadyThis = true;
        if (readySync != null && uReadySyncID != 0) {
            readySync.Release(uReadySyncID);
            uReadySyncID = 0;
        }
    }

    /// <summary>
    /// Leaves any earlier group before joining the new one. sync must not be null, because Add is
    /// called on it directly.
    /// </summary>
    public void SetReadySync(ReadySync sync) {
        if (readySync != null && uReadySyncID != 0) {
            readySync.Release(uReadySyncID);
        }
        readySync = sync;
        uReadySyncID = readySync.Add();
    }

    /// <summary>
    /// Compared case-insensitively against the start of each part name; the name must be longer
    /// than the prefix. A part that matches is replaced by a loaded particle.
    /// </summary>
    private static string[] particleEffectPrefix = {
        "eff_p_",
        "eff_ui_",
        "eff_s_"
    };
    private static string[] seEffectPrefix = {
        "se_"
    };
	private static string[] actionEffectPrefix = {
		"action_"
	};

    /// <summary>
    /// Marker carrying a loaded clip; AppendObject turns it into an SE part.
    /// </summary>
    private class EffectSE : MonoBehaviour {
        public AudioClip se;
    }

	private class EffectAction : MonoBehaviour {
		public string action = string.Empty;
	}

    /// <summary>
    /// Holds either a clip or an SE_ID. The clip is used when it is set.
    /// </summary>
    private class AnimeSE {
        public AudioClip seClip;
        public SE_ID seID = SE_ID.None;
        public int nFrame;
        public bool isPlay;

        public AnimeSE(int frame, SE_ID se)         { nFrame = frame; seID = se; }
        public AnimeSE(int frame, AudioClip clip)   { this.nFrame = frame; this.seClip = clip; }
    }

    /// <summary>
    /// An object to attach under a part found by name or under a given GameObject. Both
    /// constructors deactivate the object immediately.
    /// </summary>
    public class AddObject {
        public enum AddType {
            None = 0,
            Replace
        }
        public string         parent;
        public GameObject     parentObj;
        public GameObject     obj;
        public AddType        addType;
        public EffectSpriteStudioParts_Base.Flags flags;
        /// <summary>
        /// Offset passed to SetLayerChildAll when the object is attached.
        /// </summary>
        public int            nLayerOrderOffset = 1;
        public AddObject(string p, GameObject o, AddType type = AddType.None, EffectSpriteStudioParts_Base.Flags f = EffectSpriteStudioParts_Base.Flags.None) {
            parent      = p;
            parentObj   = null;
            obj         = o;
            obj.SetActive(false);
            addType     = type;
            flags       = f;
        }
        public AddObject(GameObject p, GameObject o, AddType type = AddType.None, EffectSpriteStudioParts_Base.Flags f = EffectSpriteStudioParts_Base.Flags.None) {
            parent      = null;
            parentObj   = p;
            obj         = o;
            obj.SetActive(false);
            addType     = type;
            flags       = f;
        }
    }

    public abstract class ReplaceObject {
        public GameObject                replace;
        public abstract bool isFinish { get; }

        public ReplaceObject(GameObject r) {
            replace = r;
        }
        /// <summary>
        /// Drops everything from the first '#' onward, so "se_hit#2" becomes "se_hit". A name
        /// without '#' is returned unchanged.
        /// </summary>
        protected string CutComment(string name) {
            int nNo = name.IndexOf('#');
            if (nNo >= 0) {
                return name.Substring(0, nNo);
            }
            return name;
        }
    }
    public class ReplaceShuriken : ReplaceObject {
        public ResourceManager<GameObject, GameObject>.ResourceReadAsync a;
        /// <summary>
        /// -1 for a "_B" suffix, +1 otherwise. It drives both the z shift and the sorting order of
        /// the spawned particle.
        /// </summary>
        public int layerOffset;
        /// <summary>
        /// Trace for "eff_p_fire_B": the prefix is "eff_p_fire" and the suffix is "_B", so
        /// layerOffset is -1 and the lookup uses "eff_p_fire". Any other suffix keeps the full name
        /// for the lookup.
        /// </summary>
        public ReplaceShuriken(string name, GameObject r, ConstEffectResource resourceData) : base(r) {
            layerOffset = 1;
            name = CutComment(name);
            string nameOrg = name;
            int nIDReplace = 0;
            if (name.Length > 2) {
                string prefix = name.Substring(0, name.Length - 2);
                // A trimmed prefix equal to "eff_ui_damagefir" is rewritten to "eff_ui_damagefire"
                // before the lookups below.
                if (string.Compare(prefix, "eff_ui_damagefir", true) == 0) {
                    prefix = "eff_ui_damagefire";
                }
                if (resourceData != null) {
                    // effectReplace1 applies when the prefix equals this resource's ID in four
                    // digits (ID 12 gives "eff_p_0012") or "eff_p_r01". effectReplace2 applies to
                    // "eff_p_r02". Values of 0 or less turn the redirect off.
                    if (resourceData.effectReplace1 > 0) {
                        if (string.Compare(prefix, string.Format("eff_p_{0:D4}", resourceData.nEffectID), true) == 0) {
                            nIDReplace = resourceData.effectReplace1;
                        } else if (string.Compare(prefix, "eff_p_r01", true) == 0) {
                            nIDReplace = resourceData.effectReplace1;
                        }
                    }
                    if (resourceData.effectReplace2 > 0) {
                        if (string.Compare(prefix, "eff_p_r02", true) == 0) {
                            nIDReplace = resourceData.effectReplace2;
                        }
                    }
                }
                string postfix = name.Substring(name.Length - 2, 2);
                if (string.Compare(postfix, "_B", true) == 0) {
                    layerOffset = -1;
                    nameOrg = prefix;
                } else if (string.Compare(postfix, "_F", true) == 0) {
                    layerOffset = 1;
                    nameOrg = prefix;
                }
            }
            // A redirected part loads by its direct ID; any other part loads by its lowercased
            // name.
            if (nIDReplace > 0) {
                a = SpriteEffectReader.Instance.GetFromDirectID(nIDReplace, false);
            } else {
                a = SpriteEffectReader.Instance.Get(nameOrg.ToLower());
            }
        }
        public override bool isFinish {
            get {
                return (a.isFinish);
            }
        }
    }

    public class ReplaceSE : ReplaceObject {
        public ResourceManager<AudioClip, AudioClip>.ResourceReadAsync a;
        public ReplaceSE(string name, GameObject r) : base(r) {
            name = CutComment(name);
            a = SEReader.Instance.Get(name.ToLower());
        }
        public override bool isFinish {
            get {
                return (a.isFinish);
            }
        }
    }

	/// <summary>
	/// The action is the part name with "action_" removed and the comment cut, so "action_jump#1"
	/// becomes "jump". Nothing is loaded, so isFinish is always true.
	/// </summary>
	public class ReplaceAction : ReplaceObject {
		public string action;

		public ReplaceAction(string name, GameObject r) : base(r) {
			action = CutComment(name).Replace("action_", string.Empty);
		}
		public override bool isFinish {
			get {
				return (true);
			}
		}
	}

    public EffectSpriteStudio()
    {
        m_isAutoLoopFinish = false;
    }

    ~EffectSpriteStudio() {
    }

    /// <summary>
    /// Registers in ScriptObjectMain.COMPONENTS; OnDestroy removes it again.
    /// </summary>
    protected override void OnAwake() {
        base.OnAwake();
        _AddSelfToCOMPONENTS();
    }

	public void OnDestroy() {
		_RemoveSelfFromCOMPONENTS();
		base.OnDestroy();
	}

    protected override void OnStart()
    {
        base.OnStart();
        // InitScript also runs on every update, so a root that appears later is still picked up.
        // posOrg is taken afterwards and so includes any full-screen move.
        InitScript();
		posOrg = transform.position;
    }
    protected override void OnUpdate()
    {
        base.OnUpdate();
        InitScript();
        // Children are activated on the second update after playback starts, not on the first.
        if (scriptRoot != null && isAnimationPlay) {
            nStartCounter++;
            if (nStartCounter >= 2 && objActivateList.Count > 0) {
                for (int i = 0; i < objActivateList.Count; i++) {
                    ((GameObject)objActivateList[i]).SetActive(true);
                }
                objActivateList.Clear();
            }
        }

        // Polled every frame. It returns true once nothing is pending, and ReadyThis ignores the
        // calls after the first.
        if (ProcessReplaceResource()) {
            ReadyThis();
        }

        // The first frame both this effect and its group are ready, the z order is restacked and
        // the effect is shown.
        if (!__isReady && isReadyAll) {
            UpdateAppendObjectZ(transform);
            SetReady(true);
        }

        if (scriptRoot != null) {
            if (isAutoSpeed) {
                scriptRoot.RateTimeAnimation = GameMath.GetGameSpeed()*playSpeed;
            } else {
                scriptRoot.RateTimeAnimation = playSpeed;
            }
            if (seList != null && isAnimationPlay) {
                int nFrame = scriptRoot.FrameNoNow;
                // Every entry whose frame has passed fires, so several can fire in one update;
                // looping back to earlier frames does not replay them.
                for (int i = 0, count = seList.Count; i < count; i++) {
                    if (!seList[i].isPlay && seList[i].nFrame <= nFrame) {
                        if (seList[i].seClip != null) {
                            SoundManager.Instance.PlaySE(seList[i].seClip);
                        } else {
                            SoundManager.Instance.PlaySE(seList[i].seID);
                        }
                        seList[i].isPlay = true;
                    }
                }
            }
        }

        bool isAnimeEnd = isFinishAnime;
        if (isAnimeEnd && isWaitShuriken) {
            for (int i = 0; i < shurikenList.Count; i++) {
                EffectShuriken EffectShuriken = shurikenList[i] as EffectShuriken;
                if (EffectShuriken != null && EffectShuriken.isPlaying) {
                    // パーティクル終了する前はisAnimeEndはfalse.
                    isAnimeEnd = false;
                    break;
                }
            }
        }
		// When isFinishAnime is still set here, the end callback found no next clip. Calling
		// NextAnimation again then returns -1, so the effect finishes. With m_isAutoLoopFinish, a
		// Loop clip advances to End or EndLoop without waiting for its end.
		if (isAnimeEnd || (isLooping && m_isAutoLoopFinish)) {
            int nAnimationNoNext = NextAnimation(nLoopCount);
            if (nAnimationNoNext < 0) {
                if (waitSync != null) {
                    waitSync.isFinish = true;
                }
                Finish();
                if (isDeleteScriptOnly) {
                    Destroy(this);
                } else {
                    Destroy(gameObject);
                }
                return;
            }
            scriptRoot.AnimationPlay(m_nAnimationNo, nAnimationNoNext);
            isFinishAnime = false;
        }
    }

    /// <summary>
    /// Unity runs LateUpdate after every Update, so IDs released this frame make the group ready
    /// for the next frame's checks.
    /// </summary>
    private void LateUpdate() {
        if (readySync != null) {
            readySync.UpdateReady();
        }
    }

    protected override void OnDestroyCalled()
    {
        // Unregisters only when some camera part was found. The backing fields are read because
        // the getters return null after finish.
        if (__cameraScaleParts != null || __cameraShakeParts != null || __cameraMoveParts != null) {
            if (BattleEnemyZoom.Instance != null) {
                BattleEnemyZoom.Instance.Unregist(this);
            }
        }
        base.OnDestroyCalled();
    }

    /// <summary>
    /// Advances the sequence as soon as a clip ends. When no clip follows, isFinishAnime stays true
    /// and OnUpdate finishes the effect.
    /// </summary>
    public bool CallBackPlayEnd(GameObject obj) {
        isFinishAnime = true;
        int nAnimationNoNext = NextAnimation(nLoopCount);
        if (nAnimationNoNext >= 0) {
            scriptRoot.AnimationPlay(m_nAnimationNo, nAnimationNoNext);
            isFinishAnime = false;
        }
        return true;
    }

    public void CallBackUserData(GameObject ObjectControl, string PartsName, Library_SpriteStudio.AnimationData AnimationDataParts, int AnimationNo, int FrameNoDecode, int FrameNoKeyData, Library_SpriteStudio.KeyFrame.ValueUser Data) {
        // Only text user data is forwarded, and only when a receiver is set.
        if (Data.IsText && actionReciever != null) {
            actionReciever.SendMessage("OnEffectSpriteStudioAction", Data.Text, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Calls UpdateEnableRenderer only when the combined visibility actually changes.
    /// </summary>
    private void SetReady(bool isReady) {
        bool bFlag = isEnableRenderer;
        __isReady = isReady;
        if (bFlag != isEnableRenderer) {
            UpdateEnableRenderer();
        }
    }
    /// <summary>
    /// Hiding saves the z scale and zeroes it, deactivates the root and stops the animation.
    /// Showing restores the saved z scale, activates the root and calls PlayAnimation, which starts
    /// playback only the first time.
    /// </summary>
    private void UpdateEnableRenderer() {
        if (isEnableRenderer) {
            isZScaleZero = false;
            transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, fZScale);
        } else {
            if (!isZScaleZero) {
                fZScale = transform.localScale.z;
                isZScaleZero = true;
            }
            transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, 0);
        }
        if (scriptRoot != null) {
            scriptRoot.gameObject.EnableRendererChildAll(isEnableRenderer);
            scriptRoot.gameObject.SetActive(isEnableRenderer);
        }

        if (isEnableRenderer) {
            PlayAnimation();
        } else if (scriptRoot != null) {
            scriptRoot.AnimationStop();
        }
    }

    public void EnableClickEnd() {
        isEnableClickEnd = true;
        EnableCollision(true);
    }

    /// <summary>
    /// A frame of 0 or less removes the mouse collider.
    /// </summary>
    public void SetSkipFrame(int nFrame) {
        m_nSkipFrame = nFrame;
        EnableCollision(nFrame > 0);
    }

    public void AddSE(int nFrame, SE_ID se) {
        AddSE(new AnimeSE(nFrame, se));
    }
    public void AddSE(int nFrame, AudioClip se) {
        AddSE(new AnimeSE(nFrame, se));
    }
    private void AddSE(AnimeSE se) {
        if (seList == null) {
            seList = new List<AnimeSE>();
        }
        seList.Add(se);
    }

    /// <summary>
    /// Enabling writes the current sorting layer back onto the object and adds a MouseCollider with
    /// its hit plane disabled, unless one already exists. Disabling destroys any MouseCollider.
    /// </summary>
    private void EnableCollision(bool isEnable) {
        if (isEnable) {
            string sortingLayerName;
            int    orderInLayer;
            gameObject.GetSortingLayer(out sortingLayerName, out orderInLayer);
            gameObject.SetSortingLayer(sortingLayerName, orderInLayer);
            if (gameObject.GetComponent<MouseCollider>() == null) {
                MouseCollider collider = gameObject.AddComponent<MouseCollider>();
                collider.hitPlane = MouseCollider.HitPlane.DisablePlane;
            }
        } else {
            MouseCollider collider = gameObject.GetComponent<MouseCollider>();
            if (collider != null) {
                Destroy(collider);
            }
        }
    }

    private void SetPause() {
        if (scriptRoot != null) {
            scriptRoot.AnimationPause(isPause);
        }
    }
    
    /// <summary>
    /// Returns the play count for the root: loopCount for Start and End, 0 for Loop and EndLoop, -1
    /// when no clip is left. With indices Start=3, Loop=-1, End=5, EndLoop=-1 from Init, successive
    /// calls select clip 3, then 5, then return -1. A reserved type whose clip is missing steps on
    /// from that type.
    /// </summary>
    private int NextAnimation(int loopCount) {
        bool isTypeCount = true;
        if (m_eReservedType != AnimationType.Init) {
            m_eType = m_eReservedType;
            m_eReservedType = AnimationType.Init;
            isTypeCount = false;
        }
        // Reaching EndLoop without a clip ends the loop. A current type of EndLoop or Custom
        // returns -1 at once.
        while (!isTypeCount || m_eType < AnimationType.EndLoop) {
            if (isTypeCount) {
                m_eType = m_eType + 1;
            }
            isTypeCount = true;
            if (m_nAnimationIndex[(int)m_eType] >= 0) {
                m_nAnimationNo = m_nAnimationIndex[(int)m_eType];
                if (m_eType == AnimationType.Loop || m_eType == AnimationType.EndLoop) {
                    // ループ再生は１回で終了し、終了のフレームで呼ばれるコールバックで次のフレームを設定し制御する
                    return 0;
                } else {
                    return loopCount;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Play(Init) or Play(None) clears the reservation. If playback is already running, the switch
    /// happens now; otherwise the reservation waits for the next NextAnimation call.
    /// </summary>
    public void Play(AnimationType type) {
        m_eReservedType = type;
        if (scriptRoot != null && isAnimationPlay) {
            int nAnimationNoNext = NextAnimation(nLoopCount);
            if (nAnimationNoNext >= 0) {
                scriptRoot.AnimationPlay(m_nAnimationNo, nAnimationNoNext);
            }
        }
    }

    /// <summary>
    /// Runs only once, when the root exists and nothing is playing yet. Each sequence clip is
    /// looked up under three names in turn: "anime_x", then "ainme_x", then "anime_x_sp".
    /// </summary>
    private void PlayAnimation() {
        if (scriptRoot != null && !isAnimationPlay) {
            m_nAnimationNo = 0;
            int nLoopCountReset = nLoopCount;
            if (animationName != string.Empty) {
                m_nAnimationNo = scriptRoot.AnimationGetIndexNo(animationName);
                if (m_nAnimationNo < 0) {
                    m_nAnimationNo = 0;
                }
                m_eType = AnimationType.Custom;
            } else {
                string animaStart = ("anime_start");
                m_nAnimationIndex[(int)AnimationType.Start]     = scriptRoot.AnimationGetIndexNo(animaStart);
                if (m_nAnimationIndex[(int)AnimationType.Start] < 0) {
                    animaStart = ("ainme_start");
                    m_nAnimationIndex[(int)AnimationType.Start] = scriptRoot.AnimationGetIndexNo(animaStart);
                    if (m_nAnimationIndex[(int)AnimationType.Start] < 0) {
                        animaStart = ("anime_start_sp");
                        m_nAnimationIndex[(int)AnimationType.Start] = scriptRoot.AnimationGetIndexNo(animaStart);
                    }
                }
                string animaLoop = ("anime_loop");
                m_nAnimationIndex[(int)AnimationType.Loop]      = scriptRoot.AnimationGetIndexNo(animaLoop);
                if (m_nAnimationIndex[(int)AnimationType.Loop] < 0) {
                    animaLoop = ("ainme_loop");
                    m_nAnimationIndex[(int)AnimationType.Loop]  = scriptRoot.AnimationGetIndexNo(animaLoop);
                    if (m_nAnimationIndex[(int)AnimationType.Loop] < 0) {
                        animaLoop = ("anime_loop_sp");
                        m_nAnimationIndex[(int)AnimationType.Loop] = scriptRoot.AnimationGetIndexNo(animaLoop);
                    }
                }
                string animaEnd = ("anime_end");
                m_nAnimationIndex[(int)AnimationType.End]       = scriptRoot.AnimationGetIndexNo(animaEnd);
                if (m_nAnimationIndex[(int)AnimationType.End] < 0) {
                    animaEnd = ("ainme_end");
                    m_nAnimationIndex[(int)AnimationType.End]   = scriptRoot.AnimationGetIndexNo(animaEnd);
                    if (m_nAnimationIndex[(int)AnimationType.End] < 0) {
                        animaEnd = ("anime_end_sp");
                        m_nAnimationIndex[(int)AnimationType.End] = scriptRoot.AnimationGetIndexNo(animaEnd);
                    }
                }
                string animaEndLoop = ("anime_end_loop");
                m_nAnimationIndex[(int)AnimationType.EndLoop]   = scriptRoot.AnimationGetIndexNo(animaEndLoop);
                if (m_nAnimationIndex[(int)AnimationType.EndLoop] < 0) {
                    animaEndLoop = ("ainme_end_loop");
                    m_nAnimationIndex[(int)AnimationType.EndLoop] = scriptRoot.AnimationGetIndexNo(animaEndLoop);
                    if (m_nAnimationIndex[(int)AnimationType.EndLoop] < 0) {
                        animaEndLoop = ("anime_end_loop_sp");
                        m_nAnimationIndex[(int)AnimationType.EndLoop] = scriptRoot.AnimationGetIndexNo(animaEndLoop);
                    }
                }
                // When no sequence clip exists, clip 0 plays as Custom nLoopCount times, and the
                // effect finishes when it ends.
                nLoopCountReset = NextAnimation(nLoopCountReset);
                if (nLoopCountReset < 0) {
                    m_nAnimationNo = 0;
                    nLoopCountReset = nLoopCount;
                    m_eType = AnimationType.Custom;
                }
            }
            scriptRoot.AnimationPlay(m_nAnimationNo, nLoopCountReset);
            // Pause is applied after AnimationPlay, so a paused effect holds its first frame.
            if (isPause) {
                scriptRoot.AnimationPause(isPause);
            }
            isAnimationPlay = true;
        }
    }
    /// <summary>
    /// Runs until a root is found, then sets it up once. The root is kept inactive until
    /// UpdateEnableRenderer shows it, which needs the effect to be ready.
    /// </summary>
    private void InitScript() {
        if (scriptRoot == null) {
            scriptRoot = gameObject.GetComponentInChildren<Script_SpriteStudio_PartsRoot>();
            if (scriptRoot != null) {
                if (actionReciever != null) {
                    actionReciever.SendMessage("OnEffectSpriteStudioInit", this, SendMessageOptions.DontRequireReceiver);
                }
                scriptRoot.gameObject.SetActive(false);
                if (isAutoDelete) {
                    scriptRoot.FunctionPlayEnd = CallBackPlayEnd;
                }
                scriptRoot.FunctionUserData = CallBackUserData;
                // Copies the parent's sorting layer to every child and adds a locked
                // SetSortingLayer whose order is the parent's order plus nSortingLayerOffset.
                if (isLayerSetup && transform.parent != null) {
                    string sortingLayerName;
                    int    orderInLayer;
                    transform.parent.gameObject.GetSortingLayer(out sortingLayerName, out orderInLayer);
                    gameObject.SetLayerChildAll(transform.parent.gameObject, nSortingLayerOffset);
                    SetSortingLayer setSortingLayer = GetComponent<SetSortingLayer>();
                    if (setSortingLayer == null) {
                        setSortingLayer = gameObject.AddComponent<SetSortingLayer>();
                    }
                    setSortingLayer.SortingLayer = sortingLayerName;
                    setSortingLayer.OrderInLayer = orderInLayer + nSortingLayerOffset;
                    setSortingLayer.isChild = true;
                    setSortingLayer.isLock = true;
                    setSortingLayer.Setup();
                }

                // Queued objects are attached before the scan below, so their names are scanned
                // for replacement prefixes too.
                AppendReservedObject();

                if (isFullScreen) {
                    transform.localPosition = new Vector3( -CameraMain.Instance.wxScreen * 0.01f * 0.5f, CameraMain.Instance.wyScreen * 0.01f * 0.5f, transform.localPosition.z);
                    transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);
                }
                ProcessReplaceObject(transform);

                // Camera parts are registered with BattleEnemyZoom. Without one they are cleared,
                // so the camera getters return null.
                if (__cameraScaleParts != null || __cameraShakeParts != null || __cameraMoveParts != null) {
                    if (BattleEnemyZoom.Instance != null) {
                        BattleEnemyZoom.Instance.Regist(this);
                    } else {
                        cameraScaleParts = null;
                        cameraShakeParts = null;
                        cameraMoveParts = null;
                    }
                }

                // An effect with no replacements becomes ready and visible in this same call.
                if (ProcessReplaceResource()) {
                    ReadyThis();
                }
                SetReady(isReadyAll);
                if (isReadyThis) {
                    UpdateAppendObjectZ(transform);
                }

                UpdateEnableRenderer();
            }
        }
    }

    /// <summary>
    /// Before the root exists, the object is queued. After that, it is attached and the z order
    /// restacked at once.
    /// </summary>
    public void Add(AddObject obj) {
        obj.obj.SetActive(false);
        if (scriptRoot == null) {
            if (addObjects != null) {
                addObjects.Add(obj);
            }
        } else {
            AppendObject(obj);
            UpdateAppendObjectZ(transform);
        }
    }

    private void AppendReservedObject() {
        if (addObjects != null) {
            int nCount = addObjects.Count;
            for (int i = 0; i < nCount; i++) {
                AppendObject(addObjects[i] as AddObject);
            }
            addObjects.Clear();
            addObjects = null;
        }
    }
    /// <summary>
    /// Resolves the parent, attaches the child with its local position and rotation, multiplies its
    /// x and y scale by 100 ((1,1,1) becomes (100,100,1)) and wraps it in the part component chosen
    /// by its marker. When no parent is found, the object is destroyed and null returned.
    /// </summary>
    private GameObject AppendObject(AddObject obj) {
        bool bAppendSuccess = false;
        GameObject retObject = null;
        if (scriptRoot != null) {
            GameObject parent;
            if (obj.parentObj != null) {
                parent = obj.parentObj;
            } else {
                parent = scriptRoot.gameObject.FindFromNameInChild(obj.parent);
            }

            // Replace mode destroys the found part and attaches to that part's parent instead.
            // Unity delays Destroy to the end of the frame, so the parent is still readable.
            if (obj.addType == AddObject.AddType.Replace) {
                GameObject parentReplace = parent.transform.parent.gameObject;
                Destroy(parent);
                parent = parentReplace;
            }

            if (parent != null) {
                GameObject child = obj.obj;
                Vector3 posOrg = child.transform.localPosition.Duplicate();
                Vector3 rotOrg = child.transform.localEulerAngles.Duplicate();
                Vector3 scaleOrg = child.transform.localScale.Duplicate();
                child.transform.parent = parent.transform;
                child.transform.localPosition = posOrg;
                child.transform.localEulerAngles = rotOrg;
                child.transform.localScale = new Vector3(scaleOrg.x * 100.0f, scaleOrg.y * 100.0f, scaleOrg.z);

                objActivateList.Add(child);
                if (child.GetComponent<Renderer>() != null) {
                    child.GetComponent<Renderer>().enabled = false;
                }
                EffectSpriteStudioParts_Base target;
                if (child.GetComponent<EffectShuriken>() != null) {
                    // A particle part copies isShurikenDeativate.
                    target = child.AddComponent<EffectSpriteStudioParts_Particle>();
                    (target as EffectSpriteStudioParts_Particle).m_isSetActive = isShurikenDeativate;
                } else if (child.GetComponent<EffectSE>() != null) {
                    target = child.AddComponent<EffectSpriteStudioParts_SE>();
                    (target as EffectSpriteStudioParts_SE).se = child.GetComponent<EffectSE>().se;
                } else if (child.GetComponent<EffectAction>() != null) {
                    target = child.AddComponent<EffectSpriteStudioParts_Action>();
                    (target as EffectSpriteStudioParts_Action).action = child.GetComponent<EffectAction>().action;
					(target as EffectSpriteStudioParts_Action).actionReciever = actionReciever;
                } else {
                    target = child.AddComponent<EffectSpriteStudioParts_Normal>();
                }

                target.flags |= obj.flags;

                child.SetLayerChildAll(gameObject, obj.nLayerOrderOffset);

                retObject = child;

                bAppendSuccess = true;
            }
        }
        if (!bAppendSuccess) {
            Destroy(obj.obj);
        }
        return retObject;
    }

    /// <summary>
    /// Walks the hierarchy depth-first, giving each non-particle part a z that falls by one from
    /// 500, and returns the next free z. Three plain parts get 500, 499 and 498. Particles keep
    /// their own z.
    /// </summary>
    private float UpdateAppendObjectZ(Transform parent, float fZ = 500) {
        foreach (Transform child in parent) {
            EffectSpriteStudioParts_Base target = child.gameObject.GetComponent<EffectSpriteStudioParts_Base>();
            if (target != null) {
                if (!(target is EffectSpriteStudioParts_Particle)) {
                    target.transform.localPosition = new Vector3(target.transform.localPosition.x, target.transform.localPosition.y, fZ);
                    fZ--;
                }
            }

            fZ = UpdateAppendObjectZ(child, fZ);
        }
        return fZ;
    }

    /// <summary>
    /// Matches "cameraScale", "cameraShake" and "camera_move" by whole name, ignoring case. Other
    /// names are checked against the prefix lists, and since the lists share no prefix, a name
    /// matches at most one. Every child is recursed into, matched or not.
    /// </summary>
    private bool ProcessReplaceObject(Transform parent) {
        foreach (Transform tr in parent) {
            string name = tr.gameObject.name;
            if (string.Compare(name, "cameraScale", true) == 0) {
                cameraScaleParts = tr.gameObject.GetComponent<Library_SpriteStudio.PartsBase>();
            } else if (string.Compare(name, "cameraShake", true) == 0) {
                cameraShakeParts = tr.gameObject.GetComponent<Library_SpriteStudio.PartsBase>();
            } else if (string.Compare(name, "camera_move", true) == 0) {
                cameraMoveParts = tr.gameObject.GetComponent<Library_SpriteStudio.PartsBase>();
            } else {
                foreach (string prefix in particleEffectPrefix) {
                    if (name.Length > prefix.Length) {
                        if (string.Compare(name.Substring(0, prefix.Length), prefix, true) == 0) {
                            replaceObject.Add(new ReplaceShuriken(name, tr.gameObject, effectResourceData));
                            break;
                        }
                    }
                }
                foreach (string prefix in seEffectPrefix) {
                    if (name.Length > prefix.Length) {
                        if (string.Compare(name.Substring(0, prefix.Length), prefix, true) == 0) {
                            replaceObject.Add(new ReplaceSE(name, tr.gameObject));
                            break;
                        }
                    }
                }
                foreach (string prefix in actionEffectPrefix) {
                    if (name.Length > prefix.Length) {
                        if (string.Compare(name.Substring(0, prefix.Length), prefix, true) == 0) {
                            replaceObject.Add(new ReplaceAction(name, tr.gameObject));
                            break;
                        }
                    }
                }
            }
            ProcessReplaceObject(tr);
        }
        return true;
    }

    /// <summary>
    /// Returns false while any load is pending. Once all loads finish, it builds each replacement
    /// under its placeholder part and clears the list, so later calls return true at once.
    /// </summary>
    private bool ProcessReplaceResource() {
        for (int i = 0; i < replaceObject.Count; i++) {
            ReplaceObject replace = replaceObject[i] as ReplaceObject;
            if (replace != null && !replace.isFinish) {
                return false;
            }
        }
        int nCount = replaceObject.Count;
        if (nCount > 0) {
            string sortingLayerName;
            int    orderInLayer;
            // nSortingLayerOffset is added only when GetSortingLayer returns false.
            if (!gameObject.GetSortingLayer(out sortingLayerName, out orderInLayer)) {
                orderInLayer += nSortingLayerOffset;
            }
            for (int i = 0; i < nCount; i++) {
                GameObject obj = null;
                ReplaceObject replace = (replaceObject[i] as ReplaceObject);
                if (replace is ReplaceShuriken) {
                    ReplaceShuriken shuriken = (replace as ReplaceShuriken);
                    if (shuriken != null) {
                        GameObject shurikenResObj = shuriken.a.resource;
                        if (shurikenResObj != null) {
                            // The copy gets an EffectShuriken with auto scale and auto delete off
                            // and a visibility check on. It is recorded so that finishing can wait
                            // for it.
                            obj = Instantiate(shurikenResObj);
                            EffectShuriken EffectShuriken = obj.AddComponent<EffectShuriken>();
                            EffectShuriken.isAutoSpeed      = isAutoSpeed;
                            EffectShuriken.isAutoScale      = false;
                            EffectShuriken.isAutoDelete     = false;
                            EffectShuriken.isVisibleCheck   = true;
                            shurikenList.Add(EffectShuriken);
                            if (isShurikenDeativate) {
                                EffectShuriken.Stop();
                                obj.SetActive(false);
                            }
                        }
                    }
                } else if (replace is ReplaceSE) {
                    ReplaceSE audio = (replace as ReplaceSE);
                    if (audio != null) {
                        AudioClip clipSE = audio.a.resource;
                        if (clipSE != null) {
                            obj = new GameObject("se");
                            EffectSE se  = obj.AddComponent<EffectSE>();
                            se.se = clipSE;
                        }
                    }
                } else if (replace is ReplaceAction) {
					ReplaceAction action = (replace as ReplaceAction);
					if (action != null) {
						obj = new GameObject("action");
						EffectAction effectAction  = obj.AddComponent<EffectAction>();
						effectAction.action = action.action;
					}
				}

                // A failed load leaves obj null, and that placeholder is skipped.
                if (obj == null) {
                    continue;
                }
                // Attached under the placeholder without Replace, so the placeholder stays. For
                // particles, z shifts by -layerOffset times the rate, the scale is forced to
                // (100,100,1), and the sorting order is the base order ±1.
                GameObject shurikenObj = AppendObject(new AddObject(replace.replace, obj));
                if (replace is ReplaceShuriken) {
                    ReplaceShuriken rs = (replace as ReplaceShuriken);
                    shurikenObj.transform.localPosition += new Vector3(0, 0, -rs.layerOffset * layerOffsetZRate);
                    shurikenObj.transform.localScale = new Vector3(100.0f, 100.0f, 1.0f);
                    SetSortingLayer setSortingLayer = shurikenObj.AddComponent<SetSortingLayer>();
                    setSortingLayer.SortingLayer = sortingLayerName;
                    setSortingLayer.OrderInLayer = orderInLayer + rs.layerOffset;
                    setSortingLayer.isChild = true;
                }
            }
            replaceObject.Clear();
        }
        return true;
    }
    #region Mouse Event Functions
    /// <summary>
    /// In click-end mode, an effect still in Start, Loop or Init is forced to Loop, so
    /// NextAnimation picks End or EndLoop. The clip chosen plays with nLoopCount. When there is no
    /// ending clip, or the type is End or later (Custom included), the effect finishes and destroys
    /// itself.
    /// </summary>
    public override void OnMouseEvent_MouseDown(MouseManager_EventParam p) {
        if (isEnableClickEnd) {
            if (scriptRoot != null && isAnimationPlay) {
                bool bFlag = false;
                if (m_eType < AnimationType.End) {
                    m_eType = AnimationType.Loop;
                    int nAnimationNoNext = NextAnimation(nLoopCount);
                    if (nAnimationNoNext >= 0) {
                        scriptRoot.AnimationPlay(m_nAnimationNo, nLoopCount);
                        bFlag = true;
                    }
                }
                if (!bFlag) {
                    if (waitSync != null) {
                        waitSync.isFinish = true;
                    }
                    Finish();
                    if (isDeleteScriptOnly) {
                        Destroy(this);
                    } else {
                        Destroy(gameObject);
                    }
                }
            }
        } else {
            // Otherwise a click jumps to m_nSkipFrame, but only while the current frame is still
            // before it.
            if (m_nSkipFrame > 0 && scriptRoot != null && isAnimationPlay && scriptRoot.FrameNoNow < m_nSkipFrame) {
                scriptRoot.AnimationPlay(m_nAnimationNo, nLoopCount, m_nSkipFrame);
            }
        }
    }
    /// <summary>
    /// Returns 0 until playback has started.
    /// </summary>
    public int GetFrame() {
        if (scriptRoot != null && isAnimationPlay) {
            return scriptRoot.FrameNoNow;
        }
        return 0;
    }
    #endregion // Mouse Event Functions

	#region Implementation
	private void _AddSelfToCOMPONENTS() {
		ScriptObjectMain.COMPONENTS.Add (this);
	}

	private void _RemoveSelfFromCOMPONENTS() {
		ScriptObjectMain.COMPONENTS.Remove (this);
	}
	#endregion // Implementation


    public static Library_SpriteStudio.AnimationData GetAnimationData(GameObject obj) {
        Library_SpriteStudio.PartsBase base_script = obj.GetComponent<Library_SpriteStudio.PartsBase>();
        if (base_script != null) {
            return GetAnimationData(base_script);
        }
        return null;
    }
    /// <summary>
    /// Returns SpriteStudioData for the four part types checked here, and null for any other part
    /// type.
    /// </summary>
    public static Library_SpriteStudio.AnimationData GetAnimationData(Library_SpriteStudio.PartsBase parts) {
        if (parts != null) {
            if (parts is Script_SpriteStudio_Triangle2) {
                return (parts as Script_SpriteStudio_Triangle2).SpriteStudioData;
            } else if (parts is Script_SpriteStudio_Triangle4) {
                return (parts as Script_SpriteStudio_Triangle4).SpriteStudioData;
            } else if (parts is Script_SpriteStudio_PartsNULL) {
                return (parts as Script_SpriteStudio_PartsNULL).SpriteStudioData;
            } else if (parts is Script_SpriteStudio_PartsRoot) {
                return (parts as Script_SpriteStudio_PartsRoot).SpriteStudioData;
            }
        }
        return null;
    }
    /// <summary>
    /// Adds this transform's part, if any, then recurses through its children depth-first.
    /// </summary>
    private void AddSpriteStudioPartsBaseList(List<Library_SpriteStudio.PartsBase> partsList, Transform trans) {
        Library_SpriteStudio.PartsBase parts = trans.GetComponent<Library_SpriteStudio.PartsBase>();
        if (parts != null) {
            partsList.Add(parts);
        }
        foreach (Transform child in trans){
            AddSpriteStudioPartsBaseList(partsList, child);
        }
    }

    /// <summary>
    /// A lazy iterator: the hierarchy is walked only when the result is enumerated. It yields the
    /// text of every text user-data key on every part under this object.
    /// </summary>
    public IEnumerable GetUserDataTextList() {
        List<Library_SpriteStudio.PartsBase> partsList = new List<Library_SpriteStudio.PartsBase>();
        AddSpriteStudioPartsBaseList(partsList, transform);
        if (partsList != null) {
            foreach (Library_SpriteStudio.PartsBase parts in partsList) {
                Library_SpriteStudio.AnimationData datas = GetAnimationData(parts);
                if (datas != null && datas.AnimationDataUser != null) {
                    foreach (Library_SpriteStudio.KeyFrame.ValueUser data in datas.AnimationDataUser) {
                        if (data != null && data.IsText) {
                            yield return data.Text;
                        }
                    }
                }
            }
        }
    }
}
